using UnityEngine;

public class WebPos : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// Sits 0.25 below the main menu position for the current screen ratio; set once in Start.
		transform.localPosition = new Vector3 (0.0f, GameManager.ButtonPosition.GetPosition (ButtonPositions.Type.MenuMain).y - 0.25f, 0.0f);

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
