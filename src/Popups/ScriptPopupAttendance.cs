using System;
using UnityEngine;

/// <summary>
/// Attendance-reward popup of the start-up flow. Closing it (OK, Close, the shadow or the back
/// key) calls the sender's method with the return string, which lets the flow go on.
/// </summary>
public class ScriptPopupAttendance : MonoBehaviour
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	public ScriptPopupAttendance.UI_STATE m_UI_SATATE = ScriptPopupAttendance.UI_STATE.CREATED;

	public GameObject m_sprite_shadow;

	public string m_Callback_return = string.Empty;

	private EventDelegate m_Callback_Btn;

	public void Init_Callback(MonoBehaviour _sender, string _method, string _return)
	{
		if (_sender != null && _method != null)
		{
			this.m_Callback_return = _return;
			this.m_Callback_Btn = new EventDelegate(_sender, _method);
			this.m_Callback_Btn.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupAttendance>();
			this.m_Callback_Btn.parameters[0].field = "m_Callback_return";
		}
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupAttendance.UI_STATE.CREATED;
	}

	private void Update()
	{
		if (this.m_UI_SATATE == ScriptPopupAttendance.UI_STATE.CREATED && !this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
		{
			this.m_UI_SATATE = ScriptPopupAttendance.UI_STATE.READY_TOUCH;
		}
		if (this.m_UI_SATATE == ScriptPopupAttendance.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.Close();
		}
	}

	/// <summary>
	/// Calls back once, when the close starts.
	/// </summary>
	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupAttendance.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupAttendance.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		if (this.m_Callback_Btn != null)
		{
			this.m_Callback_Btn.Execute();
		}
		Debug.Log("출석보상팝업 닫기 요청");
	}

	public void Closed()
	{
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupAttendance.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
