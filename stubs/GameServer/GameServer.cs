// Stand-in for the game's web server, not the server itself: answers ServicesUtil's calls over HTTP on
// loopback and holds the members, their tickets, the games played and the parameters in memory.
// Start: dotnet run --project stubs/GameServer [port] [NewMemberCredit] [MaxBet] [gift ticket value, 0 for none]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer
{
	public class Language { public int ID; }
	public class Ticket { public int ID, IsActive = 1, GiftValue; public string Name, GUID; }
	public class Member
	{
		public int ID, IsActive = 1, Credit;
		public string Name, Surname, Email, Password, Phone, UID, Token, BirthDate;
		public Language Language = new Language();
		public List<Ticket> Tickets = new List<Ticket>();
	}
	class Refusal : Exception { public int status; public Refusal(int status, string message) : base(message) { this.status = status; } }

	public int newMemberCredit = 100, maxBet = 50, giftValue;
	public List<Member> members = new List<Member>();
	public List<string> games = new List<string>();
	int lastId;
	HttpListener listener;
	static JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

	public static void Main(string[] args) {
		int[] a = { 5080, 100, 50, 0 };
		for (int i = 0; i < args.Length && i < a.Length; i++)
			a[i] = int.Parse(args[i]);
		new GameServer { newMemberCredit = a[1], maxBet = a[2], giftValue = a[3] }.start(a[0]);
		Console.WriteLine("game server stand-in on http://localhost:" + a[0] + "/ (NewMemberCredit " + a[1] + ", MaxBet " + a[2] + ", gift " + a[3] + ")");
		Thread.Sleep(Timeout.Infinite);
	}

	public void start(int port) {
		listener = new HttpListener();
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		new Thread(() => { while (listener.IsListening) handle(listener.GetContext()); }) { IsBackground = true }.Start();
	}

	void handle(HttpListenerContext context) {
		NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
		string body;
		try {
			lock (this)
				body = JsonSerializer.Serialize(answer(context.Request.Url.AbsolutePath.Trim('/'), form), json);
		} catch (Exception e) {
			Refusal refusal = e as Refusal;
			context.Response.StatusCode = refusal == null ? 400 : refusal.status;
			body = e.Message;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	object answer(string action, NameValueCollection form) {
		if (action == "parameters")
			return new[] { new { Name = "NewMemberCredit", PValue = newMemberCredit }, new { Name = "MaxBet", PValue = maxBet } };

		Member member = members.Find(m => form["id"] == null ? m.Email == form["email"] : m.ID + "" == form["id"]);
		if (action == "register") {
			if (member != null)
				throw new Refusal(409, "the e-mail is taken");
			member = new Member { ID = ++lastId, Email = form["email"], Credit = newMemberCredit, Token = Guid.NewGuid().ToString() };
			if (giftValue > 0)
				member.Tickets.Add(new Ticket { ID = ++lastId, Name = "Gift", GUID = Guid.NewGuid().ToString(), GiftValue = giftValue });
			members.Add(member);
			update(member, form);
			return member;
		}
		if (member == null)
			throw new Refusal(404, "no such member");

		if (action == "login" && member.Password != form["password"])
			throw new Refusal(401, "wrong password");
		else if (action == "updateUser")
			update(member, form);
		else if (action == "setUID")
			member.UID = form["uid"];
		else if (action == "useTicket") {
			Ticket ticket = member.Tickets.Find(t => t.ID + "" == form["ticket"]);
			if (ticket == null)
				throw new Refusal(404, "no such ticket");
			ticket.IsActive = 0;
		} else if (action == "addGame")
			games.Add(member.ID + " bet " + form["bet"] + " " + form["result"] + " " + form["winCredit"]);
		else if (action != "login" && action != "getUser")
			throw new Refusal(404, "no such call");
		return member;
	}

	void update(Member member, NameValueCollection form) {
		member.Name = form["name"];
		member.Surname = form["surname"];
		member.Phone = form["phone"];
		if (!string.IsNullOrEmpty(form["password"]))
			member.Password = form["password"];
		DateTime birthdate = DateTime.ParseExact(form["birthdate"], "dd.MM.yyyy", CultureInfo.InvariantCulture);
		member.BirthDate = "/Date(" + (long)(birthdate - new DateTime(1970, 1, 1)).TotalMilliseconds + ")/";
		member.Language.ID = form["lang"] == "tr" ? 1 : 2;
		if (form["credit"] != null)
			member.Credit = int.Parse(form["credit"]);
	}
}
