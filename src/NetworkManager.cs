using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using App.Network;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Talks to the game server: posts a request's send-param as JSON to APP_HOST + url and hands the
/// parsed reply model to the callback on the frame loop. A call that gets no reply hands over a model
/// whose Error is ERR_CONNECT_FAILED. Also keeps the session (token and cookies) and the download cache.
/// </summary>
public class NetworkManager : Singleton<NetworkManager>
{
	/// <summary>Server base URL, from the GAME_SERVER_URL setting.</summary>
	public static string APP_HOST = ReadServerUrl();

	private const string PT_COOKIE_NAME = "pt";
	private const string TOKEN_HEADER = "X-Token";
	private const string ACCOUNT_TOKEN_HEADER = "X-Account-Token";
	private const string HASH_HEADER = "X-Hash";
	private const int RETRY_COUNT = 3;

	private static readonly CookieContainer s_Cookies = new CookieContainer();
	private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { CookieContainer = s_Cookies }) { Timeout = TimeSpan.FromSeconds(20) };

	/// <summary>True while a quest is played online with others (a failed one then returns to the co-op portal).</summary>
	public bool m_IsOnlineMode;

	/// <summary>Session token the server gave; sent with every request.</summary>
	public string m_Token = string.Empty;

	/// <summary>Account token used to open a session.</summary>
	public string m_TokenTemp = string.Empty;

	private class Pending
	{
		public bool done;
	}

	private class Reply
	{
		public bool connected;
		public string body;
		public string token;
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	private static string ReadServerUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? string.Empty;
		return url.EndsWith("/") ? url : url + "/";
	}

	// ---- requests ----

	/// <summary>Posts sendParam; the returned routine ends after onReply has run (yield on it, or ignore it).</summary>
	public IEnumerator Request<TSend, TModel>(string url, TSend sendParam, Action<TModel> onReply, string hashKey = "") where TModel : BaseModel
	{
		return Begin(url, JsonConvert.SerializeObject(sendParam), onReply, hashKey);
	}

	public IEnumerator Request<TModel>(string url, Action<TModel> onReply, string hashKey = "") where TModel : BaseModel
	{
		return Begin(url, "{}", onReply, hashKey);
	}

	/// <summary>The same exchange as Request, run inside the caller's coroutine.</summary>
	public IEnumerator RequestCoroutine<TSend, TModel>(string url, TSend sendParam, Action<TModel> onReply, string hashKey = "") where TModel : BaseModel
	{
		return Exchange(url, JsonConvert.SerializeObject(sendParam), onReply, hashKey, null);
	}

	public IEnumerator RequestCoroutine<TModel>(string url, Action<TModel> onReply, string hashKey = "") where TModel : BaseModel
	{
		return Exchange(url, "{}", onReply, hashKey, null);
	}

	/// <summary>Repeats the call while the connection fails; after RETRY_COUNT tries it calls onGiveUp instead of onReply.</summary>
	public void RetriableRequest<TSend, TModel>(string url, TSend sendParam, Action<TModel> onReply, Action onGiveUp, string hashKey = "") where TModel : BaseModel
	{
		StartCoroutine(Retry(url, JsonConvert.SerializeObject(sendParam), onReply, onGiveUp, hashKey));
	}

	private IEnumerator Retry<TModel>(string url, string body, Action<TModel> onReply, Action onGiveUp, string hashKey) where TModel : BaseModel
	{
		for (int i = 0; i < RETRY_COUNT; i++)
		{
			TModel reply = null;
			yield return StartCoroutine(Exchange<TModel>(url, body, r => reply = r, hashKey, null));
			if (reply.Error != Error.ERR_CONNECT_FAILED)
			{
				if (onReply != null)
				{
					onReply(reply);
				}
				yield break;
			}
		}
		if (onGiveUp != null)
		{
			onGiveUp();
		}
	}

	private IEnumerator Begin<TModel>(string url, string body, Action<TModel> onReply, string hashKey) where TModel : BaseModel
	{
		var pending = new Pending();
		StartCoroutine(Exchange(url, body, onReply, hashKey, pending));
		return WaitFor(pending);
	}

	private static IEnumerator WaitFor(Pending pending)
	{
		while (!pending.done)
		{
			yield return null;
		}
	}

	private IEnumerator Exchange<TModel>(string url, string body, Action<TModel> onReply, string hashKey, Pending pending) where TModel : BaseModel
	{
		Task<Reply> task = Post(APP_HOST + url, body, hashKey);
		FrameLoop.TrackWork(task);
		while (!task.IsCompleted)
		{
			yield return null;
		}
		TModel model = ToModel<TModel>(task.Result);
		if (onReply != null)
		{
			onReply(model);
		}
		if (pending != null)
		{
			pending.done = true;
		}
	}

	private TModel ToModel<TModel>(Reply reply) where TModel : BaseModel
	{
		TModel model = null;
		if (reply.connected)
		{
			if (!string.IsNullOrEmpty(reply.token))
			{
				m_Token = reply.token;
			}
			model = Activator.CreateInstance<TModel>();
			if (!model.SkipResponse)
			{
				try
				{
					model = JsonConvert.DeserializeObject<TModel>(reply.body) ?? Activator.CreateInstance<TModel>();
				}
				catch (JsonException e)
				{
					Debug.LogError("NetworkManager: bad reply: " + e.Message);
					model = null;
				}
			}
		}
		if (model == null)
		{
			model = Activator.CreateInstance<TModel>();
			model.Error = Error.ERR_CONNECT_FAILED;
			return model;
		}
		model.Apply();
		return model;
	}

	private Task<Reply> Post(string url, string body, string hashKey)
	{
		var message = new HttpRequestMessage(HttpMethod.Post, url);
		message.Content = new StringContent(body, Encoding.UTF8, "application/json");
		if (!string.IsNullOrEmpty(m_Token))
		{
			message.Headers.Add(TOKEN_HEADER, m_Token);
		}
		if (!string.IsNullOrEmpty(m_TokenTemp))
		{
			message.Headers.Add(ACCOUNT_TOKEN_HEADER, m_TokenTemp);
		}
		if (!string.IsNullOrEmpty(hashKey))
		{
			message.Headers.Add(HASH_HEADER, Md5(body + hashKey));
		}
		return Send(message);
	}

	private static async Task<Reply> Send(HttpRequestMessage message)
	{
		var reply = new Reply();
		try
		{
			using (HttpResponseMessage response = await s_Client.SendAsync(message).ConfigureAwait(false))
			{
				reply.body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				reply.connected = response.IsSuccessStatusCode;
				System.Collections.Generic.IEnumerable<string> tokens;
				if (response.Headers.TryGetValues(TOKEN_HEADER, out tokens))
				{
					foreach (string t in tokens)
					{
						reply.token = t;
					}
				}
			}
		}
		catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
		{
			reply.connected = false;
		}
		return reply;
	}

	private static string Md5(string text)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		var sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	// ---- session ----

	/// <summary>Leaves the web session: its cookies are dropped. The sign-in token stays, so the player keeps their session across each out-game start.</summary>
	public void LeaveSession()
	{
		foreach (Cookie cookie in s_Cookies.GetCookies(new Uri(APP_HOST)))
		{
			cookie.Expired = true;
		}
	}

	/// <summary>"pt=value" of the server's pt cookie, for the web view; empty when there is none.</summary>
	public string GetPtCookieValue()
	{
		foreach (Cookie cookie in s_Cookies.GetCookies(new Uri(APP_HOST)))
		{
			if (cookie.Name == PT_COOKIE_NAME && !cookie.Expired)
			{
				return cookie.Name + "=" + cookie.Value;
			}
		}
		return string.Empty;
	}

	// ---- download cache ----

	/// <summary>Folder of downloaded assets.</summary>
	public static string CacheDirectory
	{
		get { return Path.Combine(Application.temporaryCachePath, "assets"); }
	}

	/// <summary>Folder that older versions of the game downloaded into.</summary>
	public static string OldCacheDirectory
	{
		get { return Path.Combine(Application.temporaryCachePath, "UnityCache"); }
	}

	public static bool HasOldCacheDirectory
	{
		get { return Directory.Exists(OldCacheDirectory); }
	}

	public static bool IsCached(string path)
	{
		return File.Exists(Path.Combine(CacheDirectory, path));
	}

	public static void RemoveCache(string path)
	{
		string file = Path.Combine(CacheDirectory, path);
		if (File.Exists(file))
		{
			File.Delete(file);
		}
	}
}
