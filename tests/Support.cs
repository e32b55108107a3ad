using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the program does, in a fresh data folder, and drives it with the program's commands.
public static class Game
{
	private static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

	// A first launch (tutorial) unless tutorialDone; prefs are saved preferences to start with.
	public static string Start(bool tutorialDone = true, int seed = 1, string prefs = null, string dataPath = null)
	{
		ResetGameStatics();
		if (dataPath == null)
		{
			dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			string json = prefs ?? (tutorialDone ? "\"tutID\": 99" : null);
			if (json != null)
			{
				File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.json"), "{" + json + "}");
			}
		}
		// Downloads stay on this machine: unless a test runs the replacement server, they find a closed port.
		if (Environment.GetEnvironmentVariable("WWW_HOSTS") == null)
		{
			Environment.SetEnvironmentVariable("WWW_HOSTS", "api.xmltime.com=127.0.0.1:9,promo-server.example=127.0.0.1:9");
		}
		EngineHost.Output = TextWriter.Null;
		Scene.Start(dataPath, seed, 1080, 1920);
		return dataPath;
	}

	// Boots and waits until the start button answers (the logo tween is done), then starts a run.
	public static void StartRun()
	{
		Run("wait 3");
		Assert.True(Logo3D.tweenDone);
		Run("press MainMenu startGameButton");
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	// A message that the game sends itself, delivered inside a frame as the program delivers a click.
	public static void Send(string path, string method, object argument = null)
	{
		GameObject target = Scene.Find(path);
		EngineHost.Step(Program.FrameTime, () =>
		{
			if (argument == null)
			{
				target.SendMessage(method);
			}
			else
			{
				target.SendMessage(method, argument);
			}
		});
	}

	public static string Label(string path)
	{
		return Scene.Find(path).GetComponent<UILabel>().text;
	}

	public static bool Active(string path)
	{
		GameObject go = Scene.Find(path);
		return go != null && go.activeInHierarchy;
	}

	public static T Get<T>(string path) where T : Component
	{
		return Scene.Find(path).GetComponent<T>();
	}

	public static bool Logged(string text)
	{
		return EngineHost.Log.Any(line => line.Contains(text));
	}

	// Runs frames until the condition holds, failing after the given game seconds.
	public static void Until(Func<bool> condition, float seconds = 60f)
	{
		for (float t = 0; t < seconds; t += Program.FrameTime)
		{
			if (condition())
			{
				return;
			}
			EngineHost.Step(Program.FrameTime);
		}
		Assert.True(condition(), "condition not reached in " + seconds + " s");
	}

	// Frames until the condition holds, giving downloads real time to answer.
	public static void UntilAnswered(Func<bool> condition)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(10);
		while (!condition() && DateTime.UtcNow < end)
		{
			EngineHost.Step(Program.FrameTime);
			System.Threading.Thread.Sleep(2);
		}
		Assert.True(condition(), "no answer in 10 s");
	}

	// No script failed and no error was logged, apart from the lines given.
	public static void NoErrors(params string[] allowed)
	{
		string[] errors = EngineHost.Log.Where(l => (l.StartsWith("Error:") || l.StartsWith("Exception:")) && !allowed.Any(l.Contains)).ToArray();
		Assert.True(errors.Length == 0, string.Join("\n", errors));
	}

	// Replaces the world with the start segment of the current world, then one segment of each name (the last repeats).
	public static void OneSegmentWorld(params string[] segments)
	{
		WorldSpawner spawner = SingletonBehavior<WorldSpawner>.Instance;
		spawner.Template = Scene.World(Scene.Root, 900, spawner.Template.Lists[0].List, segments.Select(s => Scene.List(Scene.Segments[s])).ToArray());
		PlayerController.End();
		spawner.Clear(true);
		spawner.Reset();
	}

	// Sets the game's static fields back to their values at load, as a new process would have them.
	private static void ResetGameStatics()
	{
		Assembly game = typeof(GameFunctions).Assembly;
		foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsLiteral)
				{
					continue;
				}
				object value = f.GetValue(null);
				if (f.IsInitOnly)
				{
					(value as IList)?.Clear();
				}
				else if (!initialStatics.ContainsKey(f))
				{
					initialStatics[f] = value;
				}
				else
				{
					f.SetValue(null, initialStatics[f]);
				}
			}
		}
	}
}

// The replacement promo and time server on a free port of this machine, with WWW_HOSTS pointing the game at it.
public sealed class ReplacementServer : IDisposable
{
	private readonly PromoServer server;

	public ReplacementServer()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs", "WebServices", "sample")))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		}
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new PromoServer(port, Path.Combine(dir, "stubs", "WebServices", "sample"));
		server.Start();
		Environment.SetEnvironmentVariable("WWW_HOSTS", "promo-server.example=127.0.0.1:" + port + ",api.xmltime.com=127.0.0.1:" + port);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WWW_HOSTS", null);
		server.Dispose();
	}
}
