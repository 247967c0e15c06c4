using System;

/// <summary>
/// Message kinds of the game server: the requests (a reply carries its request's kind), the
/// server's push (SERVER_ALERT) and the error codes SERVER_MSG_* that STM.Default_Event shows.
/// </summary>
public enum MSG_TYPE
{
	NONE,
	// account
	GUEST_JOIN,
	GUEST_LOGIN,
	SOCIAL_LOGIN,
	SOCIAL_LINK,
	LOGOUT,
	// private values of the account
	VALUE_GET,
	VALUE_SET,
	VALUE_ADD,
	OFF_SAVE,
	OFF_LOAD,
	// mail and ranking
	MAIL_ADMIN,
	MAIL_LIST,
	MAIL_GET,
	MAIL_DEL,
	RANK_INFO,
	RANK_MY,
	// shop and inventory
	PAKAGE_DB,
	PAKAGE_BUY,
	INVEN_DB,
	INVEN_NOW,
	INVEN_BUY,
	INVEN_MONEY,
	OFFERWALL_VER,
	OFFERWALL_LIST,
	// push from the server
	SERVER_ALERT,
	// errors
	SERVER_MSG_BAD_CHUNK,
	SERVER_MSG_TYPE_NOT_FOUND,
	SERVER_MSG_EMPTY_PACKET,
	SERVER_MSG_SERVER_BUSY,
	SERVER_MSG_DUPLICATE_LOGIN,
	SERVER_MSG_BLOCK_USER,
	SERVER_MSG_FAIL,
	SERVER_MSG_LOGIN_FIRST,
	SERVER_MSG_REQ_INVALID_VAL,
	SERVER_MSG_NOT_FOUND_ID,
	SERVER_MSG_LOG_OUT_FIRST,
	SERVER_MSG_ALREADY_USE_VAL,
	SERVER_MSG_NO_PUSH_ID,
	SERVER_MSG_NO_OS_TYPE,
	SERVER_MSG_PASSWORD_WRONG,
	SERVER_MSG_NO_TASK_PERMISSION,
	SERVER_MSG_SOCIAL_TOKENS_EXPIRE,
	SERVER_MSG_DB_MAINTENANCE,
}

/// <summary>
/// Reads a message token by token. Tokens are separated by SEP (the ASCII unit separator, which
/// user text never holds). Past the last token NextToken gives an empty string.
/// </summary>
public class MSG_paser
{
	public const char SEP = '\u001F';

	string m_text;
	int m_pos;

	public MSG_paser(string _text) : this(_text, 0)
	{
	}

	/// <summary> _start is the index in _text of the first character to read. </summary>
	public MSG_paser(string _text, int _start)
	{
		m_text = _text ?? string.Empty;
		m_pos = Math.Min(Math.Max(_start, 0), m_text.Length);
	}

	public string NextToken()
	{
		if (m_pos >= m_text.Length) return string.Empty;
		int end = m_text.IndexOf(SEP, m_pos);
		if (end < 0) end = m_text.Length;
		string token = m_text.Substring(m_pos, end - m_pos);
		m_pos = end + 1;
		return token;
	}

	public void Skip(int _count)
	{
		for (int i = 0; i < _count; i++) NextToken();
	}

	/// <summary> The part not yet read, as text that a new MSG_paser reads the same way. </summary>
	public string GetText()
	{
		return m_pos >= m_text.Length ? string.Empty : m_text.Substring(m_pos);
	}
}
