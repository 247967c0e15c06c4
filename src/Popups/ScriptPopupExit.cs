using System;
using UnityEngine;

/// <summary>
/// Exit dialog (prefab PopupExit): the shape of ScriptPopupPause.init_yes_no without the app list.
/// OTHERS is the recommended-games form: one centred OK, and every way out calls back.
/// </summary>
public class ScriptPopupExit : MonoBehaviour
{
	public enum POPUP_TYPE
	{
		EXIT,
		OTHERS
	}

	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	public ScriptPopupExit.UI_STATE m_UI_SATATE = ScriptPopupExit.UI_STATE.CREATED;

	public GameObject m_titleLabel;

	public GameObject m_textLabel;

	public GameObject m_sprite_shadow;

	public GameObject m_BtnOk;

	public string m_Ok_return;

	public GameObject m_BtnCancel;

	public string m_Cancel_return;

	public GameObject m_BtnClose;

	private ScriptPopupExit.POPUP_TYPE m_popup_type;

	/// <summary>
	/// OK calls the sender's OK method with m_Ok_return; Cancel, Close and a tap on the shadow call
	/// the cancel method with m_Cancel_return. OTHERS hides Cancel and the text and centres OK.
	/// </summary>
	public void init_yes_no(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_method, string _Cancel_return, string _title, string _text, ScriptPopupExit.POPUP_TYPE _view_type)
	{
		this.m_popup_type = _view_type;
		if (this.m_popup_type == ScriptPopupExit.POPUP_TYPE.OTHERS)
		{
			this.m_BtnOk.transform.localPosition = new Vector3(0f, this.m_BtnOk.transform.localPosition.y);
			this.m_BtnCancel.SetActive(false);
			this.m_textLabel.SetActive(false);
		}
		if (_sender != null && _Ok_method != null)
		{
			this.m_Ok_return = _Ok_return;
			this.m_Cancel_return = _Cancel_return;
			EventDelegate eventDelegate = new EventDelegate(_sender, _Ok_method);
			eventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupExit>();
			eventDelegate.parameters[0].field = "m_Ok_return";
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, eventDelegate);
			if (_Cancel_method != null)
			{
				EventDelegate eventDelegate2 = new EventDelegate(_sender, _Cancel_method);
				eventDelegate2.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupExit>();
				eventDelegate2.parameters[0].field = "m_Cancel_return";
				EventDelegate.Add(this.m_BtnCancel.GetComponent<UIButton>().onClick, eventDelegate2);
				EventDelegate.Add(this.m_BtnClose.GetComponent<UIButton>().onClick, eventDelegate2);
				EventDelegate.Add(this.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, eventDelegate2);
			}
		}
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _text;
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupExit.UI_STATE.CREATED;
	}

	private void Update()
	{
		if (this.m_UI_SATATE == ScriptPopupExit.UI_STATE.CREATED && !this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
		{
			this.m_UI_SATATE = ScriptPopupExit.UI_STATE.READY_TOUCH;
		}
		// The back key acts as Cancel; the OTHERS form has no Cancel, so it acts as OK there.
		if (this.m_UI_SATATE == ScriptPopupExit.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			GameObject button = (this.m_popup_type == ScriptPopupExit.POPUP_TYPE.OTHERS) ? this.m_BtnOk : this.m_BtnCancel;
			button.GetComponent<UIButton>().SendMessage("OnClick");
		}
	}

	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupExit.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupExit.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("게임종료 닫기 요청");
	}

	public void Closed()
	{
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupExit.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
