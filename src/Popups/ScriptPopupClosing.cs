using System;
using UnityEngine;

/// <summary>
/// What the simple popups share: touchable once the shadow's fade-in ends, closed by Close (a
/// button, the shadow or the back key), destroyed once the close tween has faded the shadow out.
/// With Init_Callback, closing calls the sender's method with the return string once, when the
/// close starts, so a start-up step waiting on the popup goes on.
/// </summary>
public class ScriptPopupClosing : MonoBehaviour
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	public ScriptPopupClosing.UI_STATE m_UI_SATATE = ScriptPopupClosing.UI_STATE.CREATED;

	public GameObject m_sprite_shadow;

	public string m_Callback_return = string.Empty;

	private EventDelegate m_Callback_Btn;

	public void Init_Callback(MonoBehaviour _sender, string _method, string _return)
	{
		if (_sender != null && _method != null)
		{
			this.m_Callback_return = _return;
			this.m_Callback_Btn = new EventDelegate(_sender, _method);
			this.m_Callback_Btn.parameters[0].obj = this;
			this.m_Callback_Btn.parameters[0].field = "m_Callback_return";
		}
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupClosing.UI_STATE.CREATED;
	}

	private void Update()
	{
		if (this.m_UI_SATATE == ScriptPopupClosing.UI_STATE.CREATED && !this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
		{
			this.m_UI_SATATE = ScriptPopupClosing.UI_STATE.READY_TOUCH;
		}
		if (this.m_UI_SATATE == ScriptPopupClosing.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.Close();
		}
	}

	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupClosing.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupClosing.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		if (this.m_Callback_Btn != null)
		{
			this.m_Callback_Btn.Execute();
		}
		Debug.Log(base.name + " 닫기 요청");
	}

	public void Closed()
	{
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupClosing.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
