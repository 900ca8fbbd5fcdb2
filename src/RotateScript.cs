/*
 * Drives rotation in one of three ways, chosen each frame. Shake gives a back-and-forth yaw,
 * ModeSwitch off gives a continuous spin, and ModeSwitch on gives a single decelerating full z
 * turn started by the static ModesPressed. The spin and the turn run only while Speed is nonzero.
 * ShakeBox and the turn share m_LerpTimer.
 */
using UnityEngine;

// rotate objects around
public class RotateScript : MonoBehaviour {

	Vector3 m_StartRot;
	Vector3 m_TargetRot;
	Vector3 m_CurrentRot;
	Quaternion m_Rotation;
	public float Speed;
	public bool Y;

	// this will be for modes
	public bool ModeSwitch;
	float m_LerpTimer;
	public static bool ModesPressed;
	bool m_RotateButton;

	Dance m_Dance;
	public bool Shake;
	public float ShakeStep;
	public bool Reverse;

	// Use this for initialization
	void Start ()
    {
		m_StartRot = transform.rotation.eulerAngles; // set rotation as euler angles
		m_Rotation.eulerAngles = m_StartRot;
		m_TargetRot = new Vector3 (m_StartRot.x, m_StartRot.y, -m_StartRot.z);

		m_Dance = GetComponent<Dance> ();

	}
	
	// Update is called once per frame
	void Update ()
    {
		if (Reverse)
        {
			// Speed has no floor here, so a spin slows, reverses direction and keeps speeding up
			// the other way.
			Speed -= 1200.0f * Time.deltaTime;


		}

		if (Shake)
        {
			ShakeBox ();

		}
        else
        {

			if (Speed != 0.0f)
            {
				if (!ModeSwitch) // if its just constantly rotating
				{
					if (Y)
						m_Rotation.eulerAngles = new Vector3 (
                            m_StartRot.x,
                            m_Rotation.eulerAngles.y - Time.deltaTime * Speed, m_StartRot.z);
					else
						m_Rotation.eulerAngles = new Vector3 (m_StartRot.x, m_StartRot.y, m_Rotation.eulerAngles.z - Time.deltaTime * Speed);


					transform.rotation = m_Rotation;
				}
				else if (ModeSwitch) // if its the case for rotatescript
				{
        

					// Whichever ModeSwitch instance updates first consumes the static flag, so one
					// press starts one turn on one object; that object needs a Dance component.
					if (ModesPressed)
                    {
						// stop dancing if its attached to something
						m_Dance.Rotate = false;
						ModesPressed = false;

						m_StartRot = transform.rotation.eulerAngles; 
						m_Rotation.eulerAngles = m_StartRot;
						m_TargetRot = new Vector3 (m_StartRot.x, m_StartRot.y, m_StartRot.z - 360.0f);

						m_LerpTimer = 0.0f;

						m_RotateButton = true;
					}

					if (m_RotateButton) // if the button is pressed
                    {

						if (m_LerpTimer < 1.0f)
                        {
							// The rate falls as the turn progresses but never below 1.5 per
							// second. With Speed 4 it starts at 4 and at m_LerpTimer 0.75 is
							// max(1.5, 1) = 1.5.
							m_LerpTimer = Mathf.Min (1.0f, m_LerpTimer + Time.deltaTime *
                                Mathf.Max(1.5f, Speed - (Speed * m_LerpTimer)));
							// Lerping the Euler vector toward z - 360 yields a full visible turn
							// even though the start and end orientations are the same.
							m_Rotation.eulerAngles = Vector3.Lerp (m_StartRot, m_TargetRot, m_LerpTimer);
							transform.rotation = m_Rotation;
						}

						if (m_LerpTimer == 1.0f)
                        {
							m_Dance.Rotate = true;

							m_RotateButton = false;
							m_LerpTimer = 0.0f;
						}

					}

				}


			} // speed != 0

		} // !Shake

	} // update

	void ShakeBox ()
    {
		// A zero timer marks a new swing, so each swing starts from where the last one ended; at
		// rate 20 a swing takes 0.05 s.
		if(m_LerpTimer == 0)
        {
			m_StartRot = transform.rotation.eulerAngles; 
			Debug.Log("m_StartRot " + m_StartRot.y);
		}

		if (m_LerpTimer < 1.0f)
        {
			m_LerpTimer = Mathf.Min (1.0f, m_LerpTimer + Time.deltaTime * 20.0f);
			m_Rotation.eulerAngles = Vector3.Lerp (m_StartRot, new Vector3(m_StartRot.x, m_StartRot.y - ShakeStep, m_StartRot.z), m_LerpTimer);
			transform.rotation = m_Rotation;
		}

		if (m_LerpTimer == 1.0f)
        {
			m_LerpTimer = 0.0f;
			ShakeStep = -ShakeStep;

		}

	}

}
