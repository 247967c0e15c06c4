// Stand-in for the Unity runtime's platform services: Application, Debug, Time, Input, Screen, SystemInfo, PlayerPrefs,
// Resources, scene loading, JsonUtility and WWW. Statics that Unity keeps read-only are settable here for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		static string mPersistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string persistentDataPath { get { return mPersistent; } set { mPersistent = value; } }
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>Recorded in EngineHost.OpenedUrls and logged.</summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("[Device] open: " + url); }
		/// <summary>Sets EngineHost.QuitRequested.</summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	/// <summary>Each line goes to EngineHost.OnLog; warnings and errors are prefixed.</summary>
	public static class Debug
	{
		public static bool isDebugBuild = false;
		public static void Log(object message) { EngineHost.Write(Convert.ToString(message)); }
		public static void LogWarning(object message) { EngineHost.Write("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Write("Error: " + message); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
		/// <summary>
		/// realtimeSinceStartup grows only by the stepped dt, not by wall-clock time as in Unity.
		/// deltaTime is not capped by a maximum delta time either, as Unity's is.
		/// </summary>
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode { Escape = 27 }

	/// <summary>Set by EngineHost.SetPointer/PressKey; edges last one frame.</summary>
	public static class Input
	{
		internal static Vector3 pointer;
		internal static bool held, pendingDown, pendingUp, down, up;
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return pointer; } }
		/// <summary>
		/// Only button 0 is tracked, so any other button always gives false. Unity also reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }

		internal static void BeginFrame()
		{
			down = pendingDown; up = pendingUp; pendingDown = pendingUp = false;
			keys.Clear(); keys.UnionWith(pendingKeys); pendingKeys.Clear();
		}
		internal static void EndFrame() { down = up = false; keys.Clear(); }
		internal static void Reset() { pointer = Vector3.zero; held = pendingDown = pendingUp = down = up = false; keys.Clear(); pendingKeys.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size that the host can set, where Unity reports the real display.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
		/// <summary>
		/// A plain field: setting it only stores the number. In Unity it controls when the screen
		/// dims.
		/// </summary>
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static string deviceModel = "Stand-in Device";
		public static string operatingSystem = "Android OS (stand-in)";
	}

	/// <summary>Kept in memory and written to persistentDataPath/PlayerPrefs.json on each change; reloaded when that path changes.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}
		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Store S
		{
			get
			{
				string p = FilePath;
				if (store == null || loadedFrom != p)
				{
					loadedFrom = p;
					store = File.Exists(p) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(p)) ?? new Store() : new Store();
				}
				return store;
			}
		}
		static void Drop(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(S));
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Drop(key); S.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Drop(key); S.strings[key] = value; Save(); }
	}

	/// <summary>
	/// What EngineHost.RegisterResource put under the path; else a blank placeholder for art types (cached per path),
	/// and null with an error for anything else.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (registered.TryGetValue(path, out o) && o != null)
			{
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				GameObject go = o as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) { Component c = go.GetComponent(systemTypeInstance); if (c != null) return c; }
			}
			string key = systemTypeInstance.FullName + ":" + path;
			if (placeholders.TryGetValue(key, out o)) return o;
			Type t = systemTypeInstance;
			if (t == typeof(Texture)) t = typeof(Texture2D);
			if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(AudioClip) || t == typeof(TextAsset))
			{
				o = t == typeof(Texture2D) ? new Texture2D(2, 2) : (Object)Activator.CreateInstance(t);
				o.name = Path.GetFileName(path);
			}
			else if (t == typeof(UIAtlas))
			{
				bool was = EngineHost.AssetMode;
				EngineHost.AssetMode = true;
				o = new GameObject(Path.GetFileName(path)).AddComponent(t);
				EngineHost.AssetMode = was;
			}
			else
			{
				// Unity's Resources.Load returns null without logging when nothing is found. This
				// stub logs an error here, and for the art types above it gives a blank object
				// instead of null.
				Debug.LogError("Resources.Load: nothing at '" + path + "' (" + systemTypeInstance.Name + ")");
				return null;
			}
			placeholders[key] = o;
			return o;
		}
	}

	/// <summary>Unity's serializer rules: public or [SerializeField] fields, no properties.</summary>
	public static class JsonUtility
	{
		class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> list = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (!Runtime.NotSerialized(f) && (f.IsPublic || f.GetCustomAttribute(typeof(SerializeField)) != null)) list.Add(f);
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		/// <summary>
		/// Beyond the field rules, Json.NET here also writes and reads dictionaries, which Unity's
		/// JsonUtility does not serialize.
		/// </summary>
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
	}

	/// <summary>
	/// file:// addresses and plain paths read the local file at once; every other address fails with "no network".
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		byte[] data;

		public WWW(string url)
		{
			this.url = url;
			string path = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(url.Substring(7));
			else if (url.Contains("://")) { error = "no network: " + url; return; }
			try { data = File.ReadAllBytes(path); }
			catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; }
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return false; } }
		public string text
		{
			get
			{
				if (data == null) return "";
				string s = System.Text.Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Texture2D texture
		{
			get { if (data == null) return null; Texture2D t = new Texture2D(2, 2); t.LoadImage(data); return t; }
		}
		/// <summary>
		/// Ignores the loaded bytes and any error, and always returns an empty clip named after the
		/// address. Unity decodes the downloaded audio instead.
		/// </summary>
		public AudioClip GetAudioClip() { return new AudioClip { name = Path.GetFileName(url) }; }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>Scenes are builders registered with EngineHost.RegisterScene.</summary>
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string active = "";

		public static Scene GetActiveScene() { return new Scene { name = active }; }

		/// <summary>At the end of the frame (at once outside a frame): destroy the scene's objects but those kept by DontDestroyOnLoad, then build the named one.</summary>
		public static void LoadScene(string sceneName)
		{
			if (sceneName == null || !scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			if (Runtime.inStep) Runtime.pendingScene = sceneName;
			else LoadNow(sceneName);
		}

		internal static void LoadNow(string sceneName)
		{
			Runtime.DestroyScene(false);
			active = sceneName;
			bool was = EngineHost.AssetMode;
			EngineHost.AssetMode = false;
			try { scenes[sceneName](); }
			finally { EngineHost.AssetMode = was; }
		}
	}
}
