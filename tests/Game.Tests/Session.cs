using System;
using System.IO;
using System.Runtime.InteropServices;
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
	/// A new start: empty native state, the scenes registered, Splash loaded. A prefs file keeps the
	/// saved data of an earlier start; answers are the dialogs' input lines.
	/// </summary>
	public Session(string prefs = null, string answers = "")
	{
		BFTestReset();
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
	/// off it, then waits for the ball to land.
	/// </summary>
	public string Shoot(bool aimed)
	{
		string[] shown = Run("show").Split('\n');
		string[] ball = Array.Find(shown, l => l.StartsWith("ready ball at ")).Substring(14).Split(' ');
		float wind = float.Parse(Array.Find(shown, l => l.StartsWith("label wind_label: ")).Substring(18), System.Globalization.CultureInfo.InvariantCulture);
		float angle = (Array.Exists(shown, l => l == "wind arrow: left") ? -wind : wind) * Mathf.PI / 18f + (aimed ? 0f : 0.6f);
		float x = float.Parse(ball[0]), y = float.Parse(ball[1]);
		return Run("touch " + x + " " + y, "release " + Mathf.RoundToInt(x - 600f * Mathf.Sin(angle)) + " " + Mathf.RoundToInt(y + 600f * Mathf.Cos(angle)), "wait 5");
	}

	/// <summary>
	/// From Splash into the menu, then into a level with a double tap on its button.
	/// </summary>
	public string Play(string level)
	{
		return Run("wait 3", "send level_" + level.Substring(5).ToLower() + " OnClick", "send level_" + level.Substring(5).ToLower() + " OnClick", "wait 2");
	}
}
