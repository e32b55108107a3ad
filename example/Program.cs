// The start: stands in for the Unity player. Builds the stand-in scene, runs the player loop and reads
// one command a line from standard input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string data = "playerdata";
		int seed = Environment.TickCount;
		int width = 1080, height = 1920;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
				case "--screen":
					string[] size = args[i + 1].Split('x');
					width = int.Parse(size[0], CultureInfo.InvariantCulture);
					height = int.Parse(size[1], CultureInfo.InvariantCulture);
					break;
				default:
					Console.Error.WriteLine("usage: Example [--data DIR] [--seed N] [--screen WxH] < commands");
					return 2;
			}
		}
		Scene.Start(Path.GetFullPath(data), seed, width, height);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			try
			{
				if (!Run(line))
				{
					break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + line);
			}
		}
		PlayerPrefs.Save();
		return 0;
	}

	// Carries out one command; false ends the program.
	public static bool Run(string line)
	{
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		string path = rest.Trim('"');
		switch (words[0])
		{
			case "wait":
				EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture), FrameTime);
				break;
			case "tap":
				EngineHost.Step(FrameTime, EasyTouch.RaiseTap);
				break;
			case "swipe":
				Scene.Swipe(rest);
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, true, out key))
				{
					Console.WriteLine("unknown key: " + rest + " (the game reads " + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
					break;
				}
				Input.SetKey(key, true);
				EngineHost.Step(FrameTime);
				Input.SetKey(key, false);
				break;
			case "press":
				Press(rest);
				break;
			case "label":
				GameObject labelled = Scene.Find(path);
				UILabel label = labelled != null ? labelled.GetComponent<UILabel>() : null;
				Console.WriteLine(label == null ? "no label " + path : path + ": \"" + label.text.Replace("\n", "\\n") + "\"");
				break;
			case "active":
				GameObject go = Scene.Find(path);
				Console.WriteLine(go == null ? "no object " + path : path + ": " + (go.activeInHierarchy ? "active" : "inactive"));
				break;
			case "pause":
				EngineHost.ApplicationPause(true);
				EngineHost.ApplicationFocus(false);
				break;
			case "focus":
				EngineHost.ApplicationPause(false);
				EngineHost.ApplicationFocus(true);
				EngineHost.Step(FrameTime);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	// Clicks the NGUI button, active in the hierarchy, whose message is METHOD to the object at PATH.
	// A path with spaces is written in double quotes.
	private static void Press(string rest)
	{
		int split = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
		string path = split <= 0 ? rest : rest.Substring(0, split).Trim('"');
		string method = split <= 0 ? string.Empty : rest.Substring(split).Trim();
		if (method.Length == 0)
		{
			Console.WriteLine("usage: press PATH METHOD");
			return;
		}
		GameObject target = Scene.Find(path);
		UIButtonMessage button = target == null ? null : UnityEngine.Object.FindObjectsOfType<UIButtonMessage>().FirstOrDefault(b => b.target == target && b.functionName == method);
		if (button == null)
		{
			Console.WriteLine("no such button: " + method + " to " + path);
			return;
		}
		EngineHost.Step(FrameTime, button.OnClick);
	}
}
