using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;

/// <summary>
/// Result of QUICK_JOIN and QUICK_LOGIN.
/// </summary>
public class NetResult
{
	public bool IsSuccess;
}

/// <summary>
/// The game's network and save layer.
/// Local store: SAVETEXT/LOADTEXT on PlayerPrefs strings (an empty value reads as the default).
/// Connection: one TCP connection to G.BuildSettings.ServerHost:ServerPort. One message is one line
/// of tokens separated by MSG_paser.SEP; a backslash, newline or CR in it is sent as \\, \n or \r. A request is
/// KIND SEP args...; the server answers each request in order with KIND SEP payload... or
/// SERVER_MSG_xxx SEP payload..., and may push SERVER_ALERT SEP text at any time.
/// A reader thread queues the lines; Pump (NetSocket.Update, or a waiting coroutine) hands them
/// out on the main thread.
/// </summary>
public class Net_ST
{
	private static Net_ST instance;

	public static Net_ST I
	{
		get
		{
			if (instance == null) instance = new Net_ST();
			return instance;
		}
	}

	public enum STATE
	{
		OFFLINE,
		ONLINE,
	}

	/// <summary>
	/// One reply, filled by Receive_Coroutine.
	/// </summary>
	public class QueueObj
	{
		public enum TYPE
		{
			NONE,           // the server answered the request
			SERVER_ERROR,   // the server answered with an error code (m_netType)
			DISCONNECTED,   // no connection: the request was not answered
			CLEARED,        // Clear_Coroutine dropped the wait
		}

		public TYPE IsError = TYPE.NONE;
		public MSG_TYPE m_netType = MSG_TYPE.NONE;
		public string m_msg_sand = string.Empty;
		public MSG_paser m_msg_receive = new MSG_paser(string.Empty);
	}

	class Request
	{
		public MonoBehaviour_Event sender;
		public MSG_TYPE type;
		public string text;
		public QueueObj waiter;
		public bool done;
	}

	// Local keys of the account's private values (OFF_Save / OFF_Load) get this prefix.
	const string OFF = "OFF_";
	const int CONNECT_TIMEOUT_MS = 1000;
	const int REPLY_TIMEOUT_MS = 3000;

	public int INVEN_GEM;
	public int death_stage;
	public string m_LANG;
	public string m_FLAG;
	public Dictionary<int, JsonData> DIC_JSON_PRICE_DB;
	public JsonData JSON_INVEN_NOW;
	public Dictionary<string, Texture2D> eventImage = new Dictionary<string, Texture2D>();

	TcpClient m_client;
	StreamWriter m_writer;
	// Lines from the reader thread with the connection they came from; a null line: it closed.
	readonly Queue<KeyValuePair<TcpClient, string>> m_received = new Queue<KeyValuePair<TcpClient, string>>();
	readonly List<Request> m_pending = new List<Request>();
	Request m_lastFailed;
	MonoBehaviour_Event m_alertForm;
	bool m_pumping;

	private Net_ST()
	{
		m_LANG = LangCode(Application.systemLanguage);
		m_FLAG = "flag_" + m_LANG;
		int.TryParse(LOADTEXT(OFF + "gem", "0"), out INVEN_GEM);
		int.TryParse(LOADTEXT(OFF + "death_stage", "0"), out death_stage);
	}

	static string LangCode(SystemLanguage _language)
	{
		switch (_language)
		{
			case SystemLanguage.Korean: return "ko";
			case SystemLanguage.Japanese: return "ja";
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional: return "zh";
			case SystemLanguage.German: return "de";
			case SystemLanguage.French: return "fr";
			case SystemLanguage.Spanish: return "es";
			case SystemLanguage.Portuguese: return "pt";
			case SystemLanguage.Russian: return "ru";
			case SystemLanguage.Italian: return "it";
			case SystemLanguage.Thai: return "th";
			case SystemLanguage.Vietnamese: return "vi";
			case SystemLanguage.Indonesian: return "id";
			default: return "en";
		}
	}

