/*
 * Runs one ball's shot cycle: it places the ball from level data, turns a press-drag-release near
 * the ball into an aimed force, and then watches the flight until the ball scores, settles or gets
 * nudged. Public static fields (Launched, MiniTimerStarted, Landed, Force, HitPoint and others)
 * carry shot state to other scripts, and both Start and Reset clear them. The first collision sets
 * Landed, which lets CheckMouse and SwipeControl run each frame. Release then starts the
 * half-second RunMiniTimer, which sets Launched, and CheckIfStopped runs after that until a goal.
 * A replay goes HandleReplay, then WaitForReplay, then AutoScore, and joins the same timer path
 * with a stored force.
 */
using UnityEngine;

public class RubberScript : MonoBehaviour
{
	/// <summary>
	/// The value Force starts from while charging. It is rebuilt as (m_ConstForce, m_ConstForce)
	/// whenever a charge is cancelled or the ball is reset.
	/// </summary>
	Vector2 m_TargetForce;

	public static Vector2 Force;
	
	float m_DistanceCoef;
	float m_TimeCoef;
	float m_ConstForce;
	float m_Angle;

	GameObject m_Shadow;
		
	public static bool Launched;
	public static bool MiniTimerStarted;
	public static bool Landed;
		
	/// <summary>
	/// These arrays hold up to 20 absolute velocity samples, one per CheckIfStopped call.
	/// m_SampleIterator counts the filled slots and wraps to 0 at 20, so the averages only cover
	/// samples taken since the last wrap.
	/// </summary>
	float[] m_BallVelocityYSamples;
	float[] m_BallVelocityXSamples;
	int m_SampleIterator;
	int m_NumCollisions;
	int m_CoinsToGive;
	int m_StuckIterations;

	float m_SwipeTimer;
	Vector2 m_Distance;
	Vector2 m_BasketPos;
	Vector3 m_TouchPoint;
	Vector3 m_ReleasePoint;
	
	TrailRenderer m_Trail;
	TrailRenderer m_Fingertrail;
	public static ParticleSystem ShockWave;
	float m_MiniTimer;
	bool m_Charge;
	bool m_GaveCoins;
	bool m_Tilting;
	
	string m_ColliderName;
	
	public static Vector3 HitPoint;

	Collider m_FloorCollider;

	Rigidbody m_Body;

	public static int GoalPitch;
		
	bool m_GoRight;
		
	public float Weight;
	public float ExtraSpeed;
	public float Bounciness;

	public static float VelocityY;
	public static float AverageVelocity;
	public static float SpeedBoost;
	public static float Bounce;
		
	float m_SpiderTimer;
	float m_Spin;
	float m_IterationTimer;

	float m_SkullTimer;
	GameObject m_Skull;

	Vector3 m_StartScale;

	float m_StartDrag;

	float m_WaitTime;
	float m_ReplayTime;

	public bool Clones;
	public bool SavePosition;

	GameObject m_Clone;
	Vector3 m_SavedPos;

	GameObject m_CurrentLevel;
	public int World;
	public int Level;

	bool m_WaitForReplay;
	public static bool ReplayOn;
	
	void Start()
    {	    
		Launched = false;
		MiniTimerStarted = false;
		Landed = false;
		Force = Vector2.zero;
		HitPoint = Vector2.zero;
		GoalPitch = 0;
		VelocityY = 0.0f;
		AverageVelocity = 0.0f;
		SpeedBoost = 0.0f;
		Bounce = 0.0f;
		ReplayOn = false;

		// A zero Bounciness or Weight counts as 1. This keeps the 2600 / Weight division below
		// from dividing by zero.
		if(Bounciness == 0.0f)
		{
			Bounciness = 1.0f;
		}
		if(Weight == 0.0f)
		{
			Weight = 1.0f;
		}

		SpeedBoost = ExtraSpeed;
		Bounce = Bounciness;
		
		m_Body = GetComponent<Rigidbody>();
		
		m_DistanceCoef = 0.12f;
		m_TimeCoef = 0.8f; // 0.8
		// Heavier balls start with a weaker charge. For example, Weight 2 gives 1300 per axis.
		m_ConstForce = 2600.0f / Weight;
		m_StartDrag = m_Body.drag;
		// Drag is 0.5 and bounciness is 0 while the ball waits. Release restores Bounce, and later
		// collisions rebuild drag from m_StartDrag.
		m_Body.drag = 0.5f;
		m_Body.GetComponent<Collider>().material.bounciness = 0.0f;

		// A fixed step of 0.01 s gives 100 physics steps per second.
		Time.fixedDeltaTime = 0.01f;
		m_Trail = GetComponentInChildren<TrailRenderer>();
		ShockWave = GetComponentInChildren<ParticleSystem>();
		m_StartScale = transform.localScale;
		ShockWave.startSize = 0.14f * transform.localScale.x;
		
		Vector2 pos = LevelSettings.GetBallPosition(TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel);
		m_BasketPos = LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel];
		transform.position = new Vector3(pos.x, pos.y, -4.5f);
		
