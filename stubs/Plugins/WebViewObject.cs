// Stand-in for the unity-webview plug-in's WebViewObject: with no screen there is no page to show, so it records what the game asks of it and passes the page's messages back.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A web view. It records the URLs loaded, cookies, visibility, margins and JavaScript evaluated;
/// the host program plays the page's side through CallFromJS.
/// </summary>
public partial class WebViewObject : MonoBehaviour
{
	/// <summary>Called when the component is destroyed.</summary>
	public Action m_OnDestroy;

	Action<string> m_Callback;
	readonly Dictionary<string, Dictionary<string, string>> m_Cookies = new Dictionary<string, Dictionary<string, string>>();
	readonly List<string> m_LoadedUrls = new List<string>();
	readonly List<string> m_EvaluatedJS = new List<string>();

	/// <summary>Every URL loaded, in order.</summary>
	public IList<string> LoadedUrls { get { return m_LoadedUrls.AsReadOnly(); } }
	/// <summary>Every script evaluated, in order.</summary>
	public IList<string> EvaluatedJS { get { return m_EvaluatedJS.AsReadOnly(); } }
	public bool Visible { get; private set; }
	/// <summary>Margins in pixels: x left, y top, width right, height bottom.</summary>
	public Rect Margins { get; private set; }

	/// <summary>Sets up the view; the callback receives the messages the page sends.</summary>
	public void Init(Action<string> cb) { m_Callback = cb; }

	public void LoadURL(string url) { m_LoadedUrls.Add(url); }
	public void EvaluateJS(string js) { m_EvaluatedJS.Add(js); }
	public void SetVisibility(bool v) { Visible = v; }
	public void SetMargins(int left, int top, int right, int bottom) { Margins = new Rect(left, top, right, bottom); }

	public void SetCookie(string host, string key, string value)
	{
		if (!m_Cookies.TryGetValue(host, out var jar)) m_Cookies[host] = jar = new Dictionary<string, string>();
		jar[key] = value;
	}
	public void DeleteAllCookie() { m_Cookies.Clear(); }
	/// <summary>The cookie set for the host under the key, or null.</summary>
	public string GetCookie(string host, string key)
	{
		return m_Cookies.TryGetValue(host, out var jar) && jar.TryGetValue(key, out var value) ? value : null;
	}

	/// <summary>A message from the page's script to the game: passed to the Init callback.</summary>
	public void CallFromJS(string message)
	{
		if (m_Callback != null) m_Callback(message);
	}

	void OnDestroy()
	{
		if (m_OnDestroy != null) m_OnDestroy();
	}
}
