// Stand-in for the Unity player itself: the host API through which the console player and the tests drive the engine.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>GameObjects created while true are assets (prefabs): outside the scene, never get messages, survive scene loads.</summary>
		public static bool AssetMode;
		public static Action<string> OnLog;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }
		public static void RegisterScene(string name, Action build) { SceneManager.scenes[name] = build; }

		internal static void Write(string line) { if (OnLog != null) OnLog(line); }

		/// <summary>Destroys every scene object at once; clears input, URLs, Quit, coroutines; Time back to 0. Keeps registrations.</summary>
		public static void Reset()
		{
			AssetMode = false;
			Runtime.Clear();
			Physics2D.Clear();
			SceneManager.active = "";
			Time.Reset();
			fixedTime = 0f;
			Input.Reset();
			Random.InitState(12345);
			OpenedUrls.Clear();
			QuitRequested = false;
		}

		/// <summary>
		/// Each frame: input edges; fixed physics steps (0.02 s of scaled time each); Start of new behaviours; Update;
		/// LateUpdate; coroutines; end of frame; pending destroys; pending scene load; input edges cleared.
		/// </summary>
		public static void Step(int frames = 1, float dt = 1f / 60f)
		{
			for (int i = 0; i < frames; i++)
			{
				Runtime.inStep = true;
				try
				{
					Time.Advance(dt);
					Input.BeginFrame();
					fixedTime += Time.deltaTime;
					for (int s = 0; s < 17 && fixedTime >= Time.fixedDeltaTime; s++)
					{
						fixedTime -= Time.fixedDeltaTime;
						Physics2D.Step(Time.fixedDeltaTime);
					}
					if (fixedTime >= Time.fixedDeltaTime) fixedTime = 0f;
					Runtime.RunStarts();
					Runtime.RunMessage("Update");
					Runtime.RunMessage("LateUpdate");
					Runtime.RunCoroutines();
					Runtime.RunEndOfFrame();
					Runtime.FlushDestroys();
					string scene = Runtime.pendingScene;
					Runtime.pendingScene = null;
					if (scene != null) SceneManager.LoadNow(scene);
					Input.EndFrame();
				}
				finally { Runtime.inStep = false; }
			}
		}
		static float fixedTime;

		/// <summary>Moves the pointer; a change of down makes a button-down or button-up edge in the next frame.</summary>
		public static void SetPointer(Vector2 screen, bool down)
		{
			Input.pointer = new Vector3(screen.x, screen.y, 0f);
			if (down && !Input.held) Input.pendingDown = true;
			if (!down && Input.held) Input.pendingUp = true;
			Input.held = down;
		}

		/// <summary>Input.GetKeyUp(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

		/// <summary>The first active scene object with that name (depth-first, roots in order).</summary>
		public static GameObject Find(string name) { return GameObject.Find(name); }

		/// <summary>Sends OnClick to the named object (its UIButton, UIEventTrigger, UIToggle...); false when none is active.</summary>
		public static bool Click(string name)
		{
			GameObject go = Find(name);
			if (go == null) return false;
			go.SendMessage("OnClick");
			return true;
		}

		/// <summary>Press at from for one frame, move to `to` over 10 frames, hold there holdFrames frames, release at to for one frame.</summary>
		public static void Drag(Vector2 from, Vector2 to, int holdFrames = 0)
		{
			SetPointer(from, true);
			Step();
			for (int i = 1; i <= 10 + holdFrames; i++)
			{
				SetPointer(Vector2.Lerp(from, to, i / 10f), true);
				Step();
			}
			SetPointer(to, false);
			Step();
		}

		/// <summary>Each active object with an enabled UILabel or a TextMesh with text, as "name: text", in hierarchy order.</summary>
		public static string ScreenText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in Runtime.SceneObjects(false))
				foreach (Component c in go.components)
				{
					string text = null;
					if (c is UILabel && ((UILabel)c).enabled) text = ((UILabel)c).text;
					else if (c is TextMesh) text = ((TextMesh)c).text;
					if (string.IsNullOrEmpty(text)) continue;
					sb.Append(go.name).Append(": ").Append(text.Replace("\r", "").Replace("\n", " / ")).Append('\n');
					break;
				}
			return sb.ToString();
		}

		/// <summary>The app goes to the background, where no frame runs while the real time passes, and comes back.</summary>
		public static void Background(float seconds)
		{
			ApplicationPause(true);
			Time.realtimeSinceStartup += seconds;
			ApplicationPause(false);
		}

		/// <summary>To every active object, OnApplicationFocus(false) then OnApplicationPause(true), or
		/// OnApplicationPause(false) then OnApplicationFocus(true).</summary>
		static void ApplicationPause(bool paused)
		{
			List<GameObject> all = Runtime.SceneObjects(false);
			foreach (string message in paused ? new[] { "OnApplicationFocus", "OnApplicationPause" } : new[] { "OnApplicationPause", "OnApplicationFocus" })
				foreach (GameObject go in all)
					Physics2D.Send(go, message, message == "OnApplicationPause" ? paused : !paused);
		}

		/// <summary>Delivers OnCollisionEnter2D to both, each with the other's collider.</summary>
		public static void Collide(GameObject a, GameObject b)
		{
			Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
			Physics2D.Send(a, "OnCollisionEnter2D", new Collision2D { collider = cb });
			Physics2D.Send(b, "OnCollisionEnter2D", new Collision2D { collider = ca });
		}

		/// <summary>Delivers OnTriggerEnter2D to both, each with the other's collider.</summary>
		public static void Trigger(GameObject trigger, GameObject other)
		{
			Collider2D ct = trigger.GetComponent<Collider2D>(), co = other.GetComponent<Collider2D>();
			Physics2D.Send(trigger, "OnTriggerEnter2D", co);
			Physics2D.Send(other, "OnTriggerEnter2D", ct);
		}
	}
}
