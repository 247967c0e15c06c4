using System;
using UnityEngine;

/// <summary>
/// Text-entry popup (prefab PopupText): a title, a hint line and an input prefilled with the given
/// text. OK calls the sender's method with the return string, '|' and the typed text; Cancel and
/// the back key close it without a call.
/// </summary>
public class ScriptPopupText : ScriptPopupClosing
{
	public GameObject m_titleLabel;

	public GameObject m_textLabel;

	public GameObject m_input;

	public GameObject m_BtnOk;

	public string m_Ok_return;

	private string m_Ok_prefix;

	private EventDelegate m_Ok_ED;

	/// <summary>
	/// _isMultiLine is not read: the input takes whatever is typed.
	/// </summary>
	public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text, string _order, bool _isMultiLine)
	{
		if (_sender != null && _Ok_method != null)
		{
			this.m_Ok_prefix = _Ok_return;
			this.m_Ok_ED = new EventDelegate(_sender, _Ok_method);
			this.m_Ok_ED.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupText>();
			this.m_Ok_ED.parameters[0].field = "m_Ok_return";
		}
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _order;
		this.m_input.GetComponent<UIInput>().value = _text;
	}

	/// <summary>
	/// The return value is built at the moment of the click, so the callback sees the typed text.
	/// </summary>
	public void Click_Ok()
	{
		if (this.m_UI_SATATE != ScriptPopupClosing.UI_STATE.READY_TOUCH)
		{
			return;
		}
		if (this.m_Ok_ED != null)
		{
			this.m_Ok_return = this.m_Ok_prefix + "|" + this.m_input.GetComponent<UIInput>().value;
			this.m_Ok_ED.Execute();
		}
		this.Close();
	}
}
