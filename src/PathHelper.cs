using UnityEngine;

/// <summary>
/// The game's writable data folder.
/// </summary>
public static class PathHelper
{
	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}
}