	#region local store
	public void SAVETEXT(string _key, string _value)
	{
		PlayerPrefs.SetString(_key, _value ?? string.Empty);
	}

	public string LOADTEXT(string _key, string _default)
	{
		string value = PlayerPrefs.GetString(_key);
		return string.IsNullOrEmpty(value) ? _default : value;
	}

	// Keeps one private value locally; gem and death_stage also set their fields.
	void SaveOff(string _key, string _value)
	{
		SAVETEXT(OFF + _key, _value);
		string keys = LOADTEXT("OFF_KEYS", string.Empty);
		if (Array.IndexOf(keys.Split(','), _key) < 0) SAVETEXT("OFF_KEYS", keys == string.Empty ? _key : keys + "," + _key);
		int number;
		if (_key == "gem" && int.TryParse(_value, out number)) INVEN_GEM = number;
		if (_key == "death_stage" && int.TryParse(_value, out number)) death_stage = number;
	}

	/// <summary> Forgets the local account: its ids and its private values. </summary>
	public void ACCOUNT_Init()
	{
		SAVETEXT("LOGIN_UID", string.Empty);
		SAVETEXT("SOCIAL_TYPE", string.Empty);
		SAVETEXT("SOCIAL_ID", string.Empty);
		foreach (string key in LOADTEXT("OFF_KEYS", string.Empty).Split(','))
		{
			if (key != string.Empty) SAVETEXT(OFF + key, string.Empty);
		}
		SAVETEXT("OFF_KEYS", string.Empty);
		INVEN_GEM = 0;
		death_stage = 0;
	}
	#endregion

	#region connection
	/// <summary> Opens (_connect true) or closes the connection; one try, no retry. </summary>
	public void Connect(bool _connect, MonoBehaviour_Event _sender)
	{
		if (!_connect)
		{
			Exit();
			return;
		}
		if (IsConnect()) return;
		TcpClient client = new TcpClient();
		try
		{
			if (!client.ConnectAsync(G.BuildSettings.ServerHost, G.BuildSettings.ServerPort).Wait(CONNECT_TIMEOUT_MS))
				throw new TimeoutException();
		}
		catch (Exception)
		{
			client.Close();
			Debug.LogWarning("[Net_ST] no game server at " + G.BuildSettings.ServerHost + ":" + G.BuildSettings.ServerPort + ", offline");
			return;
		}
		NetworkStream stream = client.GetStream();
		m_client = client;
		m_writer = new StreamWriter(stream, new UTF8Encoding(false));
		StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
		Thread thread = new Thread(() => ReadLoop(client, reader));
		thread.IsBackground = true;
		thread.Start();
		Debug.Log("[Net_ST] connected to " + G.BuildSettings.ServerHost + ":" + G.BuildSettings.ServerPort);
	}

	void ReadLoop(TcpClient _client, StreamReader _reader)
	{
		try
		{
			string line;
			while ((line = _reader.ReadLine()) != null)
			{
				Enqueue(_client, line);
			}
		}
		catch (Exception)
		{
		}
		Enqueue(_client, null);
	}

	void Enqueue(TcpClient _client, string _line)
	{
		lock (m_received)
		{
			m_received.Enqueue(new KeyValuePair<TcpClient, string>(_client, _line));
			Monitor.Pulse(m_received);
		}
	}

	public bool IsConnect()
	{
		return m_client != null;
	}

	public STATE Get_State()
	{
		return IsConnect() ? STATE.ONLINE : STATE.OFFLINE;
	}

	/// <summary> Closes the connection; requests still unanswered end with DISCONNECTED. </summary>
	public void Exit()
	{
		if (m_client == null) return;
		m_client.Close();
		m_client = null;
		m_writer = null;
		List<Request> pending = new List<Request>(m_pending);
		m_pending.Clear();
		foreach (Request q in pending) Finish(q, QueueObj.TYPE.DISCONNECTED, q.type, string.Empty, 0);
	}

	/// <summary> _sender receives the server's pushes (SERVER_ALERT). </summary>
	public void Regist_AlertForm(MonoBehaviour_Event _sender)
	{
		m_alertForm = _sender;
	}
	#endregion