		m_Trail.transform.position = transform.position;
		// The trail follows the ball but stays hidden until launch. The copy made next is detached
		// and follows the pointer as the finger trail.
		m_Trail.transform.parent = this.transform;
		m_Trail.enabled = false;
		m_Fingertrail = Instantiate(m_Trail);
		m_Fingertrail.transform.parent = null;
		
		m_BallVelocityXSamples = new float[20];
		m_BallVelocityYSamples = new float[20];
		
		m_Shadow = GameObject.Find("BallShadow");
		m_Shadow.transform.parent = null;
	
		m_FloorCollider = GameObject.Find("Floor").GetComponent<Collider>();

		// Gravity is set to -40 everywhere except world 18, which keeps its current gravity. Reset
		// sets it without that exception.
		if(TigerManager.Instance.CurrentWorld != 18)
		{
			Physics.gravity = new Vector3(0, -40, 0);
		}

		m_TargetForce = new Vector2(m_ConstForce, m_ConstForce);
			
		m_Charge = false;

		m_ColliderName = string.Empty;
		m_Skull = Instantiate(Resources.Load("Prefabs/Skull")) as GameObject;
		if(m_Skull != null)
		{
			m_Skull.transform.localScale = Vector3.zero;
		}
	}
			
	void Update()
	{
		if(m_WaitForReplay)
		{
			WaitForReplay();
		}
		
		if(SavePosition)
		{
			SavePosition = false;
			m_SavedPos = transform.position;
		}
			
		ShowShadow();

		VelocityY = m_Body.velocity.y;
		// Geometric mean of the two components' sizes, whatever their directions.
		AverageVelocity = Mathf.Sqrt(Mathf.Abs(m_Body.velocity.y * m_Body.velocity.x));

		if(GameManager.CurrentGameState == GameManager.GameState.MainGame)
		{
			if(MiniTimerStarted)
			{
				RunMiniTimer();
			}
			else if(!TigerManager.Instance.Paused && !TutorialManager.Instance.Showing)
			{
				// Aiming input is read only when the ball has landed, has not been launched, the
				// level transition has landed and no replay is running.
				if(!Launched && Landed && TransitionManager.Instance.LevelLanded && !ReplayOn)
				{
					CheckMouse();
					SwipeControl();
				}
				if(!GoalScript.Goal && Launched && GameManager.CurrentGameState == GameManager.GameState.MainGame && TransitionManager.Instance.CurrentState == TransitionManager.State.No)
				{
					CheckIfStopped();
				}
				if(GoalScript.Goal)
				{
					// After a goal, a ball between y -6.5 and -10 snaps down to -10. A ball below
					// -10 is left where it is.
					if(transform.position.y < -6.5f)
					{
						if(transform.position.y > -10.0f)
						{
							transform.position = new Vector3(transform.position.x, -10.0f, transform.position.z);
						}
					}
					if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore || TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge)
					{
						if(!m_GaveCoins)
						{
							SpawnCoins();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The replay delay comes from the z of the level's AutoGoal vector, and a zero delay becomes
	/// 0.25 s. Update polls the wait, then calls AutoScore.
	/// </summary>
	public void HandleReplay()
	{
		m_ReplayTime = LevelSettings.AutoGoal[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel].z;
		if(m_ReplayTime == 0.0f)
		{
			m_ReplayTime = 0.25f;
		}
		m_WaitForReplay = true;
	}

	void WaitForReplay()
	{
		// The clamp lets the timer land exactly on m_ReplayTime, so the check below fires on that
		// frame.
		m_WaitTime = Mathf.Min(m_ReplayTime, m_WaitTime + Time.deltaTime);
		
		if(m_WaitTime >= m_ReplayTime)
		{
			m_WaitForReplay = false;
			m_WaitTime = 0.0f;
			ReplayOn = true;
			AutoScore();
		}
	}

	/// <summary>
	/// Nothing runs unless ShockWave exists. Before a goal, every hit on a collider not named Floor
	/// adds to m_NumCollisions, which SpawnCoins later turns into a coin count.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if(ShockWave)
		{
			if(!GoalScript.Goal)
			{
				if(collision.collider.name != "Floor")
				{
					m_NumCollisions++;
				}
			}
			GoalPitch = m_NumCollisions;
			
			if(collision == null || collision.contacts == null)
			{
				return;
			}
			HitPoint = collision.contacts[0].point;
			
			// The first contact freezes the ball in place, and setting Landed is what enables
			// aiming in Update.
			if(Landed == false)
			{
				m_Body.isKinematic = true;
				Landed = true;
			}
			else
			{
				// A repeated hit on a collider with the same name is ignored, and a new one resets
				// drag to m_StartDrag × Weight. With Clones on, the third or later non-floor hit
				// during flight spawns one clone, and both balls shrink to 75%.
				if(m_ColliderName != collision.collider.name)
				{
					m_Body.drag = m_StartDrag;
					m_Body.drag *= Weight;
					m_ColliderName = collision.collider.name;
					
					if(Clones)
					{
						if(m_NumCollisions > 2)
						{
							if(m_Clone == null)
							{
								if(MiniTimerStarted || Launched)
								{
									m_Clone = Instantiate(Resources.Load("Prefabs/AlienClone")) as GameObject;
									m_Clone.transform.localScale = transform.localScale * 0.75f;
									transform.localScale = transform.localScale * 0.75f;
									m_Clone.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
									// Collisions stay off until RunMiniTimer ends so the two do
									// not push apart on spawn; once launched, no timer is left to
									// turn them back on.
									Physics.IgnoreCollision (m_Clone.GetComponent<Collider>(), GetComponent<Collider>(), MiniTimerStarted);
									AudioManager.Instance.Play(AudioManager.GameAudio.Bubble, 0.0f);
								}
							}
						}
					}
				}
			}
		}
	}
	
	void CheckMouse()
	{
		if(TransitionManager.Instance.Running() || TutorialManager.Instance.Showing)
		{
			return;
		}
			
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit, 100))
			{
				// A press counts only if the ray hits inside a 6 × 6 square centred on the ball.
				if(transform.position.x - 3 < hit.point.x)
				{
					if(hit.point.x < transform.position.x + 3)
					{
						if(transform.position.y - 3 < hit.point.y)
						{
							if(hit.point.y < transform.position.y + 3)
							{
								// Spin grows for touches to the right of and below the centre. For
								// example, a hit 1 unit right and 0.5 units above gives 1 − 0.5 =
								// 0.5.
								m_Spin = ((hit.point.x - transform.position.x) + (transform.position.y - hit.point.y));

								m_TouchPoint = hit.point;
								
								m_Charge = true;

								m_Fingertrail.enabled = true;
							}
						}
					}
				}
			}
		}
		if(Input.GetMouseButton(0) && m_Charge)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit, 100);
			
			// While the button is held, the charge decays. The timer grows 0.8 per second, and
			// Force lerps from m_TargetForce toward zero. After 0.625 s the timer is 0.5, so Force
			// is half its start value. Lerp clamps at 1, so after 1.25 s Force is exactly zero and
			// the block below cancels the charge.
			if(m_SwipeTimer < 1)
			{
				m_SwipeTimer = m_SwipeTimer + (Time.deltaTime * m_TimeCoef);
				Force = Vector3.Lerp(m_TargetForce, Vector3.zero, m_SwipeTimer);
			}
			if(m_SwipeTimer == 1)
			{
				m_SwipeTimer = 0;
				m_TargetForce = Force;
			}

			m_Fingertrail.transform.position = new Vector3(hit.point.x, hit.point.y, -4.5f);
		
			// Holding too long cancels the shot, rearms the charge and plays the shockwave as
			// feedback.
			if(Force.x == 0.0f)
			{
				m_Charge = false;
				m_SwipeTimer = 0;
				m_TargetForce = new Vector2(m_ConstForce, m_ConstForce);
				ShockWave.Play();
			}
		}
		if(Input.GetMouseButtonUp(0) && m_Charge)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);

			Release(hit.point);
		}
	}

	/// <summary>
	/// This runs every idle frame, pressed or not, so the ball keeps turning toward the pointer.
	/// The angle is truncated to whole degrees and shifted into 0..360. For example, a pointer
	/// down-left at (-1, -1) gives -135°, which becomes 225°. It is stored back in radians for
	/// Release.
	/// </summary>
	void SwipeControl()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		Physics.Raycast(ray, out hit);

		m_Distance.x = hit.point.x - m_Body.transform.position.x;
		m_Distance.y = hit.point.y - m_Body.transform.position.y;
		
		m_Angle = Mathf.Atan2(m_Distance.y, m_Distance.x);
		
		m_Angle = (int)(m_Angle * Mathf.Rad2Deg);
		
		if(m_Angle < 0.0f)
		{
			m_Angle = 360.0f + m_Angle;
		}
		Quaternion q = Quaternion.Euler(0, 0, m_Angle);
		
		m_Body.transform.rotation = Quaternion.Slerp(transform.rotation, q, 10.0f * Time.deltaTime);

		m_Angle = m_Angle * Mathf.Deg2Rad;
	}

	void Release(Vector3 releasePoint)
	{
		m_ReleasePoint = releasePoint;
		
		Time.timeScale = 1.0f + SpeedBoost;
		
		float distance = (m_ReleasePoint - m_TouchPoint).magnitude;

		// Drags shorter than 1 unit, or a fully decayed charge, cancel without launching and rearm
		// for the next press.
		if(distance < 1 || Force.x == 0.0f)
		{
			m_Charge = false;
			m_SwipeTimer = 0;
			m_TargetForce = new Vector2(m_ConstForce, m_ConstForce);
			return;
		}
		
		m_Body.isKinematic = false;
		
		distance = Mathf.Min(15.0f, distance);

		m_Trail.enabled = true;
		
		// Each component is scaled by the aim direction, then multiplied by 1 + distance × 0.12,
		// where the distance cap of 15 gives at most ×2.8. For example, Weight 1 released at once,
		// aimed straight up with a 5-unit drag, gives about (0, 2600), then ×1.6, so (0, 4160).
		Force.x = Force.x * Mathf.Cos(m_Angle);
		Force.y = Force.y * Mathf.Sin(m_Angle);
		Force.x += Force.x * (distance * m_DistanceCoef);
		Force.y += Force.y * (distance * m_DistanceCoef);
			
		m_Body.AddForce(Force);
		m_Body.GetComponent<Collider>().material.bounciness = Bounce;

		m_Body.AddTorque(0, 0, Force.x * m_Spin);
		// Launched is not set here. RunMiniTimer sets it 0.5 s later, so CheckIfStopped ignores
		// the launch frames.
		MiniTimerStarted = true;

		// Pitch rises with force. A force of 4160 gives 0.57 + 0.624 ≈ 1.19.
		float pitch = 0.57f + (Force.magnitude * 0.00015f);
		AudioManager.Instance.Play(AudioManager.GameAudio.BallSound, pitch);

		if(TigerManager.Instance.CurrentMode != TigerManager.GameMode.FreeThrows)
		{
			TigerManager.Instance.ShotsThrown ++;
		}
		if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
		{
			TigerManager.Instance.SurvivalShots ++;
		}
	}
	void RunMiniTimer()
	{
		m_MiniTimer = Mathf.Min(0.5f, m_MiniTimer + Time.deltaTime);
		if(m_MiniTimer >= 0.5f)
		{
			Launched = true;
			MiniTimerStarted = false;
			m_MiniTimer = 0;

			// Clone collisions switched off at spawn come back on when the timer ends.
			if(m_Clone)
			{
				Physics.IgnoreCollision (m_Clone.GetComponent<Collider>(), GetComponent<Collider>(), false);
				Debug.Log ("NOW COLLIDE");
			}
		}
	}
	
	/// <summary>
	/// Runs every frame after launch until a goal. A kinematic ball skips it, except in world 8.
	/// The average covers the absolute X and Y speeds in the current sample window.
	/// </summary>
	void CheckIfStopped()
	{
		float distMax = 6.0f;
		int world = TigerManager.Instance.CurrentWorld;

		if(m_Body.isKinematic && world != 8)
		{
			return;
		}

		m_SampleIterator ++;

		m_IterationTimer += Time.deltaTime;

		bool above = transform.position.y > (m_BasketPos.y + 3.4f);

		m_BallVelocityXSamples[m_SampleIterator-1] = Mathf.Abs(m_Body.velocity.x);
		m_BallVelocityYSamples[m_SampleIterator-1] = Mathf.Abs(m_Body.velocity.y);
		
		float averageX = 0.0f;
		float averageY = 0.0f;
		for(int i=0; i<m_SampleIterator; i++)
		{
			averageX += m_BallVelocityXSamples[i];
			averageY += m_BallVelocityYSamples[i];
		}
		averageX = averageX / m_SampleIterator;
		averageY = averageY / m_SampleIterator;

		float averageOfAll = (averageX + averageY) * 0.5f;
		
		// A slow ball (average below 1) has its spin damped and its trail hidden. A fast ball
		// (above 20) shows the trail again. Trail width tracks speed, so an average of 6 gives
		// start 0.3 and end 0.012.
		if(averageOfAll < 1.0f)
		{
			m_Body.AddTorque(-m_Body.angularVelocity * Time.deltaTime * 20);
			m_Trail.enabled = false;
		}
		
		if(m_Trail.enabled)
		{
			m_Trail.startWidth = Mathf.Min(0.5f, averageOfAll * 0.05f);
			m_Trail.endWidth = Mathf.Min(0.5f, averageOfAll * 0.002f);
		}

		if(averageOfAll > 20 && !m_Trail.enabled)
		{
			m_Trail.enabled = true;
		}
		
		float basketDist = transform.position.x - m_BasketPos.x;
		
		// After 5 s of flight, a fast ball (above 5) hides the skull and returns early. It wraps
		// the sample index itself, because the wrap at the end is skipped. A ball almost at rest
		// (below 0.01) grows the skull above itself over 1/3 s, then freezes.
		if(m_IterationTimer >= 5 && m_Tilting == false)
		{
			if(averageOfAll > 5.0f)
			{
				m_Skull.SetActive(false);
				m_Skull.transform.localScale = Vector3.zero;
				m_SkullTimer = 0.0f;
				
				if(m_SampleIterator == m_BallVelocityXSamples.Length)
				{
					m_SampleIterator = 0;
		
				}
				return;
			}
			if(averageOfAll < 0.01f)
			{
				if(m_Skull.transform.localScale != Vector3.one)
				{
					if(m_SkullTimer == 0.0f)
					{
						m_Skull.transform.parent = null;
						m_Skull.transform.rotation = Quaternion.identity;
						m_Skull.transform.position = new Vector3(transform.position.x, transform.position.y + 1.2f, transform.position.z);
						m_Skull.SetActive(true);
						m_Skull.transform.localScale = Vector3.zero;
					}
					if(m_SkullTimer < 1)
					{
						m_SkullTimer = Mathf.Min(1.0f, m_SkullTimer + (Time.deltaTime * 3f));
						m_Skull.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_SkullTimer);
					}
					if(m_SkullTimer == 1)
					{
						m_Body.isKinematic = true;
						if(world != 8)
						{
							m_Skull.transform.parent = transform;
						}
					}
				}
			}
			
			// "above" means more than 3.4 units over the basket. Drag grows by a factor of 1 +
			// deltaTime per frame until it reaches 10. In world 17 that happens only above and
			// within 6 units of the basket, and elsewhere only when not.
			if(above && Mathf.Abs(basketDist) <= distMax)
			{
				if(world == 17)
				{
					m_Body.AddTorque(-m_Body.angularVelocity * Time.deltaTime * 20);
					if(m_Body.drag < 10)
					{
						m_Body.drag *= (1 + Time.deltaTime);
					}
				}
			}
			else
			{
				if(world != 17)
				{
					if(m_Body.drag < 10)
					{
						m_Body.drag *= (1 + Time.deltaTime);
					}
				}
			}
		}
		
		if(averageOfAll < 1.0f)
		{
			// In world 8, a slow ball near the origin is frozen, then shrinks from scale one to
			// zero in 1 s and slides toward the origin. Past half progress, the iteration timer
			// jumps to 5 so the 5-second checks run.
			if(world == 8)
			{
				m_Body.drag *= (1 + Time.deltaTime);
				if((m_Body.drag > 5 && above) || (m_IterationTimer >= 2.0f))
				{
					if(Mathf.Abs(transform.position.x) <= 2.7f)
					{
						if(Mathf.Abs(transform.position.y) <= 2.7f)
						{
							if(m_SpiderTimer == 0.0f)
							{
								Time.timeScale = 1.0f + SpeedBoost;
								m_Body.isKinematic = true;
							}
							if(m_SpiderTimer < 1.0f)
							{
								m_SpiderTimer = Mathf.Min(1.0f, m_SpiderTimer + (Time.deltaTime * 0.5f));
								
								transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_SpiderTimer * 2.0f);
								
								transform.position = Vector3.Lerp(transform.position, Vector3.zero, m_SpiderTimer);
							}
							if(m_SpiderTimer > 0.5f)
							{
								m_IterationTimer = 5;
							}
						}
					}
				}
			}
		}
		
		// During the first 3 s, a spin above 1 rad/s pushes the ball sideways, opposite to the
		// sign of its angular z.
		if(Mathf.Abs(m_Body.angularVelocity.z) > 1.0f)
		{
			if(m_IterationTimer < 3)
			{
				float sidewaysPush = -m_Body.angularVelocity.z * 10 * Time.deltaTime;
				m_Body.AddForce(sidewaysPush, 0, 0);
			}
		}
		
		// At every 20th sample the window wraps. Worlds 11, 12 and 17 get no nudge. Otherwise, a
		// ball with little horizontal speed that sits above and within 6 units of the basket is
		// pushed toward it: left of the basket means go right.
		if(m_SampleIterator == m_BallVelocityXSamples.Length)
		{
			m_Tilting = false;
			m_SampleIterator = 0;
			
			if(world == 11 || world == 12 || world == 17)
			{
				return;
			}
		
			if(averageX < 0.5f && !m_Body.isKinematic)
			{
				if(basketDist < 0.0f)
				{
					if(above && Mathf.Abs(basketDist) <= distMax)
					{
						m_Tilting = true;
						m_GoRight = true;
					}
					else
					{
						return;
					}
				}
				else if(basketDist > 0.0f)
				{
					if(above && Mathf.Abs(basketDist) <= distMax)
					{
						m_Tilting = true;
						m_GoRight = false;
					}
					else
					{
						return;
					}
				}
				else
				{
					return;
				}
				
				float numSpin;
				
				if(Mathf.Abs(m_Body.angularVelocity.z) > 0.1f)
				{
					numSpin = Mathf.Abs(m_Body.angularVelocity.z);
					
					if(m_GoRight)
					{
						m_Body.AddTorque(0, 0, -numSpin);
						m_Body.AddForce(numSpin, 0, 0);
					}
					else
					{
						m_Body.AddTorque(0, 0, numSpin);
						m_Body.AddForce(-numSpin, 0, 0);
					}
				}
				
				else
				{
					// With too little spin to reuse, the push grows as 10 × n² (10, 40, 90…).
					// m_StuckIterations is cleared only in Reset.
					m_StuckIterations ++;
					
					numSpin = m_StuckIterations * m_StuckIterations * 10;
					
					if(m_GoRight)
					{
						m_Body.AddTorque(0, 0, -numSpin);
		
						m_Body.AddForce(numSpin, 0, 0);
					}
					else
					{
						m_Body.AddTorque(0, 0, numSpin);
		
						m_Body.AddForce(-numSpin, 0, 0);
					}
				}
			}
		}
	}
	
	void SpawnCoins()
	{
		// After a bomb, the shot gives no coins but is marked as paid.
		if(HUDManager.Instance.UsedBomb)
		{
			m_GaveCoins = true;
			return;
		}
		// The coins are (11 − max(1, min(collisions, 8))) × Combo. For example, 0 or 1 hits give
		// 10, 3 give 8, and 12 are capped at 8, giving 3. If neither condition holds, m_GaveCoins
		// stays false and Update calls this again each frame.
		if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore || TigerManager.Instance.CurrentChallenge.BonusShots == 0)
		{
			m_NumCollisions = Mathf.Min(m_NumCollisions, 8);
			GoalPitch = m_NumCollisions;
			m_CoinsToGive = 11 - Mathf.Max(1, m_NumCollisions);
			m_CoinsToGive *= TigerManager.Instance.Combo;

			HUDManager.Instance.SetCoinsToGive(m_CoinsToGive);

			m_CoinsToGive = 0;
			m_GaveCoins = true;
		}
	}

	/// <summary>
	/// Force is a Vector2, so the returned z is 0.
	/// </summary>
	public Vector3 GetForce()
	{
		return Force;
	}

	/// <summary>
	/// The ray goes straight down on layer mask 1, which is the Default layer. The shadow's size is
	/// the ball's scale divided by its height above the floor. A scale of 1 at height 2 gives 0.5,
	/// and above about 3.33 the size drops under 0.3 and the shadow is hidden. Below y -4.6 it is
	/// fixed at twice the ball's scale.
	/// </summary>
	void ShowShadow()
	{
		if(m_Shadow == null)
		{
			return;
		}

		RaycastHit hit;
		int layerMask = 1;
		if(Physics.Raycast (transform.position, -Vector3.up, out hit, Mathf.Infinity, layerMask))
		{
			if(hit.collider == m_FloorCollider)
			{
				m_Shadow.GetComponent<Renderer>().enabled = true;
				m_Shadow.transform.position = new Vector3(hit.point.x, m_Shadow.transform.position.y, m_Shadow.transform.position.z);
				m_Shadow.transform.localScale = new Vector3(transform.localScale.x / hit.distance, transform.localScale.x / hit.distance, transform.localScale.x);
				if(m_Shadow.transform.localScale.x < 0.3f)
				{
					m_Shadow.GetComponent<Renderer>().enabled = false;
				}
				if(transform.position.y < -4.6f)
				{
					m_Shadow.transform.localScale = new Vector3(2 * transform.localScale.x, 2 * transform.localScale.y, 1);
				}
			}
			else
			{
				m_Shadow.GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			m_Shadow.GetComponent<Renderer>().enabled = false;
		}
	}

	public void EnableShadow(bool enable)
	{
		m_Shadow.GetComponent<Renderer>().enabled = enable;
	}
	
	public void DestroyTrail()
	{
		if(m_Clone)
		{
			Destroy(m_Clone);
		}
		Destroy(m_Trail);
		Destroy(GameObject.Find("BallTrail(Clone)"));
		Destroy(m_Skull);
	}

	/// <summary>
	/// Launches the level's stored AutoGoal force without any input. Its z is dropped when stored
	/// in the Vector2 Force, because HandleReplay uses that z as the delay. Setting
	/// MiniTimerStarted sends the shot down the same path as Release.
	/// </summary>
	public void AutoScore()
	{
		Landed = true;
		m_Trail.enabled = true;
		
		Time.timeScale = 1.0f + SpeedBoost;
		
		m_Body.isKinematic = false;

		Force = LevelSettings.AutoGoal[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel];
		
		m_Body.AddForce(Force);
		m_Body.GetComponent<Collider>().material.bounciness = Bounce;

		m_Body.AddTorque(0, 0, -Force.x);
		MiniTimerStarted = true;
		
		float pitch = 0.57f + (Force.magnitude * 0.00015f);
		AudioManager.Instance.Play(AudioManager.GameAudio.BallSound, pitch);
		
		TigerManager.Instance.BallName = TigerManager.Instance.PreviousName;
		TigerManager.Instance.SwitchedBall = true;
	}
		
	/// <summary>
	/// Returns the ball to the level's start position without reloading. It repeats Start's setup
	/// and also clears the clone, skull, timers, stuck count and sample windows. m_TargetForce is
	/// rebuilt from m_ConstForce after being zeroed.
	/// </summary>
	public void Reset()
	{
		if(m_Clone != null)
		{
			Destroy (m_Clone);
		}

		Quaternion q = new Quaternion();
		q.eulerAngles = Vector3.zero;
		
		if(m_Body == null)
		{
			m_Body = GetComponent<Rigidbody>();
		}
		if(m_Body != null)
		{
			m_Body.rotation = q;
			m_Body.drag = 0.5f;
			
			m_Body.isKinematic = false;

			m_Body.velocity = Vector3.zero;
			m_Body.GetComponent<Collider>().material.bounciness = 0.0f;
		}
		
		m_ConstForce = 2600.0f / Weight;
		
		if(m_Trail != null)
		{	
			m_Trail.transform.position = transform.position;
			m_Trail.transform.parent = this.transform;
			m_Trail.startWidth = 0.5f;
			m_Trail.endWidth = 0.2f;
			m_Trail.enabled = false;
			m_Fingertrail.enabled = false;
		}
		
		Vector2 pos = LevelSettings.GetBallPosition(TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel);
		m_BasketPos = LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel];

		m_IterationTimer = 0.0f;

		if(m_Skull != null)
		{
			m_Skull.transform.localScale = Vector3.zero;
		}
		m_SpiderTimer = 0.0f;
		m_SkullTimer = 0.0f;
		
		transform.position = new Vector3(pos.x, pos.y, -4.5f);
		
		transform.localScale = m_StartScale;
		
		m_TargetForce = Vector2.zero;
		Force = Vector2.zero;
		m_Angle = 0.0f;
		
		Launched = false;

		m_SampleIterator = 0;
		m_CoinsToGive = 0;
		m_SwipeTimer = 0.0f;
		m_Distance = Vector2.zero;
		m_TouchPoint = Vector3.zero;
		m_ReleasePoint = Vector3.zero;
		
		m_Charge = false;
		
		m_GaveCoins = false;
		
		HitPoint = Vector3.zero;
		Landed = false;

		Time.fixedDeltaTime = 0.01f;
		m_Tilting = false;
		
		MiniTimerStarted = false;
		m_MiniTimer = 0.0f;
		
		m_StuckIterations = 0;

		m_BallVelocityXSamples = new float[20];
		m_BallVelocityYSamples = new float[20];
		
		if(m_Shadow != null)
		{
			EnableShadow(true);
			m_Shadow.transform.parent = null;
		}

		Physics.gravity = new Vector3(0, -40, 0);
		
		m_TargetForce = new Vector2(m_ConstForce, m_ConstForce);
		
		m_Charge = false;
		
		m_NumCollisions = 0;
		m_ColliderName = string.Empty;

		if(ShockWave != null)
		{
			ShockWave.startSize = 0.14f * transform.localScale.x;
			ShockWave.Play ();
		}

		if(GameManager.LevelEditor)
		{
			// In the level editor, a non-zero saved position replaces the start position. A
			// non-zero Level reloads that level's prefab from Resources.
			if(m_SavedPos != Vector3.zero)
			{
				transform.position = m_SavedPos;
			}
		}

		if(GameManager.LevelEditor && Level != 0)
		{
			Destroy(GameObject.Find("Level"));
			m_CurrentLevel = Instantiate(Resources.Load("Levels/World " + World + "/" + Level + "/Level") as GameObject);
			m_CurrentLevel.name = "Level";
			m_CurrentLevel.transform.position = Vector3.zero;
		}
	}
}
