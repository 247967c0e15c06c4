using System.IO;
using UnityEngine;

/// <summary>
/// The game's entry to the outside services (ads, sign-in, store, offer wall, events) and to its
/// build settings. Every service exists from first use; Init makes any that are missing.
/// </summary>
public static class G
{
	static AdsManager m_ads;
	static PlatformManager m_platform;
	static StoreManager m_store;
	static EventSystemManager m_eventSystem;
	static TapjoyManager m_tapjoy;
	static ResourceManager m_resourceManager;
	static BuildSettings m_buildSettings;

	public static void Init()
	{
		if (m_ads == null) m_ads = new AdsManager();
		if (m_platform == null) m_platform = new PlatformManager();
		if (m_store == null) m_store = new StoreManager();
		if (m_eventSystem == null) m_eventSystem = new EventSystemManager();
		if (m_tapjoy == null) m_tapjoy = new TapjoyManager();
		if (m_resourceManager == null) m_resourceManager = new ResourceManager();
		if (m_buildSettings == null) m_buildSettings = new BuildSettings();
	}

	public static AdsManager Ads { get { Init(); return m_ads; } }
	public static PlatformManager Platform { get { Init(); return m_platform; } }
	public static StoreManager Store { get { Init(); return m_store; } }
	public static EventSystemManager EventSystem { get { Init(); return m_eventSystem; } }
	public static TapjoyManager TapjoyManager { get { Init(); return m_tapjoy; } }
	public static ResourceManager ResourceManager { get { Init(); return m_resourceManager; } }
	public static BuildSettings BuildSettings { get { Init(); return m_buildSettings; } }
}

public enum PublisherType
{
	Pelnono,
	Garrono,
	Lanlarel,
	Beltenex,
	Beltenexmolpay,
}

public class BuildSettings
{
	public PublisherType PublisherType = PublisherType.Pelnono;
	public string ShareLink = GlobalDefines.g_ShareLink;
	public string ProductName = "YOUR_PRODUCT_NAME";
	public int ApkVersion_GOOGLE = 1;
	public int ApkVersion_APPLE = 1;

	// The game server's address.
	public string ServerHost = "127.0.0.1";
	public int ServerPort = 7480;
}

public class ResourceManager
{
	/// <summary>
	/// Text of the file at _path (absolute, or under persistentDataPath); empty when there is none.
	/// </summary>
	public string LoadText(string _path, bool _absolute)
	{
		string path = _absolute ? _path : Path.Combine(Application.persistentDataPath, _path);
		if (File.Exists(path) == false)
			return string.Empty;
		return File.ReadAllText(path);
	}
}
