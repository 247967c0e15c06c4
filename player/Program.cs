/*
 * Runs the game from a console. It reads command-line options into the build settings and engine
 * globals, loads "MainScene" and runs one frame. It then executes one command per input line
 * through Run until "quit", the end of input, or the game asking to quit. A command that throws
 * prints its error and the loop goes on.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The console host: does the Unity player's part. It loads "MainScene", runs frames and feeds the
/// game the commands read from standard input, printing the game's log as it runs.
/// </summary>
public static class Program
{
	const string Help = "commands: step N | press NAME[/CHILD...] | drag X1 Y1 X2 Y2 [HOLD] | back | background SECONDS | type NAME TEXT | screen | quit";

	public static int Main(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--server":
					// "localhost:9000" gives host "localhost" and port 9000; without a colon the
					// default port stays.
					string[] hostPort = value.Split(':');
					G.BuildSettings.ServerHost = hostPort[0];
					if (hostPort.Length > 1)
						G.BuildSettings.ServerPort = int.Parse(hostPort[1]);
					break;
				case "--data":
					Directory.CreateDirectory(value);
					Application.persistentDataPath = Path.GetFullPath(value);
					break;
				case "--lang":
					Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value, true);
					break;
				case "--platform":
					Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true);
					break;
				default:
					Console.Error.WriteLine("usage: Player [--server host:port] [--data DIR] [--lang Korean|English|...] [--platform Android|IPhonePlayer|...]");
					return 2;
			}
			// Each option takes the next argument as its value, so the index skips over it.
			i++;
		}

		EngineHost.OnLog = line => Console.WriteLine("  | " + line);
		GameStart.Register();
		SceneManager.LoadScene("MainScene");
		// The first frame runs the scene's start-up before any command is read.
		EngineHost.Step();
		Console.WriteLine(Help);

		string input;
		while (!EngineHost.QuitRequested && (input = Console.ReadLine()) != null)
		{
			// A null separator array splits on any whitespace.
			string[] words = input.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with "#" are skipped.
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			try
			{
				if (!Run(words, input.Trim()))
					break;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		if (EngineHost.QuitRequested)
			Console.WriteLine("the game quit");
		return 0;
	}

	static bool Run(string[] words, string line)
	{
		switch (words[0])
		{
			case "step":
				EngineHost.Step(words.Length > 1 ? int.Parse(words[1]) : 1);
				break;
			case "press":
				// The name is cut from the raw line, so "press Menu/Play" gives "Menu/Play".
				string name = line.Substring(words[0].Length).Trim();
				GameObject button = Find(name);
				if (button == null)
					Console.WriteLine("no active object " + name);
				else
				{
					button.SendMessage("OnClick");
					// One frame runs so the click's effects show before the next command.
					EngineHost.Step();
				}
				break;
			case "drag":
				EngineHost.Drag(new Vector2(float.Parse(words[1]), float.Parse(words[2])), new Vector2(float.Parse(words[3]), float.Parse(words[4])), words.Length > 5 ? int.Parse(words[5]) : 0);
				break;
			case "background":
				EngineHost.Background(float.Parse(words[1]));
				break;
			case "back":
				// The scripts see the back key one frame after it is released.
				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Step(2);
				break;
			case "type":
				GameObject field = Find(words[1]);
				UIInput input = field != null ? field.GetComponentInChildren<UIInput>() : null;
				if (input == null)
					Console.WriteLine("no input field " + words[1]);
				else
					input.value = line.Substring(line.IndexOf(words[1], line.IndexOf(' ')) + words[1].Length).Trim();
				break;
			case "screen":
				Console.Write(EngineHost.ScreenText());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine(Help);
				break;
		}
		return true;
	}

	/// <summary>An active object by name; "Parent/Child" picks the child under the first such parent.</summary>
	static GameObject Find(string path)
	{
		// The path splits at most once, so "A/B/C" looks up "A" and then the path "B/C" under it.
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject go = EngineHost.Find(parts[0]);
		if (go == null || parts.Length == 1)
			return go;
		Transform child = go.transform.Find(parts[1]);
		// A child that exists but is inactive counts as not found.
		return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
	}
}
