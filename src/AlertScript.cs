/*
 * Keeps one shared instance, created on first read of Instance, that holds three alert objects
 * found by absolute scene path. Start looks up those objects and then calls CheckState, which
 * hands the alert refresh to MenuManager.
 */
using UnityEngine;

public class AlertScript
{
	private static AlertScript s_Instance;
	private GameObject m_MainAlert;
	private GameObject m_GearUpAlert;
	private GameObject m_LivesAlert;	

	public static AlertScript Instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = new AlertScript();
			}
			return s_Instance;
		}
	}

	void Start ()
	{
		m_MainAlert = GameObject.Find("/CONSTANTS/MENU/MAIN/SHOP/ALERT");
		m_GearUpAlert = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/GearUp/ALERT");
		m_LivesAlert = GameObject.Find ("/CONSTANTS/SUBMENU/STORE/BuyLife/ALERT");
		CheckState();
	}

	public void CheckState ()
	{
		MenuManager.Instance.CheckAlerts();
	}
}
