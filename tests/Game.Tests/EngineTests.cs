/*
 * These tests drive the game's code through Host, which steps frames (Frame, Run), registers scene
 * builders and resets the world between tests. Each test starts with Host.Reset, so objects,
 * scenes and stored preferences from earlier tests don't carry over. Timings in the assertions
 * rest on 60 frames per second, so a span of Run maps to a frame count: 0.1 s is about 6 frames.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Guts.Coroutines;
using UnityEngine;
using Xunit;

// The game's behaviours and libraries run on the engine stand-in's frames, scenes and physics.
public class EngineTests
{
	/// <summary>
	/// The ball gets a Rigidbody, a SphereCollider and BallBehavior, which are the parts reclaim
	/// acts on.
	/// </summary>
	static GameObject Ball(Vector3 at)
	{
		GameObject ball = new GameObject("ball", typeof(Rigidbody), typeof(SphereCollider), typeof(BallBehavior));
		ball.transform.position = at;
		return ball;
	}

	[Fact]
	public void BallReclaimEasesToTheLaunchPointAndTagsItReady()
	{
		Host.Reset();
		GameObject ball = Ball(new Vector3(0f, -1f, 0f));
		// Kinematic with Z frozen is the state before reclaim, and the last assertion expects
		// reclaim to release the constraints to None.
		ball.rigidbody.isKinematic = true;
		ball.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		ball.GetComponent<BallBehavior>().reclaim(new Vector3(0f, 0f, 5f));
		Host.Run(0.1f);
		Assert.Equal("Untagged", ball.tag);
		// After 0.1 s the ball is partway along its ease from z 0 to z 5, so it isn't tagged ready
		// yet.
		Assert.True(ball.transform.position.z > 1f && ball.transform.position.z < 5f);
		Host.Run(0.5f);
		Assert.Equal("ReadyBall", ball.tag);
		Assert.Equal(new Vector3(0f, 0f, 5f), ball.transform.position);
		Assert.Equal(RigidbodyConstraints.None, ball.rigidbody.constraints);
	}

	[Fact]
	public void CoroutinesComponentStepsRoutinesAcrossFramesAndWaitsForAnAsyncLoad()
	{
		Host.Reset();
		Host.RegisterScene("Next", () => new GameObject("next"));
		GameObject holder = new GameObject("Coroutines", typeof(Coroutines));
		Object.DontDestroyOnLoad(holder);
		var log = new List<string>();
		AsyncOperation op = null;
		// Each resume logs Time.frameCount, so the gaps between entries measure how long each wait
		// held.
		IEnumerator Routine()
		{
			log.Add("start " + Time.frameCount);
			yield return new WaitForTime(0.1f);
			log.Add("time " + Time.frameCount);
			yield return new WaitForFrames(3);
			log.Add("frames " + Time.frameCount);
			op = Application.LoadLevelAsync("Next");
			op.allowSceneActivation = false;
			yield return op;
			log.Add("loaded " + Application.loadedLevelName);
		}
		IRoutine routine = holder.GetComponent<Coroutines>().Add(Routine());
		// Add runs the routine up to its first yield at once, so "start 0" is logged before any
		// frame.
		Assert.Equal(new[] { "start 0" }, log);
		Host.Run(0.05f);
		Assert.Single(log);
		Host.Run(0.15f);
		Assert.Equal(3, log.Count);
		int timeFrame = int.Parse(log[1].Split(' ')[1]), framesFrame = int.Parse(log[2].Split(' ')[1]);
		// 0.1 s is about 6 frames at 60 per second, and the range leaves slack for where the wait
		// is checked.
		Assert.InRange(timeFrame, 5, 8);
		Assert.Equal(timeFrame + 3, framesFrame);
		Host.Run(0.5f);
		Assert.Equal(3, log.Count);
		// While allowSceneActivation is false, the load stays pending no matter how many frames
		// pass.
		Assert.False(op.isDone);
		op.allowSceneActivation = true;
		Host.Run(2f / 60f);
		Assert.Equal("loaded Next", log[3]);
		Assert.True(routine.Done);
		// DontDestroyOnLoad kept the holder alive through the load of Next.
		Assert.True(holder);
		IRoutine waiting = holder.GetComponent<Coroutines>().Add(new WaitForPredicate(() => false));
		Object.Destroy(holder);
		// Destroy takes effect on the next frame. Coroutines.OnDestroy then ends the routine that
		// would otherwise wait forever.
		Host.Frame();
		Assert.True(waiting.Done); // Coroutines.OnDestroy killed it
	}

	[Fact]
	public void UserdataStorageSurvivesARestartWithTheSamePrefsFile()
	{
		string file = Path.GetTempFileName();
		try
		{
			Host.Reset(file);
			Assert.True(UserdataStorage.isFirstStartup());
			UserdataStorage.setHighScore(7, "Game-Easy");
			UserdataStorage.setSoundVolume(0.25f);
			UserdataStorage.setLastChosenLevel("Game-Zombie");
			Host.Reset(file);
			Assert.False(UserdataStorage.isFirstStartup());
			Assert.Equal(7, UserdataStorage.getHighScore("Game-Easy"));
			Assert.Equal(0.25f, UserdataStorage.getSoundVolume());
			Assert.Equal("Game-Zombie", UserdataStorage.getLastChosenLevel());
			// A Reset with no file gives empty preferences, so the stored score of 7 is gone.
			Host.Reset();
			Assert.Equal(0, UserdataStorage.getHighScore("Game-Easy"));
		}
		finally { File.Delete(file); }
	}
}
