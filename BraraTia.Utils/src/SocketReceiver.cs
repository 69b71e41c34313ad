/*
 * Receives data from one connected socket, one asynchronous read at a time. Start loops: it issues
 * a BeginReceive and then blocks on ReceiverDone until ReceiveCallback sets it. ReceiveCallback
 * decodes the bytes to text or copies them, depending on the mode fixed at construction, then
 * raises DataArrival. Running, Disposed, ReceiverDone and the decoder are shared between the loop
 * and the callback. RunThread runs Start on its own thread, while a direct Start call blocks its
 * caller until a disconnect, a zero-byte read, Stop, Pause or Dispose ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Threading;

namespace BraraTia.Utils
{
	#region SocketReceiver class

	public class SocketReceiver : IDisposable
	{
		#region Delegate

		public delegate void DataArrivalEventHandler(object sender, ReceiveEventArgs e);

		#endregion

		#region EventArgs class

		/// <summary>
		/// Only one payload is filled: string mode sets Message and leaves Data null, and byte mode
		/// sets Data and leaves Message as "".
		/// </summary>
		public class ReceiveEventArgs : EventArgs
		{
			public byte[] Data = null;
			public Socket Handler = null;
			public string Message = "";

			#region Constuctor

			public ReceiveEventArgs(Socket Handler, string Message)
			{
				this.Handler = Handler;
				this.Message = Message;
			}

			public ReceiveEventArgs(Socket Handler, byte[] Data)
			{
				this.Handler = Handler;
				this.Data = Data;
			}
			#endregion
		}
		#endregion

		#region StateObject class

		/// <summary>
		/// A new one is built for each read and reaches ReceiveCallback through AsyncState,
		/// carrying that read's buffer and socket.
		/// </summary>
		private class StateObject
		{
			public byte[] Buffer = null;
			public StringBuilder Message = null;
			public Socket Handler = null;
		}

		#endregion

		#region public Enum

		public enum ReceiveMode { String, Byte }

		#endregion
		
		#region public Event

		public event DataArrivalEventHandler DataArrival;


		#endregion

		#region public Property

		public int BufferSize
		{
			get
			{
				return _BufferSize;
			}
			set
			{
				_BufferSize = value;
			}
		}
		/// <summary>
		/// Set only by the constructor; it picks the branch taken in ReceiveCallback.
		/// </summary>
		private ReceiveMode Mode
		{
			get
			{
				return _Mode;
			}
		}
		/// <summary>
		/// Holds the text of the latest read only, because each read's builder is emptied after
		/// use.
		/// </summary>
		public string ReceivedMessage
		{
			get
			{
				return receivedMessage;
			}
		}
		public byte[] ReceivedBytes
		{
			get
			{
				return receivedBytes;
			}
		}
		/// <summary>
		/// When false, ReceiveCallback calls Stop after the first read; RunThread sets it back to
		/// true.
		/// </summary>
		public bool PersistRunning
		{
			get
			{
				return persistRunning;
			}
			set
			{
				persistRunning = value;
			}
		}
		/// <summary>
		/// Negative values are ignored, and 0 means wait without limit. RunThread resets it to 0,
		/// but the loop reads it on every pass, so a value set afterwards still applies.
		/// </summary>
		public int TimeOut
		{
			get
			{
				return timeOut;
			}
			set
			{
				if (value >= 0)
				{
					timeOut = value;
				}
			}
		}
		public string LastExceptionMessage
		{
			get
			{
				return lastExceptionMessage;
			}
		}
		#endregion

		#region private Property

		/// <summary>
		/// The one-argument constructor passes 1024, so this value stays only when a size of zero
		/// or less is given; for example, new SocketReceiver(s, 0) reads 10240 bytes at a time.
		/// </summary>
		private int _BufferSize = 10240;
		private bool Running = false;
		private string receivedMessage = "";
		private byte[] receivedBytes = null;
		private bool persistRunning = true;
		private Socket receiver = null;
		private ManualResetEvent ReceiverDone = null;
		private string lastExceptionMessage = "";
		private bool Disposed = false;
		private ReceiveMode _Mode;
		private Decoder decoder = null;

		private int timeOut = 0;
		#endregion

		#region public Encoding

		/// <summary>
		/// The decoder is taken from it once per Start, so a change reaches decoding only on the
		/// next Start.
		/// </summary>
		public Encoding ByteEncode = Encoding.Default;
		#endregion

		#region Thread
		private Thread tReceiver = null;
		#endregion

		#region Constructor

		public SocketReceiver(Socket receiver)
			: this(receiver, 1024, ReceiveMode.String)
		{ }

		public SocketReceiver(Socket receiver, int BufferSize)
			: this(receiver, BufferSize, ReceiveMode.String)
		{ }

		public SocketReceiver(Socket receiver, int BufferSize, ReceiveMode mode)
		{
			this.receiver = receiver;
			if (BufferSize > 0)
			{
				this._BufferSize = BufferSize;
			}
			ReceiverDone = new ManualResetEvent(false);
			this._Mode = mode;
		}
		#endregion

		#region Use Thread run

		public void RunThread()
		{
			// While a thread reference is held, further calls do nothing; Stop clears the
			// reference.
			if (tReceiver == null)
			{
				PersistRunning = true;
				timeOut = 0;
				tReceiver = new Thread(new ThreadStart(Start));
				tReceiver.Start();
			}
		}
		public void Start()
		{
			this.Running = true;
			this.receivedMessage = "";
			this.receivedBytes = null;
			// One decoder for the whole run keeps a character whose bytes span two reads.
			this.decoder = ByteEncode.GetDecoder();
			StateObject state = null;
			while (this.Running == true)
			{
				if (Disposed == true)
				{
					return;
				}
				// Reset before the read, so the Set left by the previous callback does not let the
				// wait below pass at once.
				this.ReceiverDone.Reset();
				state = new StateObject();
				// BufferSize is read on every pass, so a new size applies from the next read.
				state.Buffer = new byte[this.BufferSize];
				state.Handler = this.receiver;
				state.Message = new StringBuilder();

				try
				{
					//判斷remote端的socket連線是否存在                    
					if (this.receiver.Connected == true)
					{
						this.receiver.BeginReceive(state.Buffer, 0, this.BufferSize, SocketFlags.None,
							new AsyncCallback(ReceiveCallback), state);
					}
					else
					{
						this.Stop();
						break;
					}
				}
				catch (Exception ex)
				{
					// The message stays readable through LastExceptionMessage after the receiver
					// is disposed.
					this.lastExceptionMessage = ex.Message;
					Array.Clear(state.Buffer, 0, state.Buffer.Length);
					this.Dispose();
					break;
				}

				// With TimeOut > 0 an idle connection keeps its one pending receive: the wait goes
				// on, looking at Running and Disposed after each TimeOut.
				if (TimeOut > 0)
				{
					while (!ReceiverDone.WaitOne(TimeOut, false) && this.Running && !Disposed) { }
				}
				else
				{
					ReceiverDone.WaitOne();
				}
			}
		}
		/// <summary>
		/// Only Running is cleared: the loop ends after the pending read's callback, and the socket
		/// stays open. The thread reference is kept, so RunThread does nothing afterwards.
		/// </summary>
		public void Pause()
		{
			this.Running = false;
		}
		public void Stop()
		{
			this.Running = false;
			if (tReceiver != null)
			{
				if (tReceiver.ThreadState != ThreadState.Aborted)
				{
					tReceiver.Abort();
				}
				tReceiver = null;
			}
		}
		#endregion

		#region ReceiveCallback

		private void ReceiveCallback(IAsyncResult ar)
		{
			StateObject stateObject = null;
			Socket handler = null;
			int bytesRead = 0;
			byte[] buffer = null;

			// A read that completes after Dispose is neither ended nor reported.
			if (this.Disposed == true)
			{
				this.Running = false;
				return;
			}

			stateObject = ar.AsyncState as StateObject;

			if (stateObject == null)
			{
				if (this.PersistRunning == false)
				{
					this.Stop();
				}
				return;
			}
			else if (stateObject != null)
			{
				handler = stateObject.Handler;
				buffer = stateObject.Buffer;
			}

			if (handler != null)
			{
				try
				{
					// A failed EndReceive disposes the receiver, which closes the socket, wakes the
					// loop and ends it.
					bytesRead = handler.EndReceive(ar);
				}
				catch
				{
					this.Dispose();
					if (this.PersistRunning == false)
					{
						this.Stop();
					}
					return;
				}
			}

			// Zero bytes means the remote side has closed its end, so the loop is stopped.
			if (bytesRead > 0)
			{
				switch (this.Mode)
				{
					case ReceiveMode.String:
						// The run's decoder keeps the first bytes of a character split across two
						// reads until the rest arrives.
						char[] chars = new char[ByteEncode.GetMaxCharCount(bytesRead)];
						stateObject.Message.Append(chars, 0, decoder.GetChars(buffer, 0, bytesRead, chars, 0));
						this.receivedMessage = stateObject.Message.ToString();
						// Emptying the builder means each event carries only this read's text.
						stateObject.Message.Remove(0, stateObject.Message.Length);
						Array.Clear(buffer, 0, this.BufferSize);
						OnDataArrival(handler, this.receivedMessage);
						break;
					case ReceiveMode.Byte:
						// Only the bytesRead bytes that arrived are passed.
						this.receivedBytes = new byte[bytesRead];
						Array.Copy(buffer, this.receivedBytes, bytesRead);
						OnDataArrival(handler, this.receivedBytes);
						break;
				}
			}
			else
			{
				this.Stop();
			}

			if (this.PersistRunning == false)
			{
				this.Stop();
			}
			// Wakes the loop in Start so that it issues the next receive. Dispose may already have
			// closed and cleared the event.
			lock (this)
			{
				if (ReceiverDone != null)
				{
					ReceiverDone.Set();
				}
			}
		}
		#endregion

		#region Fire event

		/// <summary>
		/// Runs on the callback's thread, before ReceiverDone is set, so a slow handler delays the
		/// next read.
		/// </summary>
		protected virtual void OnDataArrival(Socket Handler, string Message)
		{
			if (DataArrival != null)
			{
				DataArrival(this, new ReceiveEventArgs(Handler, Message));
			}
		}
		protected virtual void OnDataArrival(Socket Handler, byte[] Data)
		{
			if (DataArrival != null)
			{
				DataArrival(this, new ReceiveEventArgs(Handler, Data));
			}
		}
		#endregion

		#region Dispose

		public void Dispose()
		{
			// Disposed is set first, so a callback or loop that checks it returns early; Stop then
			// ends the loop thread before the event and socket it uses are released.
			Disposed = true;
			this.Stop();
			lock (this)
			{
				if (ReceiverDone != null)
				{
					// Wakes a Start that was called directly and waits for the callback.
					ReceiverDone.Set();
					ReceiverDone.Close();
					ReceiverDone = null;
				}
			}
			// Shutdown or close errors are swallowed, and the reference is cleared either way.
			if (receiver != null)
			{
				try
				{
					receiver.Shutdown(SocketShutdown.Both);
					receiver.Close();
				}
				catch { }
				receiver = null;
			}
		}
		#endregion
	}
	#endregion
}
