using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Game.Tests
{
	/// <summary>
	/// A second game client: the host program in a process of its own (the game's singletons allow one
	/// client a process), signed in as another player, against the test's server stand-in. It takes host
	/// commands on its standard input; Do returns what they printed.
	/// </summary>
	public sealed class SecondClient : IDisposable
	{
		readonly Process m_Process;
		readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
		readonly string m_Prefs = Path.GetTempFileName();
		int m_Mark;

		public SecondClient(string playerId)
		{
			var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.Environment["SIGNIN_LOCAL_ID"] = playerId;
			info.Environment["PLAYERPREFS_FILE"] = m_Prefs;
			File.WriteAllText(m_Prefs, "{}");
			m_Process = Process.Start(info);
			m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) m_Lines.Add(e.Data); };
			m_Process.ErrorDataReceived += (s, e) => { };
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
		}

		/// <summary>Runs host commands and returns their output.</summary>
		public string Do(params string[] lines)
		{
			string mark = "#done " + (++m_Mark);
			foreach (var line in lines) m_Process.StandardInput.WriteLine(line);
			m_Process.StandardInput.WriteLine("echo " + mark);
			m_Process.StandardInput.Flush();
			var output = new StringBuilder();
			string got;
			while (m_Lines.TryTake(out got, TimeSpan.FromSeconds(120)) && got != mark) output.AppendLine(got);
			return output.ToString();
		}

		public string Screen()
		{
			return Do("screen");
		}

		/// <summary>Runs frames (wait steps of ten) until the screen shows text, or gives up; true when shown.</summary>
		public bool WaitFor(string text, int frames = 300)
		{
			for (int i = 0; i < frames; i += 10)
			{
				if (Screen().Contains(text)) return true;
				Do("wait 10");
			}
			return Screen().Contains(text);
		}

		public void Dispose()
		{
			try
			{
				m_Process.StandardInput.WriteLine("quit");
				m_Process.StandardInput.Close();
				if (!m_Process.WaitForExit(5000)) m_Process.Kill();
			}
			catch (InvalidOperationException) { }
			m_Process.Dispose();
			File.Delete(m_Prefs);
		}
	}
}
