/*
 * Drives a one- or two-button NGUI confirmation popup. An init method fills the title and body
 * labels and wires the caller's method, named or as a ready EventDelegate, to the OK button, the
 * Cancel button or the shadow backdrop. Update holds the popup in CREATED until the shadow's
 * fade-in TweenAlpha stops, then moves it to READY_TOUCH, where the back key clicks OK. Close is
 * accepted only in READY_TOUCH and plays the closing tween. Closed destroys the popup once the
 * shadow has faded below 0.1 alpha, so an init call is expected right after creation.
 */
using System;
using UnityEngine;

public class ScriptPopupOk : MonoBehaviour
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	/// <summary>
	/// Lifecycle state read by Update, Close and Closed; Start resets it to CREATED.
	/// </summary>
	public ScriptPopupOk.UI_STATE m_UI_SATATE = ScriptPopupOk.UI_STATE.CREATED;

	public GameObject m_titleLabel;

	public GameObject m_textLabel;

	public GameObject m_sprite_shadow;

	public GameObject m_BtnOk;

	/// <summary>
	/// Value handed to the OK callback. The delegate reads this field by its name as a string, so
	/// renaming it breaks the wiring.
	/// </summary>
	public string m_Ok_return;

	public GameObject m_BtnCancel;

	public string m_Cancel_return;

	/// <summary>
	/// Wires a caller method by name. When the sender or the method is null nothing is wired, but
	/// the labels and the button width are still set.
	/// </summary>
	public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text)
	{
		if (_sender != null && _Ok_method != null)
		{
			this.m_Ok_return = _Ok_return;
			EventDelegate eventDelegate = new EventDelegate(_sender, _Ok_method);
			// NGUI binds the callback's first parameter to the named field of this component, so
			// the handler receives m_Ok_return when it is clicked.
			eventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
			eventDelegate.parameters[0].field = "m_Ok_return";
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, eventDelegate);
			// Tapping the backdrop does the same as OK, so a single-button popup can be dismissed
			// either way.
			EventDelegate.Add(this.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, eventDelegate);
		}
		// Anchor offsets of -115 and +115 widen the OK button about its anchor points for the
		// single-button layout; init_yes_no leaves them as they are.
		this.m_BtnOk.GetComponent<UISprite>().leftAnchor.absolute = -115;
		this.m_BtnOk.GetComponent<UISprite>().rightAnchor.absolute = 115;
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _text;
	}

	/// <summary>
	/// Same wiring, layout and labels as the five-argument overload.
	/// </summary>
	public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text, bool _isSuccess)
	{
		if (_sender != null && _Ok_method != null)
		{
			this.m_Ok_return = _Ok_return;
			EventDelegate eventDelegate = new EventDelegate(_sender, _Ok_method);
			eventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
			eventDelegate.parameters[0].field = "m_Ok_return";
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, eventDelegate);
			EventDelegate.Add(this.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, eventDelegate);
		}
		this.m_BtnOk.GetComponent<UISprite>().leftAnchor.absolute = -115;
		this.m_BtnOk.GetComponent<UISprite>().rightAnchor.absolute = 115;
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _text;
	}

	/// <summary>
	/// Takes a prebuilt EventDelegate instead of a method name, so its parameters are the caller's
	/// to set.
	/// </summary>
	public void init_ok(MonoBehaviour _sender, EventDelegate _ok_ED, string _title, string _text)
	{
		if (_ok_ED != null)
		{
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, _ok_ED);
			EventDelegate.Add(this.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, _ok_ED);
		}
		this.m_BtnOk.GetComponent<UISprite>().leftAnchor.absolute = -115;
		this.m_BtnOk.GetComponent<UISprite>().rightAnchor.absolute = 115;
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _text;
	}

	/// <summary>
	/// The yes delegate goes on the OK button and the no delegate on the Cancel button, each
	/// passing its own return field.
	/// </summary>
	public void init_yes_no(MonoBehaviour _sender, string _Yes_method, string _Yes_return, string _No_method, string _No_return, string _title, string _text)
	{
		if (_sender != null && _Yes_method != null)
		{
			this.m_Ok_return = _Yes_return;
			this.m_Cancel_return = _No_return;
			EventDelegate eventDelegate = new EventDelegate(_sender, _Yes_method);
			eventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
			eventDelegate.parameters[0].field = "m_Ok_return";
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, eventDelegate);
			// Cancel gets a handler only when a no-method is given. The backdrop is not wired in
			// this method, and both return values are stored only when a sender and yes method
			// exist.
			if (_No_method != null)
			{
				EventDelegate eventDelegate2 = new EventDelegate(_sender, _No_method);
				eventDelegate2.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
				eventDelegate2.parameters[0].field = "m_Cancel_return";
				EventDelegate.Add(this.m_BtnCancel.GetComponent<UIButton>().onClick, eventDelegate2);
			}
		}
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _text;
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupOk.UI_STATE.CREATED;
	}

	private void Update()
	{
		// Stays in CREATED while the shadow's TweenAlpha is still running, so the back key is
		// ignored during the open animation.
		ScriptPopupOk.UI_STATE ui_SATATE = this.m_UI_SATATE;
		if (ui_SATATE != ScriptPopupOk.UI_STATE.CREATED)
		{
		}
		else if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
		{
			this.m_UI_SATATE = ScriptPopupOk.UI_STATE.READY_TOUCH;
		}
		// The back key simulates an OK click, so it fires whatever OK has wired, including the yes
		// handler of a yes/no popup.
		if (this.m_UI_SATATE == ScriptPopupOk.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.m_BtnOk.GetComponent<UIButton>().SendMessage("OnClick");
		}
	}

	public void Button_OK()
	{
	}

	public void Button_CANCEL()
	{
	}

	public void Close()
	{
		// Ignores early or repeated close requests. Only a READY_TOUCH popup starts the closing
		// tween, and leaving that state also stops back key handling.
		if (this.m_UI_SATATE != ScriptPopupOk.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupOk.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("확인팝업 닫기 요청");
	}

	public void Closed()
	{
		// Destroys the object only once the shadow alpha is below 0.1; for example, a call at
		// alpha 0.5 does nothing.
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupOk.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
