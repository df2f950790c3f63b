// The example host: does the engine's part for the game's scripts. It builds the scenes (Scenes.cs),
// loads Splash and runs commands from standard input, one a line (see README).
using System;
using System.Globalization;
using System.Reflection;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.GameCenter;
using UnityEngine;

/// <summary>
/// Reads options from the command line, sets up the host, then passes each standard-input line to
/// Run until it stops.
/// </summary>
public static class Program
{
	/// <summary>
	/// Set only by the quit command; it ends the read loop and tells Main that OnApplicationQuit
	/// has already gone out, so the message is sent once.
	/// </summary>
	static bool quit;

	public static void Main(string[] args)
	{
		string prefs = null, device = null;
		int width = 1080, height = 1920;
		// Options come in pairs, so the loop stops one word short of the end and a last flag with
		// no value is ignored; --screen is skipped unless two values follow. The values are also
		// examined as flags on the next pass.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--seed") UnityEngine.Random.seed = int.Parse(args[i + 1]);
			else if (args[i] == "--device") device = args[i + 1];
			else if (args[i] == "--screen" && i + 2 < args.Length)
			{
				width = int.Parse(args[i + 1]);
				height = int.Parse(args[i + 2]);
			}
		}
		// Order matters: Scenes.Register needs Host.Reset to have run, and LoadScene needs
		// Register to have added the Splash builder.
		Host.Reset(prefs);
		Host.SetScreen(width, height);
		Host.SetDeviceModel(device);
		Scenes.Register();
		Host.LoadScene("Splash");

		string line;
		// Stops on the quit command, on Host.QuitRequested, or when ReadLine returns null at end
		// of input.
		while (!quit && !Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
		// When input ran out or the host asked to quit, the quit message is broadcast here; after
		// the quit command Run has already sent it.
		if (!quit)
		{
			Host.Broadcast("OnApplicationQuit");
		}
	}

	public static void Run(string line)
	{
		// Splitting drops empty entries, so runs of spaces count as one separator; a blank line or
		// a # comment is skipped without an echo.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		// Each accepted command is echoed with a "> " prefix before it runs, so its output follows
		// it.
		Console.WriteLine("> " + line.Trim());
		switch (words[0])
		{
			case "wait":
				// Number parses with the invariant culture, so "0.5" is read with a dot whatever
				// the system locale.
				Host.Run(Number(words[1]));
				break;
			case "send":
				// Argument types the optional fourth word: for "send music_slider value 0.4" it
				// yields the float 0.4, for "true" a bool, and anything else stays a string.
				Send(words[1], words[2], words.Length > 3 ? Argument(words[3]) : null);
				break;
			case "touch":
			case "release":
				// The touch point is set before OnPress goes to the fall-through object, so it is
				// in place when the press arrives; OnPress carries true for touch and false for
				// release, and release then clears the point.
				Host.SetTouch(new Vector2(Number(words[1]), Number(words[2])));
				if (UICamera.fallThrough != null) Host.Send(UICamera.fallThrough, "OnPress", words[0] == "touch");
				if (words[0] == "release") Host.SetTouch(null);
				break;
			case "key":
				// Whatever follows key, Escape is pressed, then Host.Frame advances one frame.
				Host.PressKey(KeyCode.Escape);
				Host.Frame();
				break;
			case "pause":
			case "resume":
				Host.Pause(words[0] == "pause");
				break;
			case "challenge":
				Challenge(words[1], words[2]);
				break;
			case "quit":
				Host.Broadcast("OnApplicationQuit");
				quit = true;
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// A score challenge on Game Center: ISSUER "them" (another player) or "me"; STATE a ChallengeState
	/// name such as "pending" or "completed".
	/// </summary>
	static void Challenge(string issuer, string state)
	{
		// The as cast gives null both when no service is registered and when the registered one is
		// not a GameCenterService; either way only a note is printed.
		GameCenterService gameCenter = ServiceRegistry.GetService<IGameCenterService>() as GameCenterService;
		if (gameCenter == null)
		{
			Console.WriteLine("no Game Center yet");
			return;
		}
		// Any issuer other than "me" becomes Them; the state is parsed ignoring case, so "pending"
		// and "Pending" both work, and an unknown name makes Enum.Parse throw.
		gameCenter.AddChallenge(new ScoreChallenge
		{
			Issuer = issuer == "me" ? ChallengeIssuer.Me : ChallengeIssuer.Them,
			State = (ChallengeState)Enum.Parse(typeof(ChallengeState), state, true),
		});
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static object Argument(string word)
	{
		bool flag;
		float number;
		// Bool is tried first, so "true" and "false" stay bools; float parsing uses the invariant
		// culture and NumberStyles.Float, so "-0.5" and "1e3" are numbers.
		if (bool.TryParse(word, out flag)) return flag;
		if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
		return word;
	}

	/// <summary>
	/// What a button does: the message to the named object. A slider is dragged by naming its value.
	/// </summary>
	static void Send(string name, string method, object arg)
	{
		// GameObject.Find only finds active objects, so an inactive menu panel cannot be reached
		// by name.
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			Console.WriteLine("no active object named " + name);
			return;
		}
		// The first component with a writable property named like the method gets the float set
		// directly and no message is sent; a non-float argument, or no such property, falls
		// through to Host.Send as a message.
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			PropertyInfo property = behaviour.GetType().GetProperty(method);
			if (property != null && property.CanWrite && arg is float)
			{
				property.SetValue(behaviour, arg);
				return;
			}
		}
		Host.Send(target, method, arg);
	}

	static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		// Labels with empty text are skipped.
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (label.text != "") Console.WriteLine("label " + label.name + ": " + label.text);
		}
		GameObject arrow = GameObject.Find("wind_arrow");
		if (arrow != null)
		{
			// The arrow's local x axis is rotated into world space; a positive world x prints
			// right, anything else left.
			Console.WriteLine("wind arrow: " + ((arrow.transform.rotation * Vector3.right).x > 0f ? "right" : "left"));
		}
		GameObject camera = GameObject.Find("Main Camera");
		foreach (BallBehavior ball in UnityEngine.Object.FindObjectsOfType<BallBehavior>())
		{
			// Only balls tagged ReadyBall are printed, in screen coordinates rounded to whole
			// pixels by the 0 format; without a Main Camera nothing is printed.
			if (camera != null && ball.tag == "ReadyBall")
			{
				Vector3 point = camera.GetComponent<Camera>().WorldToScreenPoint(ball.transform.position);
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "ready ball at {0:0} {1:0}", point.x, point.y));
			}
		}
	}
}
