using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-transition fade (prefab PopupEyeCatch). A fade-out darkens the cover, a fade-in clears it;
/// then the scene loads or the callback runs, and the popup destroys itself in the same frame
/// (SceneController.WaitEyeCatch waits for that). Unscaled time, since timeScale may be 0.
/// </summary>
public class ScriptPopupEyeCatch : MonoBehaviour
{
	public GameObject m_sprite_cover;

	public float m_duration = 0.4f;

	private bool m_IsFadeOut;

	private string m_moveScene;

	private Action m_completeCallback;

	private float m_time;

	public void Init(bool _IsFadeOut, string _moveScene)
	{
		this.m_IsFadeOut = _IsFadeOut;
		this.m_moveScene = _moveScene;
		this.SetAlpha(0f);
	}

	public void Init(bool _IsFadeOut, Action _completeCallback)
	{
		this.m_IsFadeOut = _IsFadeOut;
		this.m_completeCallback = _completeCallback;
		this.SetAlpha(0f);
	}

	private void Update()
	{
		this.m_time += Time.unscaledDeltaTime;
		float rate = (this.m_time >= this.m_duration) ? 1f : (this.m_time / this.m_duration);
		this.SetAlpha(rate);
		if (rate < 1f)
		{
			return;
		}
		// Destroyed first: the callback may deactivate this popup's parent (SceneController.SwitchScene).
		UnityEngine.Object.Destroy(base.gameObject);
		if (!string.IsNullOrEmpty(this.m_moveScene))
		{
			SceneManager.LoadScene(this.m_moveScene);
		}
		else if (this.m_completeCallback != null)
		{
			this.m_completeCallback();
		}
	}

	/// <summary>
	/// Rate 0 is the start of the fade and 1 its end: fade-out goes from clear to dark, fade-in back.
	/// </summary>
	private void SetAlpha(float _rate)
	{
		this.m_sprite_cover.GetComponent<UISprite>().alpha = this.m_IsFadeOut ? _rate : (1f - _rate);
	}
}
