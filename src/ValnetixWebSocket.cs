using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The game's realtime client: one WebSocket to the co-op relay for the room the player is in.
/// Text messages arrive on a background task and are handed to the game on the frame loop, in
/// order, through the CoopOperationQueue on this object.
/// The relay's address is the GAME_RELAY_URL setting.
/// </summary>
public class ValnetixWebSocket : Singleton<ValnetixWebSocket>
{
	public const string RelayUrlSetting = "GAME_RELAY_URL";

	private ClientWebSocket m_Socket;
	private Task m_Sending = Task.CompletedTask;
	private OperationQueue m_Queue;

	public static string RelayUrl
	{
		get { return Environment.GetEnvironmentVariable(RelayUrlSetting); }
	}

	protected override void Awake()
	{
		base.Awake();
		m_Queue = gameObject.AddComponent<CoopOperationQueue>();
	}

	/// <summary>
	/// Opens the connection for a room, closing any earlier one. onConnected gets whether it
	/// opened; then each message goes to onMessage, and onClosed runs once when the relay or the
	/// network ends the connection (not after Close).
	/// </summary>
	public void Connect(string roomId, Action<bool> onConnected, Action<string> onMessage, Action onClosed)
	{
		Close();

		var socket = new ClientWebSocket();
		m_Socket = socket;
		var uri = new Uri(RelayUrl + "?room=" + Uri.EscapeDataString(roomId));
		Task opened = socket.ConnectAsync(uri, CancellationToken.None).ContinueWith(t =>
		{
			bool ok = t.Status == TaskStatus.RanToCompletion;
			m_Queue.Enqueue(() =>
			{
				if (socket == m_Socket)
				{
					onConnected(ok);
				}
			});
			if (ok)
			{
				Task.Run(() => Receive(socket, onMessage, onClosed));
			}
		});
		// The next frame waits for the handshake, so runs do not depend on its timing.
		FrameLoop.TrackWork(opened);
	}

	public bool IsConnected()
	{
		return m_Socket != null && m_Socket.State == WebSocketState.Open;
	}

	/// <summary>
	/// Sends one text message after the ones before it. Dropped when not connected.
	/// </summary>
	public void Send(string message)
	{
		if (!IsConnected())
		{
			return;
		}
		ClientWebSocket socket = m_Socket;
		var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(message));
		Task before = m_Sending;
		m_Sending = Task.Run(async () =>
		{
			await before;
			try
			{
				await socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
			}
			catch (WebSocketException)
			{
				// The receive side reports the lost connection.
			}
			catch (ObjectDisposedException)
			{
			}
		});
		FrameLoop.TrackWork(m_Sending);
	}

	/// <summary>
	/// Ends the connection after what was already sent.
	/// </summary>
	public void Close()
	{
		ClientWebSocket socket = m_Socket;
		if (socket == null)
		{
			return;
		}
		m_Socket = null;
		Task before = m_Sending;
		m_Sending = Task.Run(async () =>
		{
			await before;
			try
			{
				await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
			}
			catch (WebSocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		});
		FrameLoop.TrackWork(m_Sending);
	}

	private async Task Receive(ClientWebSocket socket, Action<string> onMessage, Action onClosed)
	{
		var buffer = new byte[16 * 1024];
		try
		{
			while (socket.State == WebSocketState.Open)
			{
				var message = new MemoryStream();
				WebSocketReceiveResult result;
				do
				{
					result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					message.Write(buffer, 0, result.Count);
				} while (!result.EndOfMessage);

				if (result.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				string messageText = Encoding.UTF8.GetString(message.ToArray());
				m_Queue.Enqueue(() =>
				{
					if (socket == m_Socket)
					{
						onMessage(messageText);
					}
				});
			}
		}
		catch (WebSocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		m_Queue.Enqueue(() =>
		{
			if (socket == m_Socket)
			{
				m_Socket = null;
				onClosed();
			}
		});
		socket.Dispose();
	}

	protected override void OnDestroy()
	{
		Close();
		base.OnDestroy();
	}
}
