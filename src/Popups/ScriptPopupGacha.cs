using System;
using UnityEngine;

/// <summary>
/// Video-ad gacha popup of the main menu's reward box: shows its title and closes on Close, the
/// shadow or the back key.
/// </summary>
public class ScriptPopupGacha : MonoBehaviour
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	public ScriptPopupGacha.UI_STATE m_UI_SATATE = ScriptPopupGacha.UI_STATE.CREATED;

	public GameObject m_titleLabel;

	public GameObject m_sprite_shadow;

	public string m_type;

	/// <summary>
	/// _type ("normal") is kept in m_type; nothing else reads it.
	/// </summary>
	public void Init(string _title, string _type)
	{
		this.m_type = _type;
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupGacha.UI_STATE.CREATED;
	}

	private void Update()
	{
		if (this.m_UI_SATATE == ScriptPopupGacha.UI_STATE.CREATED && !this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
		{
			this.m_UI_SATATE = ScriptPopupGacha.UI_STATE.READY_TOUCH;
		}
		if (this.m_UI_SATATE == ScriptPopupGacha.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.Close();
		}
	}

	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupGacha.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupGacha.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("뽑기팝업 닫기 요청");
	}

	public void Closed()
	{
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupGacha.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