	#region sending and receiving
	Request Send(MonoBehaviour_Event _sender, QueueObj _waiter, MSG_TYPE _type, params string[] _args)
	{
		StringBuilder line = new StringBuilder(_type.ToString());
		foreach (string arg in _args) line.Append(MSG_paser.SEP).Append((arg ?? string.Empty).Replace(MSG_paser.SEP.ToString(), string.Empty));
		Request q = new Request();
		q.sender = _sender;
		q.type = _type;
		q.text = line.ToString().Replace(MSG_paser.SEP, '|');
		q.waiter = _waiter;
		if (m_client != null)
		{
			try
			{
				m_writer.Write(line.ToString().Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r") + "\n");
				m_writer.Flush();
				m_pending.Add(q);
				return q;
			}
			catch (Exception)
			{
				Debug.LogWarning("[Net_ST] connection lost");
				Exit();
			}
		}
		Finish(q, QueueObj.TYPE.DISCONNECTED, _type, string.Empty, 0);
		return q;
	}

	/// <summary>
	/// Hands the received lines out, in order, on the main thread. While requests are unanswered it
	/// waits for their replies (the server is on this machine and answers at once), so a reply arrives
	/// in the frame after its request; a server silent for REPLY_TIMEOUT_MS counts as lost.
	/// </summary>
	internal void Pump()
	{
		if (m_pumping) return;
		m_pumping = true;
		bool silent = false;
		try
		{
			while (true)
			{
				KeyValuePair<TcpClient, string> item;
				DateTime deadline = DateTime.UtcNow.AddMilliseconds(REPLY_TIMEOUT_MS);
				lock (m_received)
				{
					while (m_received.Count == 0 && m_pending.Count > 0 && DateTime.UtcNow < deadline)
						Monitor.Wait(m_received, TimeSpan.FromMilliseconds(Math.Max(1.0, (deadline - DateTime.UtcNow).TotalMilliseconds)));
					if (m_received.Count == 0)
					{
						silent = m_pending.Count > 0;
						break;
					}
					item = m_received.Dequeue();
				}
				if (item.Key != m_client) continue;
				if (item.Value == null)
				{
					Debug.LogWarning("[Net_ST] the server closed the connection");
					Exit();
					continue;
				}
				Receive(Unescape(item.Value));
			}
		}
		finally
		{
			m_pumping = false;
		}
		if (silent)
		{
			Debug.LogWarning("[Net_ST] the server does not answer, offline");
			Exit();
		}
	}

	static string Unescape(string _line)
	{
		StringBuilder text = new StringBuilder(_line.Length);
		for (int i = 0; i < _line.Length; i++)
		{
			char c = _line[i];
			if (c == '\\' && i + 1 < _line.Length)
			{
				c = _line[++i];
				if (c == 'n') c = '\n';
				else if (c == 'r') c = '\r';
			}
			text.Append(c);
		}
		return text.ToString();
	}

	void Receive(string _text)
	{
		int cut = _text.IndexOf(MSG_paser.SEP);
		string name = cut < 0 ? _text : _text.Substring(0, cut);
		int start = cut < 0 ? _text.Length : cut + 1;
		MSG_TYPE type;
		if (!Enum.TryParse(name, out type)) type = MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND;
		if (type == MSG_TYPE.SERVER_ALERT)
		{
			Deliver(m_alertForm, type, new MSG_paser(_text, start));
			return;
		}
		if (m_pending.Count == 0) return;
		Request q = m_pending[0];
		m_pending.RemoveAt(0);
		bool error = name.StartsWith("SERVER_MSG_");
		if (!error) Absorb(q.type, new MSG_paser(_text, start));
		Finish(q, error ? QueueObj.TYPE.SERVER_ERROR : QueueObj.TYPE.NONE, type, _text, start);
	}

	// Gives the reply to the waiting coroutine; an error, or a reply nobody waits for, also to Event.
	void Finish(Request _q, QueueObj.TYPE _error, MSG_TYPE _type, string _text, int _start)
	{
		_q.done = true;
		if (_error == QueueObj.TYPE.DISCONNECTED && _q.waiter == null) m_lastFailed = _q;
		if (_q.waiter != null)
		{
			_q.waiter.IsError = _error;
			_q.waiter.m_netType = _type;
			_q.waiter.m_msg_sand = _q.text;
			_q.waiter.m_msg_receive = new MSG_paser(_text, _start);
		}
		if (_error == QueueObj.TYPE.SERVER_ERROR || (_error == QueueObj.TYPE.NONE && _q.waiter == null))
			Deliver(_q.sender, _type, new MSG_paser(_text, _start));
	}

	void Deliver(MonoBehaviour_Event _sender, MSG_TYPE _type, MSG_paser _msg)
	{
		if (_sender == null) return;
		UnityEngine.Object obj = _sender as UnityEngine.Object;
		if (!ReferenceEquals(obj, null) && obj == null) return;  // destroyed
		try
		{
			_sender.Event(_type, _msg);
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	// The layer's own state that follows a reply.
	void Absorb(MSG_TYPE _type, MSG_paser _msg)
	{
		switch (_type)
		{
			case MSG_TYPE.SOCIAL_LOGIN:
				SAVETEXT("LOGIN_UID", _msg.NextToken());
				break;
			case MSG_TYPE.INVEN_MONEY:
				SetGem(_msg.NextToken());
				break;
			case MSG_TYPE.VALUE_SET:
			case MSG_TYPE.VALUE_ADD:
				if (_msg.NextToken() == "gem") SetGem(_msg.NextToken());
				break;
			case MSG_TYPE.MAIL_GET:
				_msg.NextToken();
				SetGem(_msg.NextToken());
				break;
			case MSG_TYPE.INVEN_DB:
				if (_msg.NextToken() != "ok") break;
				JsonData db = JsonMapper.ToObject(_msg.NextToken());
				DIC_JSON_PRICE_DB = new Dictionary<int, JsonData>();
				foreach (string id in db.Keys) DIC_JSON_PRICE_DB[int.Parse(id)] = db[id];
				break;
			case MSG_TYPE.INVEN_NOW:
				if (_msg.NextToken() == "ok") JSON_INVEN_NOW = JsonMapper.ToObject(_msg.NextToken());
				break;
			case MSG_TYPE.INVEN_BUY:
				if (_msg.NextToken() != "ok") break;
				SetGem(_msg.NextToken());
				JSON_INVEN_NOW = JsonMapper.ToObject(_msg.NextToken());
				break;
		}
	}

	void SetGem(string _gem)
	{
		if (_gem != string.Empty) SaveOff("gem", _gem);
	}

	/// <summary>
	/// Waits for the reply to _sender's last request sent before it, and fills _result. Without a
	/// connection it ends at once with IsError DISCONNECTED.
	/// </summary>
	public IEnumerator Receive_Coroutine(MonoBehaviour_Event _sender, QueueObj _result)
	{
		Request q = null;
		for (int i = m_pending.Count - 1; i >= 0 && q == null; i--)
		{
			if (m_pending[i].sender == _sender && m_pending[i].waiter == null) q = m_pending[i];
		}
		if (q == null)
		{
			_result.IsError = QueueObj.TYPE.DISCONNECTED;
			_result.m_netType = m_lastFailed != null && m_lastFailed.sender == _sender ? m_lastFailed.type : MSG_TYPE.NONE;
			_result.m_msg_sand = m_lastFailed != null && m_lastFailed.sender == _sender ? m_lastFailed.text : string.Empty;
			_result.m_msg_receive = new MSG_paser(string.Empty);
			yield break;
		}
		q.waiter = _result;
		// As over a real network, the reply comes in a later frame, never inside the call.
		do
		{
			yield return null;
			Pump();
		}
		while (q.waiter == _result && !q.done);
	}

	/// <summary> Drops every wait for _sender; their replies then go to _sender.Event. </summary>
	public void Clear_Coroutine(MonoBehaviour_Event _sender)
	{
		foreach (Request q in m_pending)
		{
			if (q.sender != _sender || q.waiter == null) continue;
			q.waiter.IsError = QueueObj.TYPE.CLEARED;
			q.waiter.m_netType = q.type;
			q.waiter.m_msg_sand = q.text;
			q.waiter = null;
		}
	}

	IEnumerator Wait(Request _q)
	{
		while (!_q.done)
		{
			yield return null;
			Pump();
		}
	}
	#endregion

	#region account and saved values
	/// <summary>
	/// Makes a guest account that starts with the local values, logged in on this connection, and
	/// keeps its id as LOGIN_UID.
	/// </summary>
	public IEnumerator QUICK_JOIN(Action<NetResult> _complete)
	{
		NetResult result = new NetResult();
		if (IsConnect())
		{
			List<string> values = new List<string>();
			foreach (string key in LOADTEXT("OFF_KEYS", string.Empty).Split(','))
			{
				if (key == string.Empty) continue;
				values.Add(key);
				values.Add(LOADTEXT(OFF + key, string.Empty));
			}
			QueueObj r = new QueueObj();
			yield return Wait(Send(null, r, MSG_TYPE.GUEST_JOIN, values.ToArray()));
			if (r.IsError == QueueObj.TYPE.NONE)
			{
				SAVETEXT("LOGIN_UID", r.m_msg_receive.NextToken());
				result.IsSuccess = true;
			}
		}
		if (_complete != null) _complete(result);
	}

	/// <summary> Logs in with LOGIN_UID. </summary>
	public IEnumerator QUICK_LOGIN(Action<NetResult> _complete)
	{
		NetResult result = new NetResult();
		string uid = LOADTEXT("LOGIN_UID", string.Empty);
		if (IsConnect() && uid != string.Empty)
		{
			QueueObj r = new QueueObj();
			yield return Wait(Send(null, r, MSG_TYPE.GUEST_LOGIN, uid));
			result.IsSuccess = r.IsError == QueueObj.TYPE.NONE;
		}
		if (_complete != null) _complete(result);
	}

	/// <summary> Keeps each value locally and, when connected, on the server; then calls back. </summary>
	public IEnumerator OFF_Save(Dictionary<string, string> _data, Action _complete)
	{
		List<string> values = new List<string>();
		foreach (KeyValuePair<string, string> pair in _data)
		{
			SaveOff(pair.Key, pair.Value);
			values.Add(pair.Key);
			values.Add(pair.Value);
		}
		if (IsConnect()) yield return Wait(Send(null, new QueueObj(), MSG_TYPE.OFF_SAVE, values.ToArray()));
		if (_complete != null) _complete();
	}

	/// <summary>
	/// Fills each key of _data from the server when connected (and logged in), else from the local
	/// store; a key without a value keeps the caller's value. With null it only brings every value of
	/// the account into the local store. Always calls back.
	/// </summary>
	public IEnumerator OFF_Load(Dictionary<string, string> _data, Action _complete)
	{
		if (IsConnect())
		{
			List<string> keys = _data == null ? new List<string>() : new List<string>(_data.Keys);
			QueueObj r = new QueueObj();
			yield return Wait(Send(null, r, MSG_TYPE.OFF_LOAD, keys.ToArray()));
			if (r.IsError == QueueObj.TYPE.NONE)
			{
				// The server's values replace the local ones; a key it lacks is cleared locally.
				Dictionary<string, string> server = new Dictionary<string, string>();
				for (string key = r.m_msg_receive.NextToken(); key != string.Empty; key = r.m_msg_receive.NextToken())
					server[key] = r.m_msg_receive.NextToken();
				if (_data == null) keys.AddRange(LOADTEXT("OFF_KEYS", string.Empty).Split(','));
				keys.AddRange(server.Keys);
				foreach (string key in keys)
				{
					string value;
					if (key != string.Empty) SaveOff(key, server.TryGetValue(key, out value) ? value : string.Empty);
				}
			}
		}
		if (_data != null)
		{
			foreach (string key in new List<string>(_data.Keys))
			{
				string value = LOADTEXT(OFF + key, null);
				if (value != null) _data[key] = value;
			}
		}
		if (_complete != null) _complete();
	}
	#endregion

	#region requests (the reply goes to the sender's Receive_Coroutine or Event)
	public void Call_SocialLogin(MonoBehaviour_Event _sender, string _type, string _id, string _token, string _apk)
	{
		Send(_sender, null, MSG_TYPE.SOCIAL_LOGIN, _type, _id, _token, _apk);
	}

	public void Call_SocialLink(MonoBehaviour_Event _sender, string _type, string _id, bool _force)
	{
		Send(_sender, null, MSG_TYPE.SOCIAL_LINK, _type, _id, _force ? "1" : "0");
	}

	public void Call_Logout(MonoBehaviour_Event _sender)
	{
		Send(_sender, null, MSG_TYPE.LOGOUT);
	}

	public void Call_PrivateValGet(MonoBehaviour_Event _sender, string _key)
	{
		Send(_sender, null, MSG_TYPE.VALUE_GET, _key);
	}

	public void Call_PrivateValSet(MonoBehaviour_Event _sender, string _key, string _value)
	{
		Send(_sender, null, MSG_TYPE.VALUE_SET, _key, _value);
	}

	public void Call_PrivateValAdd(MonoBehaviour_Event _sender, string _key, int _value)
	{
		Send(_sender, null, MSG_TYPE.VALUE_ADD, _key, _value.ToString());
	}

	public void Call_InvenMoney(MonoBehaviour_Event _sender)
	{
		Send(_sender, null, MSG_TYPE.INVEN_MONEY);
	}

	public void Call_MailAdmin(MonoBehaviour_Event _sender, string _title, string _msg, string _type)
	{
		Send(_sender, null, MSG_TYPE.MAIL_ADMIN, _title, _msg, _type);
	}

	public void Call_MailList(MonoBehaviour_Event _sender, int _start, int _length)
	{
		Send(_sender, null, MSG_TYPE.MAIL_LIST, _start.ToString(), _length.ToString());
	}

	public void Call_MailGet(MonoBehaviour_Event _sender, string _mailId)
	{
		Send(_sender, null, MSG_TYPE.MAIL_GET, _mailId);
	}

	public void Call_MailDel(MonoBehaviour_Event _sender, string _mailId)
	{
		Send(_sender, null, MSG_TYPE.MAIL_DEL, _mailId);
	}

	public void Call_RankInfo(MonoBehaviour_Event _sender, string _rankType)
	{
		Send(_sender, null, MSG_TYPE.RANK_INFO, _rankType);
	}

	public void Call_RankMy(MonoBehaviour_Event _sender, string _rankType, int _start, int _length, string _extra)
	{
		Send(_sender, null, MSG_TYPE.RANK_MY, _rankType, _start.ToString(), _length.ToString(), _extra);
	}

	public void Call_PakageDB(MonoBehaviour_Event _sender)
	{
		Send(_sender, null, MSG_TYPE.PAKAGE_DB);
	}

	public void Call_InvenDB(MonoBehaviour_Event _sender)
	{
		Send(_sender, null, MSG_TYPE.INVEN_DB);
	}

	public void Call_InvenNow(MonoBehaviour_Event _sender)
	{
		Send(_sender, null, MSG_TYPE.INVEN_NOW);
	}

	/// <summary> _items: "uid:count[,uid:count]". </summary>
	public void Call_InvenBuy(MonoBehaviour_Event _sender, string _items)
	{
		Send(_sender, null, MSG_TYPE.INVEN_BUY, _items);
	}

	public void OfferWall_ver(MonoBehaviour_Event _sender)
	{
		Send(_sender, null, MSG_TYPE.OFFERWALL_VER);
	}

	public void OfferWall_list(MonoBehaviour_Event _sender, string _storeType)
	{
		Send(_sender, null, MSG_TYPE.OFFERWALL_LIST, _storeType);
	}
	#endregion
}
