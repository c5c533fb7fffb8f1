// Stand-in for the game's server: the HTTP side (one handler per model URL) and the co-op relay.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>A request as a handler sees it: the URL and the send-param the game posted.</summary>
	public class Request
	{
		public string Url;
		public JObject Body;
		/// <summary>Set by a handler to start a session: sent back in the X-Token header.</summary>
		public string ReplyToken;
		/// <summary>The session the game sent in the X-Token header (empty before sign-in).</summary>
		public string Token = string.Empty;
		public T Param<T>() where T : new() { return Body == null ? new T() : Body.ToObject<T>(); }
	}

	public class Server
	{
		/// <summary>The error code of a reply to a URL that no handler answers.</summary>
		public const int UnknownUrlError = 404;

		readonly HttpListener m_Listener = new HttpListener();
		readonly PlayerState m_State;
		readonly Dictionary<string, Func<Request, object>> m_Handlers = new Dictionary<string, Func<Request, object>>();
		readonly Relay m_Relay = new Relay();

		public Server(int port, PlayerState state)
		{
			m_State = state;
			m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			Handlers.Register(this, state);
		}

		public void Handle(string url, Func<Request, object> handler) { m_Handlers[url] = handler; }

		/// <summary>A top-level part of the player state as JSON on one line.</summary>
		public string State(string key)
		{
			lock (m_State) return m_State.Data[key]?.ToString(Formatting.None) ?? "null";
		}

		public void Start()
		{
			m_Listener.Start();
			Task.Run(Loop);
		}

		public void Stop() { m_Listener.Stop(); }

		async Task Loop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await m_Listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		async Task Serve(HttpListenerContext ctx)
		{
			string url = ctx.Request.Url.AbsolutePath.Trim('/');
			if (url == "relay" && ctx.Request.IsWebSocketRequest)
			{
				await m_Relay.Serve(ctx);
				return;
			}
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = await reader.ReadToEndAsync();
			string reply;
			string token = null;
			try { reply = Answer(url, body, ctx.Request.Headers["X-Token"], out token); }
			catch (Exception e)
			{
				Console.Error.WriteLine("server: " + url + ": " + e);
				reply = JsonConvert.SerializeObject(new { error = 500, errorMsg = e.Message });
			}
			var bytes = Encoding.UTF8.GetBytes(reply);
			ctx.Response.ContentType = "application/json";
			if (token != null) ctx.Response.Headers["X-Token"] = token;
			ctx.Response.ContentLength64 = bytes.Length;
			await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		/// <summary>Answers a request: its handler's reply, else an error for a URL that no handler answers.</summary>
		public string Answer(string url, string body, string session, out string token)
		{
			var request = new Request { Url = url, Body = string.IsNullOrWhiteSpace(body) ? null : JObject.Parse(body), Token = session ?? string.Empty };
			object reply;
			lock (m_State)
			{
				m_State.Account = request.Token;
				if (m_Handlers.TryGetValue(url, out var handler)) reply = handler(request);
				else reply = new { error = UnknownUrlError, errorMsg = "unknown URL " + url };
			}
			token = request.ReplyToken;
			return JsonConvert.SerializeObject(reply, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
		}
	}

	/// <summary>The co-op relay: each text message a member sends goes to the other members of its room.</summary>
	public class Relay
	{
		/// <summary>A member's socket, and the lock that keeps one send at a time on it (several members may forward to it at once).</summary>
		class Member
		{
			public WebSocket Socket;
			public readonly SemaphoreSlim Sending = new SemaphoreSlim(1, 1);
		}

		readonly Dictionary<string, List<Member>> m_Rooms = new Dictionary<string, List<Member>>();

		public async Task Serve(HttpListenerContext ctx)
		{
			string room = ctx.Request.QueryString["room"] ?? "lobby";
			var me = new Member { Socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket };
			var ws = me.Socket;
			lock (m_Rooms)
			{
				if (!m_Rooms.TryGetValue(room, out var members)) m_Rooms[room] = members = new List<Member>();
				members.Add(me);
			}
			var buffer = new byte[64 * 1024];
			try
			{
				while (ws.State == WebSocketState.Open)
				{
					var ms = new MemoryStream();
					WebSocketReceiveResult r;
					do
					{
						r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
						if (r.MessageType == WebSocketMessageType.Close) break;
						ms.Write(buffer, 0, r.Count);
					} while (!r.EndOfMessage);
					if (r.MessageType == WebSocketMessageType.Close) break;
					Member[] others;
					lock (m_Rooms) others = m_Rooms[room].Where(x => x != me).ToArray();
					foreach (var other in others)
					{
						await other.Sending.WaitAsync();
						try { await other.Socket.SendAsync(new ArraySegment<byte>(ms.ToArray()), r.MessageType, true, CancellationToken.None); }
						catch (WebSocketException) { }
						catch (ObjectDisposedException) { }
						finally { other.Sending.Release(); }
					}
				}
			}
			catch (WebSocketException) { }
			finally
			{
				lock (m_Rooms) m_Rooms[room].Remove(me);
				await me.Sending.WaitAsync();
				try { await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None); } catch (Exception) { }
				finally { me.Sending.Release(); }
			}
		}
	}
}
