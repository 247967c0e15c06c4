// Stands in for the game server: a plain in-memory server on the loopback address that answers the
// game's Net_ST requests. Nothing is kept on disk; every answer is computed from what the clients
// sent and from server-data.json (rank rewards and reset time, packages, item prices, offer wall).
// Protocol: one message per line (UTF-8; '\', newline and CR escaped as \\ \n \r), tokens separated
// by U+001F. Request "KIND,args"; reply "KIND,payload" or "SERVER_MSG_xxx,payload", one per request,
// in order; push "SERVER_ALERT,text".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public const char SEP = '\u001F';
		// The client recognises the rank-reward mail by this title.
		public const string RankMailTitle = "$@#__Rank~Mail__!%&";

		class Mail
		{
			public int id;
			public string from, kind, date, title, attach;
			public bool read;
		}

		class Account
		{
			public string uid;
			public DateTime joined;
			public Dictionary<string, string> vals = new Dictionary<string, string>();
			public List<Mail> mails = new List<Mail>();
			public SortedDictionary<int, int> items = new SortedDictionary<int, int>();
		}

		class Client
		{
			public TcpClient tcp;
			public StreamWriter writer;
			public Account account;
		}

		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		readonly object m_lock = new object();
		readonly JsonNode m_data;
		readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, string> m_social = new Dictionary<string, string>(); // "type:id" -> uid
		readonly List<Client> m_clients = new List<Client>();
		readonly Dictionary<string, DateTime> m_nextReset = new Dictionary<string, DateTime>();
		TcpListener m_listener;
		int m_nextUid = 10001;
		int m_nextMail = 1;

		/// <summary> Mails sent to the admin, as "title|kind|body". </summary>
		public readonly List<string> AdminMails = new List<string>();
		/// <summary> Writes each request and reply to the console. </summary>
		public bool Verbose;

		public Server(string dataPath = null)
		{
			if (dataPath == null)
			{
				dataPath = Path.Combine(AppContext.BaseDirectory, "server-data.json");
				if (!File.Exists(dataPath))
					dataPath = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "server-data.json");
			}
			m_data = JsonNode.Parse(File.ReadAllText(dataPath), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
			foreach (KeyValuePair<string, JsonNode> rank in m_data["rank"].AsObject())
			{
				if (rank.Value["reset_day"] != null) m_nextReset[rank.Key] = NextReset(rank.Value, DateTime.Now);
			}
		}

		/// <summary> Listens on 127.0.0.1:port (0 = a free port) and returns the bound port. </summary>
		public int Start(int port)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			return ((IPEndPoint)m_listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			if (m_listener != null) m_listener.Stop();
			lock (m_lock)
			{
				foreach (Client c in m_clients) c.tcp.Close();
				m_clients.Clear();
			}
		}

		/// <summary> Sends an alert to every connected client. </summary>
		public void Push(string text)
		{
			lock (m_lock)
			{
				foreach (Client c in m_clients) Write(c, new[] { "SERVER_ALERT", text });
			}
		}

		/// <summary> Ends the period of each ranking that resets: reward mails, then scores cleared. </summary>
		public void CloseWeek()
		{
			lock (m_lock)
			{
				foreach (string type in m_nextReset.Keys.ToList()) CloseRank(type);
			}
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient tcp;
				try { tcp = m_listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				Client c = new Client { tcp = tcp, writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
				lock (m_lock) m_clients.Add(c);
				new Thread(() => ClientLoop(c)) { IsBackground = true }.Start();
			}
		}

		void ClientLoop(Client c)
		{
			try
			{
				StreamReader reader = new StreamReader(c.tcp.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] request = Unescape(line).Split(SEP);
					lock (m_lock)
					{
						string[] reply;
						try { reply = Handle(c, request); }
						catch (Exception e)
						{
							Console.Error.WriteLine("[GameServer] " + request[0] + ": " + e.Message);
							reply = Error("REQ_INVALID_VAL");
						}
						if (Verbose) Console.WriteLine("[GameServer] " + string.Join("|", request) + " -> " + string.Join("|", reply));
						Write(c, reply);
					}
				}
			}
			catch (Exception)
			{
			}
			lock (m_lock) m_clients.Remove(c);
			c.tcp.Close();
		}

		static void Write(Client c, string[] tokens)
		{
			try
			{
				string line = string.Join(SEP.ToString(), tokens.Select(t => (t ?? string.Empty).Replace(SEP.ToString(), string.Empty)));
				c.writer.Write(line.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r") + "\n");
				c.writer.Flush();
			}
			catch (Exception)
			{
			}
		}

		static string Unescape(string line)
		{
			StringBuilder text = new StringBuilder(line.Length);
			for (int i = 0; i < line.Length; i++)
			{
				char ch = line[i];
				if (ch == '\\' && i + 1 < line.Length)
				{
					ch = line[++i];
					if (ch == 'n') ch = '\n';
					else if (ch == 'r') ch = '\r';
				}
				text.Append(ch);
			}
			return text.ToString();
		}

		static string[] Error(string code) { return new[] { "SERVER_MSG_" + code }; }

		static string Val(Account a, string key)
		{
			string v;
			return a.vals.TryGetValue(key, out v) ? v : string.Empty;
		}

		static long Num(Account a, string key)
		{
			long n;
			return long.TryParse(Val(a, key), out n) ? n : 0;
		}

		bool NickTaken(string nick, Account me)
		{
			return nick != string.Empty && m_accounts.Values.Any(a => a != me && Val(a, "nick") == nick);
		}

		string[] Handle(Client c, string[] q)
		{
			string type = q[0];
			Func<int, string> arg = i => i < q.Length ? q[i] : string.Empty;
			foreach (string rank in m_nextReset.Keys.ToList())
			{
				if (DateTime.Now >= m_nextReset[rank]) CloseRank(rank);
			}
			Account me = c.account;
			Account a;
			string uid;
			// Requests that need no login.
			switch (type)
			{
				case "GUEST_JOIN":
					a = new Account { uid = (m_nextUid++).ToString(), joined = DateTime.Now };
					foreach (KeyValuePair<string, JsonNode> v in m_data["new_account"].AsObject()) a.vals[v.Key] = (string)v.Value;
					for (int i = 1; i + 1 < q.Length; i += 2)
					{
						if (!(q[i] == "nick" && NickTaken(q[i + 1], a))) a.vals[q[i]] = q[i + 1];
					}
					m_accounts[a.uid] = a;
					c.account = a;
					return new[] { type, a.uid };
				case "GUEST_LOGIN":
					if (!m_accounts.TryGetValue(arg(1), out a)) return Error("NOT_FOUND_ID");
					c.account = a;
					return new[] { type, "ok", a.uid };
				case "SOCIAL_LOGIN":
					if (!m_social.TryGetValue(arg(1) + ":" + arg(2), out uid)) return Error("NOT_FOUND_ID");
					a = c.account = m_accounts[uid];
					return new[] { type, a.uid, arg(1), arg(2), arg(4), Val(a, "nick"),
						Val(a, "gem"), Val(a, "heart2"), Val(a, "score_week"), Val(a, "score_best"),
						a.joined.ToString("yyyy-MM-dd-HH-mm"), DateTime.Now.ToString("yyyy-MM-dd-HH-mm") };
				case "LOGOUT":
					c.account = null;
					return new[] { type, "ok" };
				case "RANK_INFO":
					return RankInfo(arg(1));
				case "PAKAGE_DB":
					return new[] { type, "db", m_data["packages"].ToJsonString(Json) };
				case "INVEN_DB":
					return new[] { type, "ok", m_data["items"].ToJsonString(Json) };
				case "OFFERWALL_VER":
					return new[] { type, "ok", (string)m_data["offerwall"]["version"] };
				case "OFFERWALL_LIST":
					return OfferWall(arg(1));
			}
			if (me == null) return Error("LOGIN_FIRST");
			switch (type)
			{
				case "SOCIAL_LINK":
					string key = arg(1) + ":" + arg(2);
					if (m_social.TryGetValue(key, out uid) && uid != me.uid && arg(3) != "1") return Error("ALREADY_USE_VAL");
					m_social[key] = me.uid;
					return new[] { type, "ok" };
				case "VALUE_GET":
					return new[] { type, Val(me, arg(1)) };
				case "VALUE_SET":
					if (arg(1) == "nick" && NickTaken(arg(2), me)) return Error("ALREADY_USE_VAL");
					me.vals[arg(1)] = arg(2);
					return new[] { type, arg(1), arg(2) };
				case "VALUE_ADD":
					long total = Num(me, arg(1)) + long.Parse(arg(2));
					if (total < 0) return Error("REQ_INVALID_VAL");
					me.vals[arg(1)] = total.ToString();
					return new[] { type, arg(1), total.ToString() };
				case "OFF_SAVE":
					// A nickname another account holds is not taken over.
					for (int i = 1; i + 1 < q.Length; i += 2)
					{
						if (!(q[i] == "nick" && NickTaken(q[i + 1], me))) me.vals[q[i]] = q[i + 1];
					}
					return new[] { type, "ok" };
				case "OFF_LOAD":
					List<string> pairs = new List<string> { type };
					foreach (string k in q.Length > 1 ? q.Skip(1) : me.vals.Keys)
					{
						if (me.vals.ContainsKey(k)) pairs.AddRange(new[] { k, me.vals[k] });
					}
					return pairs.ToArray();
				case "INVEN_MONEY":
					return new[] { type, Val(me, "gem") };
				case "MAIL_ADMIN":
					AdminMails.Add(arg(1) + "|" + arg(3) + "|" + arg(2));
					Console.WriteLine("[GameServer] mail to admin from " + me.uid + ": " + arg(1) + " [" + arg(3) + "] " + arg(2));
					return new[] { type, "ok" };
				case "RANK_MY":
					return RankMy(me, arg(1), int.Parse(arg(2)), int.Parse(arg(3)));
				case "MAIL_LIST":
					List<string> list = new List<string> { type, me.mails.Count.ToString() };
					foreach (Mail m in me.mails.Skip(int.Parse(arg(1))).Take(int.Parse(arg(2))))
						list.AddRange(new[] { m.id.ToString(), m.from, m.kind, m.date, m.read ? "1" : "0", m.title, m.attach });
					return list.ToArray();
				case "MAIL_GET":
					Mail mail = me.mails.Find(m => m.id.ToString() == arg(1));
					if (mail == null) return Error("REQ_INVALID_VAL");
					if (!mail.read) Grant(me, mail.attach);
					mail.read = true;
					return new[] { type, "ok", Val(me, "gem") };
				case "MAIL_DEL":
					if (me.mails.RemoveAll(m => m.id.ToString() == arg(1)) == 0) return Error("REQ_INVALID_VAL");
					return new[] { type, "ok" };
				case "INVEN_NOW":
					return new[] { type, "ok", Inventory(me) };
				case "INVEN_BUY":
					return Buy(me, arg(1));
			}
			return Error("TYPE_NOT_FOUND");
		}

		// "key:count,...": a number is an item id, anything else a value such as gem.
		static void Grant(Account a, string attach)
		{
			foreach (string part in attach.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = part.Trim().Split(':');
				int id;
				if (int.TryParse(kv[0], out id)) a.items[id] = (a.items.ContainsKey(id) ? a.items[id] : 0) + int.Parse(kv[1]);
				else a.vals[kv[0]] = (Num(a, kv[0]) + int.Parse(kv[1])).ToString();
			}
		}

		static string Inventory(Account a)
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<int, int> item in a.items) list.Add(new JsonObject { ["id"] = item.Key, ["count"] = item.Value });
			return new JsonObject { ["item_list"] = list }.ToJsonString(Json);
		}

		// Items are bought by their uid with the first currency they have a price in.
		string[] Buy(Account me, string order)
		{
			Dictionary<string, long> cost = new Dictionary<string, long>();
			List<KeyValuePair<int, int>> bought = new List<KeyValuePair<int, int>>();
			foreach (string part in order.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = part.Trim().Split(':');
				int count = kv.Length > 1 ? int.Parse(kv[1]) : 1;
				KeyValuePair<string, JsonNode> item = m_data["items"].AsObject().FirstOrDefault(i => i.Value["uid"].ToString() == kv[0]);
				if (item.Value == null || count < 1) return new[] { "INVEN_BUY", "no_item" };
				if (!(bool)item.Value["is_buy"]) return new[] { "INVEN_BUY", "not_for_sale" };
				string money = new[] { "gem", "gold", "heart" }.FirstOrDefault(m => (int)item.Value["buy_" + m] > 0);
				if (money == null) return new[] { "INVEN_BUY", "not_for_sale" };
				cost[money] = (cost.ContainsKey(money) ? cost[money] : 0) + (int)item.Value["buy_" + money] * count;
				bought.Add(new KeyValuePair<int, int>(int.Parse(item.Key), count));
			}
			foreach (KeyValuePair<string, long> pay in cost)
			{
				if (Num(me, pay.Key) < pay.Value) return new[] { "INVEN_BUY", "not_enough_" + pay.Key };
			}
			foreach (KeyValuePair<string, long> pay in cost) me.vals[pay.Key] = (Num(me, pay.Key) - pay.Value).ToString();
			foreach (KeyValuePair<int, int> item in bought) me.items[item.Key] = (me.items.ContainsKey(item.Key) ? me.items[item.Key] : 0) + item.Value;
			return new[] { "INVEN_BUY", "ok", Val(me, "gem"), Inventory(me) };
		}

		string[] OfferWall(string store)
		{
			if (store == string.Empty) store = "google";
			List<string> rows = new List<string>();
			int n = 0;
			foreach (JsonNode game in m_data["offerwall"]["list"].AsArray())
			{
				if (game[store] == null) continue;
				n++;
				rows.AddRange(new[] { n.ToString(), (string)game[store], (string)game["name"], (string)game["icon"], (string)game["text"] });
			}
			return new[] { "OFFERWALL_LIST", "ok", n.ToString() }.Concat(rows).ToArray();
		}

		// Accounts that saved this score, best first.
		List<Account> Ranked(string type)
		{
			long n;
			return m_accounts.Values.Where(a => long.TryParse(Val(a, type), out n))
				.OrderByDescending(a => Num(a, type)).ThenBy(a => a.uid).ToList();
		}

		string[] RankInfo(string type)
		{
			JsonNode rank = m_data["rank"][type];
			List<string> reply = new List<string> { "RANK_INFO" };
			JsonArray rewards = rank == null ? new JsonArray() : rank["rewards"].AsArray();
			reply.Add(rewards.Count.ToString());
			foreach (JsonNode r in rewards) reply.AddRange(new[] { (string)r["cond"], r["a"].ToString(), (string)r["items"] });
			if (m_nextReset.ContainsKey(type)) reply.Add(m_nextReset[type].ToString("yyyy-MM-dd-HH"));
			return reply.ToArray();
		}

		string[] RankMy(Account me, string type, int start, int length)
		{
			List<Account> ranked = Ranked(type);
			int mine = ranked.IndexOf(me);
			List<Account> rows = ranked.Skip(start).Take(length).ToList();
			List<string> reply = new List<string> { "RANK_MY", mine < 0 ? "0:0" : (mine + 1) + ":" + Num(me, type),
				ranked.Count.ToString(), rows.Count.ToString() };
			foreach (Account a in rows) reply.AddRange(new[] { Val(a, "nick"), Num(a, type).ToString() });
			return reply.ToArray();
		}

		// Mails each ranked account the first reward whose condition it meets, then clears the scores.
		void CloseRank(string type)
		{
			JsonNode rank = m_data["rank"][type];
			List<Account> ranked = Ranked(type);
			for (int i = 0; i < ranked.Count; i++)
			{
				int place = i + 1;
				long point = Num(ranked[i], type);
				foreach (JsonNode r in rank["rewards"].AsArray())
				{
					int a = (int)r["a"];
					string cond = (string)r["cond"];
					bool met = cond == "A위 이내" ? place <= a
						: cond == "A위 이외" ? place > a
						: cond == "A점 이상" ? point >= a
						: place * 100 <= a * ranked.Count;  // "A% 이내"
					if (!met) continue;
					ranked[i].mails.Add(new Mail { id = m_nextMail++, from = "admin", kind = "rank", date = DateTime.Now.ToString("yyyy-MM-dd-HH-mm"),
						title = RankMailTitle, attach = (string)r["items"] });
					break;
				}
			}
			foreach (Account a in m_accounts.Values) a.vals.Remove(type);
			m_nextReset[type] = NextReset(rank, DateTime.Now);
			Console.WriteLine("[GameServer] " + type + " closed: " + ranked.Count + " ranked, next reset " + m_nextReset[type].ToString("yyyy-MM-dd-HH"));
		}

		static DateTime NextReset(JsonNode rank, DateTime now)
		{
			DayOfWeek day = Enum.Parse<DayOfWeek>((string)rank["reset_day"]);
			DateTime next = now.Date.AddHours((int)rank["reset_hour"]);
			while (next.DayOfWeek != day || next <= now) next = next.AddDays(1);
			return next;
		}
	}
}
