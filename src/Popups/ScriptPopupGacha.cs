using UnityEngine;

/// <summary>
/// Video-ad gacha popup of the main menu's reward box: shows its title and closes on Close, the
/// shadow or the back key.
/// </summary>
public class ScriptPopupGacha : ScriptPopupClosing
{
	public GameObject m_titleLabel;

	public string m_type;

	/// <summary>
	/// _type ("normal") is kept in m_type; nothing else reads it.
	/// </summary>
	public void Init(string _title, string _type)
	{
		this.m_type = _type;
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
	}
}
