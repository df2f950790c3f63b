using System;
using System.IO;
using System.Runtime.InteropServices;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.GameCenter;
using UnityEngine;

/// <summary>
/// The game run by the example host from Splash, on typed commands, keeping what it printed.
/// </summary>
public class Session
{
	[DllImport("game")]
	static extern void BFTestReset();

	public string Output = "";

	/// <summary>
	/// A new start: empty native state, no Game Center, the scenes registered, Splash loaded. A prefs file keeps the
	/// saved data of an earlier start; answers are the dialogs' input lines.
	/// </summary>
	public Session(string prefs = null, string answers = "")
	{
		BFTestReset();
		ServiceRegistry.RegisterService<IGameCenterService>(null);
		Host.Reset(prefs);
		UnityEngine.Random.seed = 1;
		Console.SetIn(new StringReader(answers));
		Run(() =>
		{
			Scenes.Register();
			Host.LoadScene("Splash");
		});
	}

	/// <summary>
	/// Runs the commands and returns what they printed.
	/// </summary>
	public string Run(params string[] lines)
	{
		return Run(() => Array.ForEach(lines, Program.Run));
	}

	string Run(Action action)
	{
		TextWriter saved = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(saved);
		}
		Output += output.ToString();
		return output.ToString();
	}

	/// <summary>
	/// Swipes from the ready ball as a player reads the wind (label and arrow): against it, or far
	/// off it, leaning further by the given radians, then waits for the ball to land.
	/// </summary>
	public string Shoot(bool aimed, float further = 0f)
	{
		string[] shown = Run("show").Split('\n');
		string[] ball = Array.Find(shown, l => l.StartsWith("ready ball at ")).Substring(14).Split(' ');
		float wind = float.Parse(Array.Find(shown, l => l.StartsWith("label wind_label: ")).Substring(18), System.Globalization.CultureInfo.InvariantCulture);
		float angle = (Array.Exists(shown, l => l == "wind arrow: left") ? -wind : wind) * Mathf.PI / 18f;
		angle += (angle < 0f ? -further : further) + (aimed ? 0f : 0.6f);
		float x = float.Parse(ball[0]), y = float.Parse(ball[1]);
		return Run("touch " + x + " " + y, "release " + Mathf.RoundToInt(x - 600f * Mathf.Sin(angle)) + " " + Mathf.RoundToInt(y + 600f * Mathf.Cos(angle)), "wait 5");
	}

	/// <summary>
	/// Runs frames until LifeCycleManager has made its services, then gives Game Center, by the
	/// host's command, two pending score challenges from other players, one of the player's own and
	/// one completed.
	/// </summary>
	public void Challenged()
	{
		for (int i = 0; i < 300 && ServiceRegistry.GetService<IGameCenterService>() == null; i++) Run("wait 0.01");
		Run("challenge them pending", "challenge them pending", "challenge me pending", "challenge them completed");
	}

	/// <summary>
	/// From Splash into the menu, then into a level with a double tap on its button.
	/// </summary>
	public string Play(string level)
	{
		return Run("wait 3", "send level_" + level.Substring(5).ToLower() + " OnClick", "send level_" + level.Substring(5).ToLower() + " OnClick", "wait 2");
	}
}
