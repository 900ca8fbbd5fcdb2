using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Level objects put on a level in play with `attach`/`set`; what `show` does not print
/// (scale, rotation, the ball's physics) is read in-process afterwards.</summary>
public class LevelObjectTests
{
	const string Play = "wait 2; tap PLAY; wait 2; set Tiger(Clone) tag Ball; ";

	/// <summary>Every position that `show` printed for exactly this path, in order.</summary>
	static List<Vector3> Positions(string output, string path)
	{
		var list = new List<Vector3>();
		foreach (Match m in Regex.Matches(output, "^" + Regex.Escape(path) + @" \((\S+), (\S+), (\S+)\)", RegexOptions.Multiline))
		{
			list.Add(new Vector3(Num(m.Groups[1].Value), Num(m.Groups[2].Value), Num(m.Groups[3].Value)));
		}
		return list;
	}

	static float Num(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Frames(float seconds)
	{
		for (int i = 0; i < (int)Math.Round(seconds * 60f); i++)
		{
			Engine.Step(1f / 60f);
		}
	}

	static void Clean(params GameObject[] objects)
	{
		Array.ForEach(objects, UnityEngine.Object.Destroy);
		Engine.Step(1f / 60f);
		Time.timeScale = 1f;
	}

	[Fact]
	public void MoversMoveSceneryOnceTheBallHasLanded()
	{
		var host = new Host();
		string output = host.Run(Play + "attach Platform Move; set Platform Move Target 4,0,0; set Platform Move Speed 1; " +
			"attach Paddle Move; set Paddle Move Target 3,0,0; attach /Paddle/Bat Arkanoid; attach Web WebPos; " +
			"attach Box RotateScript; set Box RotateScript Shake true; set Box RotateScript ShakeStep 10; " +
			"wait 0.5; show /Platform; collide Tiger(Clone) Floor; wait 0.25; show /Platform; show /Paddle; wait 0.75; show /Platform; " +
			"wait 0.75; show /Platform; trigger stay /Paddle/Bat Tiger(Clone); show /Paddle; show /Tiger(Clone); show /Web");
		Assert.DoesNotContain("Exception:", output);
		// Still until the ball lands, then out to the target at Speed 1 and back.
		List<Vector3> platform = Positions(output, "/Platform"), paddle = Positions(output, "/Paddle");
		Assert.Equal(0f, platform[0].x);
		Assert.InRange(platform[1].x, 1f, 1.2f);
		Assert.InRange(platform[2].x, 3.5f, 4f);
		Assert.InRange(platform[3].x, 0.5f, 1.2f);
		// Arkanoid gives its paddle a half-second wait and two seconds a leg, and keeps the
		// resting ball on the paddle's x.
		Assert.Equal(0f, paddle[0].x);
		Assert.InRange(paddle[1].x, 1.8f, 2.1f);
		Assert.InRange(Positions(output, "/Tiger(Clone)")[0].x, paddle[1].x - 0.05f, paddle[1].x);
		Assert.Equal(new Vector3(0f, -1.25f, 0f), Positions(output, "/Web")[0]);
		// The shaking box swings 10 degrees and back, again and again.
		MatchCollection swings = Regex.Matches(output, @"^m_StartRot (\S+)$", RegexOptions.Multiline);
		Assert.True(swings.Count > 10);
		foreach (Match m in swings)
		{
			float y = Num(m.Groups[1].Value);
			Assert.True(y < 0.01f || Math.Abs(y - 350f) < 0.01f, "swing from " + y);
		}

		Time.timeScale = 1f;
		GameObject pulse = new GameObject("Pulse"), icon = new GameObject("CoinIcon"), spinner = new GameObject("Spinner"), icon2 = new GameObject("CoinIcon2");
		ScaleScript scale = pulse.AddComponent<ScaleScript>();
		scale.Size = 2f;
		scale.Speed = 2f;
		ScaleCoinScript coin = icon.AddComponent<ScaleCoinScript>();
		coin.TargetScale = new Vector3(3f, 3f, 3f);
		coin.TargetRot = new Vector3(0f, 0f, 20f);
		spinner.AddComponent<RotateScript>().Speed = 90f;
		icon2.AddComponent<ScaleCoinScript>().TargetScale = new Vector3(3f, 3f, 3f);
		ScaleCoinScript.Scale = false;
		Engine.Step(0.25f);
		Assert.Equal(1.5f, pulse.transform.localScale.x, 3);
		Assert.Equal(337.5f, spinner.transform.rotation.eulerAngles.z, 1);
		Assert.Equal(Vector3.one, icon.transform.localScale);
		ScaleCoinScript.Scale = true;
		Engine.Step(0.05f);
		Assert.Equal(2f, icon.transform.localScale.x, 3);
		Assert.Equal(10f, icon.transform.rotation.eulerAngles.z, 1);
		Engine.Step(0.25f);
		Engine.Step(0.25f);
		// The pulse turns back at Size; the coin icons pop once, each to its end, and tilt the other
		// way next time.
		Assert.Equal(1.5f, pulse.transform.localScale.x, 3);
		Assert.Equal(Vector3.one, icon.transform.localScale);
		Assert.Equal(Vector3.one, icon2.transform.localScale);
		Assert.False(ScaleCoinScript.Scale);
		Assert.Equal(-20f, coin.TargetRot.z);
		// A new Size pulses from the first scale, not from the one the pulse had reached.
		scale.Size = 3f;
		Engine.Step(0.25f);
		Assert.Equal(3f, pulse.transform.localScale.x, 3);
		Clean(pulse, icon, spinner, icon2);
	}

	[Fact]
	public void ForceFieldsChangeTimeAndTheBallsPhysicsWhileItIsInThem()
	{
		var host = new Host();
		string output = host.Run(Play + "attach Lift Move; set Lift Move Target 60,0,0; set Lift Move Speed 0.1; attach Hole Shrink; " +
			"attach Slow SlowTime; attach Fan Vacuum; set Fan Vacuum Force 0,50; attach Pad AntiBounce; attach Pull Gravity; set Pull Gravity Grav 0,-10; " +
			"trigger enter Hole Tiger(Clone); collide Tiger(Clone) Floor; wait 1; show /Lift; trigger enter Hole Tiger(Clone); trigger enter Hole Tiger(Clone); " +
			"show /Lift; wait 1; show /Lift; trigger stay Slow Tiger(Clone); show /Lift; wait 1; show /Lift; " +
			"trigger stay Fan Tiger(Clone); trigger exit Fan Tiger(Clone); trigger enter Pad Tiger(Clone); trigger exit Pad Tiger(Clone); trigger exit Slow Tiger(Clone)");
		Assert.DoesNotContain("Exception:", output);
		// The lift is a clock of 6 units a game second. A shrink hole works once the ball has
		// landed, each entry speeding time by 5%; the slow-time field brings it back to at most 1.
		List<Vector3> lift = Positions(output, "/Lift");
		Assert.InRange(lift[0].x, 6.6f, 6.8f);
		Assert.InRange(lift[2].x - lift[1].x, 6.55f, 6.65f);
		Assert.InRange(lift[4].x - lift[3].x, 5.95f, 6.05f);

		GameObject ball = new GameObject("InBall"), fan = new GameObject("Fan"), pad = new GameObject("Pad"), slow = new GameObject("Slow"), hole = new GameObject("Hole"), pull = new GameObject("Pull");
		ball.tag = "Ball";
		Rigidbody body = ball.AddComponent<Rigidbody>();
		PhysicMaterial material = ball.AddComponent<Collider>().material;
		TigerManager.Instance.Ball = ball;
		TigerManager.Instance.Paused = TigerManager.Instance.GameOver = false;
		TransitionManager.Instance.CurrentState = TransitionManager.State.No;
		TransitionManager.Instance.LevelLanded = RubberScript.Landed = true;
		RubberScript.Bounce = 1f;
		RubberScript.SpeedBoost = 0f;
		Time.timeScale = 1f;
		Vacuum vacuum = fan.AddComponent<Vacuum>();
		vacuum.Force = new Vector2(0f, 30f);
		vacuum.Bounciness = 0.3f;
		pad.AddComponent<AntiBounce>();
		slow.AddComponent<SlowTime>();
		hole.AddComponent<Shrink>();
		pull.AddComponent<Gravity>().Grav = new Vector2(0f, -10f);
		Engine.Step(1f / 60f);
		Assert.Equal(new Vector3(0f, -10f, 0f), Physics.gravity);
		// The fan pushes and softens the ball, not while paused; leaving gives the bounce back.
		Engine.Trigger("Stay", fan, ball);
		Engine.Step(1f / 60f);
		float push = body.velocity.y;
		Assert.True(push > 0f && body.velocity.x == 0f);
		Assert.Equal(0.3f, material.bounciness);
		TigerManager.Instance.Paused = true;
		Engine.Trigger("Stay", fan, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(push, body.velocity.y);
		TigerManager.Instance.Paused = false;
		Engine.Trigger("Exit", fan, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(1f, material.bounciness);
		Engine.Trigger("Enter", pad, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(0.8f, material.bounciness);
		Engine.Trigger("Exit", pad, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(1f, material.bounciness);
		// At the origin the slow-time field takes 0.02 off time a step, damps the ball and eases
		// gravity; leaving restores both.
		body.velocity = new Vector3(10f, 20f, 0f);
		Engine.Trigger("Stay", slow, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(0.98f, Time.timeScale, 4);
		Assert.Equal(new Vector3(9.73f, 19.46f, 0f), body.velocity);
		Assert.Equal(-9.25f, Physics.gravity.y, 4);
		Engine.Trigger("Exit", slow, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new Vector3(0f, -40f, 0f), Physics.gravity);
		Engine.Trigger("Enter", hole, ball);
		Engine.Step(1f / 60f);
		Assert.Equal(0.8f, ball.transform.localScale.x, 4);
		Assert.Equal(1.05f, Time.timeScale, 4);
		Clean(ball, fan, pad, slow, hole, pull);
	}

	[Fact]
	public void BallHelpersFollowTheBallsHitsAndLaunch()
	{
		var host = new Host();
		string output = host.Run(Play + "attach Tiger(Clone) AlienAI; attach Tiger(Clone) Shadow; attach Twin CloneBallBehaviour; attach Plate MoveUpFromHit; " +
			"attach Basket GoalScript; attach Coin Collect; collide Tiger(Clone) Floor; show /Coin; collide Tiger(Clone) Plate; collide Tiger(Clone) Plate; " +
			"show /Plate; show /BallShadow(Clone); wait 1; show /Coin; show /CONSTANTS/HUD/MAIN_HUD/COMBOHUD; " +
			"drag Tiger(Clone) 3 6; wait 1; trigger stay Basket Tiger(Clone); wait 3; show /Plate");
		Assert.DoesNotContain("Exception:", output);
		Assert.Contains("HELLO!", output);
		// A coin flies from the hit point up to the HUD, rings and counts there, then goes.
		Vector3 coin = Positions(output, "/Coin")[0];
		Assert.True(coin.x > -1.75f && coin.x < 0.35f && coin.z > -7f && coin.z < -4f);
		Assert.Matches(@"Audio: CoinCollect volume 1 pitch 1\.[5-9]", output);
		Assert.Contains("Nothing active under /Coin", output);
		Assert.Equal("1", host.Text("/CONSTANTS/HUD/MAIN_HUD/COMBOHUD"));
		// Each hit from above lowers the plate by 0.015; it goes back when the next level comes.
		List<Vector3> plate = Positions(output, "/Plate");
		Assert.Equal(-0.03f, plate[0].y);
		Assert.Contains("restore plate pos", output);
		Assert.Equal(0f, plate[1].y);
		// The shadowed ball and the twin ball each own a copy of the ball's shadow.
		Assert.Equal(2, Positions(output, "/BallShadow(Clone)").Count);

		Time.timeScale = 1f;
		GameManager.CurrentGameState = GameManager.GameState.MainGame;
		TransitionManager.Instance.CurrentState = TransitionManager.State.No;
		TigerManager.Instance.CurrentWorld = TigerManager.Instance.CurrentLevel = 0;
		GoalScript.Goal = RubberScript.MiniTimerStarted = RubberScript.Launched = false;
		if (LevelSettings.BasketPosition == null)
		{
			new LevelSettings();
		}
		GameObject twin = new GameObject("Twin"), alien = new GameObject("Alien");
		twin.AddComponent<LockBalls>();
		twin.AddComponent<CloneBallBehaviour>();
		Rigidbody body = twin.GetComponent<Rigidbody>(), alienBody = alien.AddComponent<Rigidbody>();
		body.isKinematic = true;
		alien.AddComponent<AlienAI>();
		alien.AddComponent<Shadow>();
		Engine.Step(1f / 60f);
		Predicate<GameObject> isShadow = go => go.name == "BallShadow(Clone)";
		int shadows = Engine.ActiveObjects().FindAll(isShadow).Count;
		// Before the throw both x and z are frozen.
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, body.constraints);
		Assert.Equal(0f, twin.GetComponent<Collider>().material.bounciness);
		// At the throw the twin flies off against the ball's force, bouncy and free sideways.
		RubberScript.Force = new Vector2(100f, 200f);
		RubberScript.MiniTimerStarted = true;
		Engine.Step(1f / 60f);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ, body.constraints);
		Assert.False(body.isKinematic);
		Assert.True(body.velocity.x < 0f && body.velocity.y == 2f * body.velocity.x && body.angularVelocity.z > 0f);
		Assert.Equal(1f, twin.GetComponent<Collider>().material.bounciness);
		// The alien freezes a ball left motionless five seconds after the launch.
		RubberScript.MiniTimerStarted = false;
		RubberScript.Launched = true;
		Frames(4.9f);
		Assert.False(alienBody.isKinematic);
		Frames(0.2f);
		Assert.True(alienBody.isKinematic);
		RubberScript.Launched = false;
		Clean(twin, alien);
		Assert.Equal(shadows - 2, Engine.ActiveObjects().FindAll(isShadow).Count);

		// The ball's average speed is the geometric mean of its two speeds, whichever way it moves.
		GameObject thrown = new GameObject("Thrown");
		Rigidbody thrownBody = thrown.AddComponent<Rigidbody>();
		thrown.AddComponent<RubberScript>();
		Engine.Step(1f / 60f);
		thrownBody.velocity = new Vector3(-3f, 12f, 0f);
		Engine.Step(1f / 60f);
		Assert.Equal(6f, RubberScript.AverageVelocity, 4);
		Clean(thrown);
	}

	[Fact]
	public void MarkersPointTheWayThenGo()
	{
		var host = new Host();
		string output = host.Run(Play + "attach Basket GoalScript; attach Finger TutorialFinger; set Finger TutorialFinger Type Rate; " +
			"attach Arrow TutorialFinger; set Arrow TutorialFinger Type Arrow; attach Hint TutorialScript; attach Shop IAPHandler; " +
			"wait 0.3; show /Finger; show /Hint; collide Tiger(Clone) Floor; wait 0.5; show /Finger; show /Hint; wait 2.5; show /Finger; show /Arrow; " +
			"tap Arrow; show /Arrow; drag Tiger(Clone) 3 6; wait 1; show /Hint; wait 0.5; show /Hint; trigger stay Basket Tiger(Clone); wait 2; show /Hint");
		Assert.DoesNotContain("Exception:", output);
		// The rate finger rises to its mark, waits, and goes by itself; the arrow loops until a tap.
		List<Vector3> finger = Positions(output, "/Finger");
		Assert.Equal(2, finger.Count);
		Assert.InRange(finger[0].y, -9f, -4f);
		Assert.Equal(new Vector3(-18f, -3f, -7f), finger[1]);
		Assert.Single(Positions(output, "/Arrow"));
		Assert.Contains("Nothing active under /Arrow", output);
		// The swipe hint moves up along its path until the throw, stays put after it, and is gone
		// once a goal scores.
		List<Vector3> hint = Positions(output, "/Hint");
		Assert.Equal(4, hint.Count);
		Assert.True(hint[1].x > hint[0].x && hint[1].y > hint[0].y);
		Assert.Equal(-7f, hint[2].z);
		Assert.Equal(hint[2], hint[3]);
		Assert.Contains("Nothing active under /Hint", output);
		// The store marker prints the game time four times, a second apart.
		MatchCollection times = Regex.Matches(output, @"^\d+\.\d+$", RegexOptions.Multiline);
		Assert.Equal(4, times.Count);
		for (int i = 1; i < times.Count; i++)
		{
			Assert.Equal(1f, Num(times[i].Value) - Num(times[i - 1].Value), 2);
		}
	}
}
