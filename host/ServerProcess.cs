using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Host
{
	/// <summary>The game server stand-in in a process of its own on a free loopback port.</summary>
	public sealed class ServerProcess : IDisposable
	{
		Process m_Process;

		public string Url { get; private set; }

		/// <summary>Starts a server unless GAME_SERVER_URL already names one; points the game at it.</summary>
		public static ServerProcess StartIfNeeded()
		{
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) return null;
			return Start();
		}

		public static ServerProcess Start()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" " + port + " --stdin")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			var p = Process.Start(info);
			p.StandardOutput.ReadLine(); // "listening on ..."
			var s = new ServerProcess { m_Process = p, Url = "http://127.0.0.1:" + port + "/" };
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", s.Url);
			Environment.SetEnvironmentVariable("GAME_RELAY_URL", "ws://127.0.0.1:" + port + "/relay");
			return s;
		}

		/// <summary>A top-level part of the server's player state, as JSON.</summary>
		public string State(string key)
		{
			m_Process.StandardInput.WriteLine("state " + key);
			m_Process.StandardInput.Flush();
			return m_Process.StandardOutput.ReadLine();
		}

		public void Dispose()
		{
			if (m_Process == null) return;
			try { m_Process.StandardInput.Close(); if (!m_Process.WaitForExit(3000)) m_Process.Kill(); }
			catch (InvalidOperationException) { }
			m_Process.Dispose();
			m_Process = null;
		}
	}
}
