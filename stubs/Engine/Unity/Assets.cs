// Stand-in for the Unity runtime's asset and rendering types: textures, sprites, audio, text meshes, renderers and the camera.
// Nothing is drawn; these keep the values the scripts set and read.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	/// <summary>Keeps the image bytes it was given; EncodeToPNG hands them back.</summary>
	public class Texture2D : Texture
	{
		byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public bool LoadImage(byte[] bytes) { data = bytes; return true; }
		public byte[] EncodeToPNG() { return data ?? new byte[0]; }
	}

	public class Sprite : Object { }

	public class TextAsset : Object
	{
		public string text { get; set; } = "";
	}

	/// <summary>A clip with no samples; length is 0.5 s.</summary>
	public class AudioClip : Object
	{
		public float length { get; set; } = 0.5f;
	}

	/// <summary>Plays nothing; isPlaying tells whether it would be playing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing;

		// A disabled source is silent, and enabling one with a clip starts it (play on awake, as in Unity).
		public bool isPlaying { get { return playing && isActiveAndEnabled; } }
		public void Play() { if (!isActiveAndEnabled) return; playing = true; }
		internal override void OnEnabled() { if (clip != null) Play(); }
		public void Stop() { playing = false; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	/// <summary>3D text; EngineHost.ScreenText lists it.</summary>
	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
	}

	public class GUITexture : Behaviour { }

	/// <summary>
	/// Orthographic camera centred on its transform's position: orthographicSize is half the view height in world
	/// units, and screen (0,0) is the bottom-left of Screen.width x Screen.height.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;

		/// <summary>The active camera tagged "MainCamera", else the first active camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Component c in Runtime.SceneComponents(false))
				{
					Camera cam = c as Camera;
					if (cam == null || !cam.enabled) continue;
					if (cam.gameObject.tag == "MainCamera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3((position.x - c.x) / (2f * w) * Screen.width + Screen.width / 2f,
				(position.y - c.y) / (2f * h) * Screen.height + Screen.height / 2f, position.z - c.z);
		}
	}
}
