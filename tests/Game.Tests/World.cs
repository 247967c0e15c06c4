using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the player runs it: the start's "MainScene" loaded into the engine
/// stand-in, with its own data folder and, when asked, the game-server stand-in on a free
/// loopback port. A new World on the same data folder is a restart of the app.
/// </summary>
public sealed class World : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "brick-tests", Guid.NewGuid().ToString("N"));
	public GameServer.Server Server;
	int m_port;
	bool m_shared;
	SystemLanguage m_lang;

	/// <summary>A new install; serverOf: a second device on that world's server.</summary>
	public World(bool online = false, SystemLanguage lang = SystemLanguage.English, World serverOf = null)
	{
		Directory.CreateDirectory(Data);
		m_lang = lang;
		PlatformManager.LocalPlayerId = "local_player";
		if (serverOf != null)
		{
			m_port = serverOf.m_port;
			m_shared = true;
		}
		else if (online)
		{
			Server = new GameServer.Server();
			m_port = Server.Start(0);
		}
		else
			m_port = FreePort();
		Restart();
	}

	/// <summary>Quits and starts the app again on the same data folder and server.</summary>
	public void Restart()
	{
		Net_ST.I.Exit();
		// A restart: the process' statics go back to what a fresh app has.
		foreach (Type t in new[] { typeof(STD), typeof(Net_ST), typeof(G), typeof(SceneController) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		typeof(STM).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(typeof(STM), true));
		EngineHost.Reset();
		Time.timeScale = 1f;
		Application.persistentDataPath = Data;
		Application.systemLanguage = m_lang;
		G.BuildSettings.ServerPort = m_port;
		GameStart.Register();
		SceneManager.LoadScene("MainScene");
		Step(2);
	}

	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Step(int frames = 1) { EngineHost.Step(frames); }

	/// <summary>Steps until the condition holds; fails the test after maxFrames.</summary>
	public void Until(Func<bool> done, int maxFrames = 1200, string what = "condition")
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done()) return;
			Step();
		}
		Assert.True(done(), what + " not reached; screen:\n" + EngineHost.ScreenText());
	}

	public GameObject Find(string name) { return EngineHost.Find(name); }

	public T Get<T>(string name) where T : Component
	{
		GameObject go = Find(name);
		Assert.True(go != null, name + " not on screen:\n" + EngineHost.ScreenText());
		return go.GetComponent<T>();
	}

	public void Press(string name)
	{
		Assert.True(EngineHost.Click(name), name + " not on screen:\n" + EngineHost.ScreenText());
		Step(2);
	}

	/// <summary>Types into the text popup once it is ready, and presses its OK.</summary>
	public void Enter(string text)
	{
		Until(() => Find("Input") != null, 900, "text popup");
		Step(30);
		Find("Input").GetComponent<UIInput>().value = text;
		Press("BtnOk");
	}

	/// <summary>Presses the first of the buttons that the popup shows.</summary>
	public bool PressIn(GameObject popup, params string[] buttons)
	{
		foreach (string b in buttons)
		{
			Transform t = popup.transform.Find(b);
			if (t != null && t.gameObject.activeInHierarchy)
			{
				t.gameObject.SendMessage("OnClick");
				Step(2);
				return true;
			}
		}
		return false;
	}

	public GameObject TopPopup { get { Transform p = Menu.m_PopupParent.transform; return p.childCount == 0 ? null : p.GetChild(p.childCount - 1).gameObject; } }

	/// <summary>The newest popup over the game (last child of the in-game PopupParent).</summary>
	public GameObject GamePopup { get { Transform p = UnityEngine.Object.FindObjectOfType<PopupParent>().transform; return p.childCount == 0 ? null : p.GetChild(p.childCount - 1).gameObject; } }

	/// <summary>Runs the start-up flow to READY_TOUCH, accepting each popup it opens.</summary>
	public void ToReady()
	{
		for (int i = 0; i < 200; i++)
		{
			if (Menu.m_UI_SATATE == SceneMain.UI_STATE.READY_TOUCH && MenuPopups == 0) return;
			if (TopPopup != null) PressIn(TopPopup, "Click_Apply", "BtnOk", "BtnClose");
			Step(20);
		}
		Assert.Fail("READY_TOUCH not reached:\n" + Screen);
	}

	/// <summary>From the menu, START, then waits for the round to be ready to aim.</summary>
	public void InGame()
	{
		ToReady();
		Press("Show_Tutorial");
		Until(() => !SceneController.IsLoading && SceneController.GetInstance().CurrentScene == SceneController.SceneList.InGame
			&& BallManager.Instance.gameState == (int)DataManager.GameState.BeforeShoot && BlockManager.Instance.stage > 0, 1200, "round ready");
	}

	/// <summary>Drags from inside the aim band toward (x, y) and lets go.</summary>
	public void Shoot(float x = 100, float y = 900)
	{
		EngineHost.Drag(new Vector2(360, 400), new Vector2(x, y));
		Step();
	}

	/// <summary>Shoots and waits for the next turn's wave.</summary>
	public void PlayTurn()
	{
		int stage = BlockManager.Instance.stage;
		Shoot();
		Until(() => BlockManager.Instance.stage > stage && BallManager.Instance.gameState == (int)DataManager.GameState.BeforeShoot, 6000, "next turn");
	}

	/// <summary>In a round: Pause, then the pause popup's HOME.</summary>
	public void Home()
	{
		Press("Button_Pause");
		Step(20);
		PressIn(GamePopup, "BtnOk");
	}

	public void Back() { EngineHost.PressKey(KeyCode.Escape); Step(3); }

	public string Screen { get { return EngineHost.ScreenText(); } }

	public SceneMain Menu { get { return UnityEngine.Object.FindObjectOfType<SceneMain>(); } }

	/// <summary>Number of popups open over the main menu.</summary>
	public int MenuPopups { get { return Menu.m_PopupParent.transform.childCount; } }

	public void Dispose()
	{
		EngineHost.Reset();
		Net_ST.I.Exit();
		if (Server != null && !m_shared) Server.Stop();
	}
}
