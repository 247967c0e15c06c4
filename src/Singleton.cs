using UnityEngine;

/// <summary>
/// Base of the scene managers. Instance is the T in the loaded scene, or a new GameObject
/// carrying T, kept across scene loads, when there is none; it is looked up again once the
/// cached one was destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					DontDestroyOnLoad(go);
				}
			}
			return instance;
		}
	}
}
