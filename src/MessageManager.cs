using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's message table: id to display text, read once from Resources/Data/message.txt
/// (one "ID&lt;TAB&gt;text" entry a line, "\n" for a line break). Server error names can be listed in the
/// same table; an id that has no entry shows as its own name.
/// </summary>
public class MessageManager : Singleton<MessageManager>
{
	private const string MESSAGE_TABLE_PATH = "Data/message";

	private Dictionary<string, string> m_Messages;

	public string GetMessage(Message.Common_msg id)
	{
		return GetText(id.ToString());
	}

	/// <summary>
	/// Text for a server error: the table entry under the error's name, else a line naming the error.
	/// </summary>
	public string GetErrorMessage(App.Network.Error error)
	{
		string key = error.ToString();
		if (Messages.ContainsKey(key))
		{
			return Messages[key];
		}
		return string.Format("An error occurred. ({0})", key);
	}

	private string GetText(string key)
	{
		string text;
		if (Messages.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	private Dictionary<string, string> Messages
	{
		get
		{
			if (m_Messages == null)
			{
				m_Messages = new Dictionary<string, string>();
				TextAsset table = Resources.Load<TextAsset>(MESSAGE_TABLE_PATH);
				if (table != null)
				{
					foreach (string raw in table.text.Split('\n'))
					{
						string line = raw.TrimEnd('\r');
						if (line.Length == 0 || line[0] == '#') continue;
						int tab = line.IndexOf('\t');
						if (tab <= 0) continue;
						m_Messages[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
					}
				}
			}
			return m_Messages;
		}
	}
}
