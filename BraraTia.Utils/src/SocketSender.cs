using System;
using System.Text;
using System.Net.Sockets;
using System.Threading;

namespace BraraTia.Utils
{
	#region SocketSender class

	/// <summary>
	/// Sends a whole byte array with BeginSend, either on a new thread or blocking the caller until
	/// the send finishes.
	/// </summary>
	public class SocketSender : IDisposable
	{
		#region Delegate

		public delegate void SentEventHandler(object sender, int bytesSent);
		#endregion

		#region Event

		public event SentEventHandler Sent;

		#endregion

		#region private Property

		private bool threadMode = true;
		private ManualResetEvent SenderDone = null;
		private Socket sender = null;
		private byte[] Data = null;
		private Thread t = null;
		private bool Running = false;
		private int bytesSent = 0;

		#endregion

		#region public Property

		public bool ThreadMode
		{
			get
			{
				return threadMode;
			}
			set
			{
				threadMode = value;
			}
		}
		public int BytesSent
		{
			get
			{
				return bytesSent;
			}
		}
		private int timeOut = 0;
		public int TimeOut
		{
			get
			{
				return timeOut;
			}
			set
			{
				timeOut = value;
			}
		}
		#endregion

		#region public Encoding

		public Encoding ByteEncode = Encoding.Default;
		#endregion

		#region Constructor

		public SocketSender(Socket sender)
		{
			this.sender = sender;
			SenderDone = new ManualResetEvent(false);
		}
		#endregion

		#region Send

		public void Send(string Message)
		{
			// Empty strings are dropped; no send and no Sent event.
			if (Message == "")
			{
				return;
			}
			Send(ByteEncode.GetBytes(Message));
		}

		public void Send(byte[] Data)
		{
			this.Data = Data;
			bytesSent = 0;
			if (ThreadMode == true)
			{
				if (t != null)
				{
					// Only the reference is dropped; a previous send thread may still be running.
					t = null;
				}
				// Each thread sends its own data, one send at a time, so a second Send neither
				// replaces the first one's data nor shares its SenderDone.
				byte[] data = Data;
				t = new Thread(delegate() { lock (this) { this.Data = data; Send(); } });
				t.Start();
			}
			else
			{
				Running = true;
				// Running is cleared by SendCallback, by empty data or by a timed wait that ends
				// before the callback, so the data is sent once.
				while (Running == true)
				{
					Send();
				}
			}
		}

		private void Send()
		{
			// Null or empty data clears Running so the blocking loop in Send(byte[]) ends.
			if (Data == null || Data.Length < 1)
			{
				Running = false;
				return;
			}

			SenderDone.Reset();

			sender.BeginSend(Data, 0, Data.Length, SocketFlags.None,
				 new AsyncCallback(SendCallback), sender);

			if (TimeOut > 0)
			{
				if (!SenderDone.WaitOne(TimeOut, true))
				{
					Running = false;
				}
			}
			else
			{
				SenderDone.WaitOne();
			}
		}
		private void SendCallback(IAsyncResult ar)
		{
			Socket s = ar.AsyncState as Socket;

			if (s != null)
			{
				// A reset or closed socket fails the send: nothing is counted, and the event is
				// still set below.
				try
				{
					bytesSent = s.EndSend(ar);
					OnSent(bytesSent);
				}
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
			}
			// Cleared in every case, so the blocking loop ends after one completed send.
			Running = false;

			// Dispose may already have closed and cleared the event.
			if (SenderDone != null)
			{
				SenderDone.Set();
			}
		}
		#endregion

		#region Fire event

		protected virtual void OnSent(int bytesSent)
		{
			if (Sent != null)
			{
				Sent(this, bytesSent);
			}
		}
		#endregion

		#region Dispose

		public void Dispose()
		{
			if (SenderDone != null)
			{
				SenderDone.Close();
				SenderDone = null;
			}
			if (sender != null)
			{
				try
				{
					sender.Shutdown(SocketShutdown.Both);
					sender.Close();
				}
				catch { }
				sender = null;
			}

		}
		#endregion
	}
	#endregion
}
