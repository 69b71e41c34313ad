using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
namespace BraraTia.Utils
{
    /// <summary>
    /// Listener : Listen an Input (TCP) Socket
    /// </summary>
    public class SocketListener : IDisposable
    {

        /// <summary>
        /// Define event accept connect.
        /// </summary>
        public event ListenerEventHandler Connect;

        /// <summary>
        /// Define event listener stopped.
        /// </summary>
        public event ListenerEventHandler ListenerStopped;

        #region Define Class.
        public class ListenerEventArgs : EventArgs
        {
            private Socket m_Handler;
            public Socket Handler
            {
                get { return m_Handler; }
            }
            public ListenerEventArgs(Socket socket)
            {
                m_Handler = socket;
            }
        }
        public delegate void ListenerEventHandler(Object sender, ListenerEventArgs e);
        #endregion

        #region Private Members
        /// <summary>
        /// Declare thread param.
        /// </summary>
        private ManualResetEvent ListenerEvent;

        /// <summary>
        /// Create Socket Listener
        /// </summary>
        private Socket listener;

        /// <summary>
        /// Listener running flag.
        /// </summary>
        private bool Running;

        /// <summary>
        /// Socket listener disposed flag.
        /// </summary>
        private bool Disposed;
        #endregion

        #region protected Attribute
        /// <summary>
        /// Local listener port
        /// </summary>
        private int m_Port;

        /// <summary>
        /// Current connected
        /// </summary>
        private int m_CurrentConnected;

        /// <summary>
        /// Listener Thread
        /// </summary>
        private Thread tListener;

        #endregion

        #region public Attribute
        /// <summary>
        /// Get Value Listen Port.
        /// </summary>
        public int Port
        {
            get { return m_Port; }
        }

        #region MaxConnect
        private int m_MaxConnect = 500;

        /// <summary>
        /// MaxConnect 
        /// </summary>
        public int MaxConnect
        {
            set
            {
                m_MaxConnect = value;
            }
            get
            {
                return m_MaxConnect;
            }
        }
        #endregion

        /// <summary>
        /// Current Connected
        /// </summary>
        public int CurrentConnected
        {
            get { return m_CurrentConnected; }
        }
        #endregion

        #region Constructor and Destructure

        /// <summary>
        /// Create 
        /// </summary>
        public SocketListener(int Port)
        {
            this.m_Port = Port;
            this.m_CurrentConnected = 0;
            this.ListenerEvent = new ManualResetEvent(false);
            IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
            // Takes the host's first IPv4 address to match the InterNetwork socket below, so the
            // listener binds to that single address rather than to every interface.
            IPAddress ipAddr = Array.Find(ipHost.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork) ?? ipHost.AddressList[0];
            IPEndPoint ipEnd = new IPEndPoint(ipAddr, Port);
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(ipEnd);
            // Up to 100 pending connections can queue in the OS before they are accepted.
            listener.Listen(100);
        }

        ~SocketListener()
        {
            Dispose();
        }
        #endregion

        /// <summary>
        /// Create thread listener
        /// </summary>
        public void RunThread()
        {
            // At most one listener thread per instance; Dispose clears the field.
            if (tListener == null)
            {
                tListener = new Thread(new ThreadStart(Start));
                tListener.Start();
            }
        }

        /// <summary>
        /// Start listener
        /// </summary>
        public void Start()
        {
            Running = true;
            while (Running)
            {
                if (!Disposed)
                {

                    // Reset before posting the accept so that a Set from the previous round cannot
                    // release the wait early. Only one accept is outstanding at a time.
                    ListenerEvent.Reset();
                    listener.BeginAccept(new AsyncCallback(AcceptConnectIn), listener);
                    // Blocks until AcceptConnectIn calls Set.
                    ListenerEvent.WaitOne();

                }
            }// End While
            // Reached once Running turns false, so ListenerStopped fires from the listener thread.
            Stop();
        }// End Start()


        /// <summary>
        /// Stop listener, and reset all even.
        /// </summary>
        public void Stop()
        {
            Running = false;
            // Stop runs again on the listener thread that it wakes; only the first call closes
            // the socket, which ends the pending accept, and raises ListenerStopped.
            Socket stopped = Interlocked.Exchange(ref listener, null);
            if (stopped == null)
                return;
            ListenerEvent.Set();
            stopped.Close();
            // The listening socket is passed here, not a client socket.
            OnListenerStopped(stopped);
        }


        /// <summary>
        /// Runs on a thread-pool thread once a client connects.
        /// </summary>
        private void AcceptConnectIn(IAsyncResult ar)
        {
            // After Dispose the callback returns without calling EndAccept or Set.
            if (Disposed)
                return;
            Socket listener = null;
            Socket handler = null;
            if (ar.AsyncState != null)
            {
                // The listening socket comes from the state passed to BeginAccept.
                listener = ar.AsyncState as Socket;
            }
            try
            {
                try
                {
                    if (listener != null)
                    {
                        handler = listener.EndAccept(ar);
                        // Only one accept is pending at a time, so these increments never run at the
                        // same time. The count covers all accepted sockets since construction or the
                        // last Dispose.
                        m_CurrentConnected++;
                        // Connect handlers run before Set, so the next accept is posted only after
                        // they return.
                        OnListenerAccept(handler);
                    }
                }
                finally
                {
                    // A failed accept or a throwing Connect handler still wakes the listener thread.
                    ListenerEvent.Set();
                }
            }
            catch
            {
            }
        }

        #region Protected Method
        /// <summary>
        /// Method OnListenerAccept
        /// </summary>
        protected virtual void OnListenerAccept(Socket Handler)
        {
            if (Connect != null)
            {
                ListenerEventArgs e = new ListenerEventArgs(Handler);
                Connect(this, e);
            }
        }

        /// <summary>
        /// Method OnListenerStopped();
        /// </summary>
        protected virtual void OnListenerStopped(Socket Handler)
        {
            if (ListenerStopped != null)
            {
                ListenerEventArgs e = new ListenerEventArgs(Handler);
                ListenerStopped(this, e);
            }
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Also called from the finalizer. Every step checks for or tolerates an already-cleared
        /// field, so repeated calls are harmless.
        /// </summary>
        public void Dispose()
        {
            this.Running = false;
            if (tListener != null)
            {
                if (tListener.ThreadState != ThreadState.Aborted)
                    tListener.Abort();
                tListener = null;
            }
            if (ListenerEvent != null)
            {
                ListenerEvent.Close();
                ListenerEvent = null;
            }
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
            m_CurrentConnected = 0;
            Disposed = true;
        }

        #endregion
    }
}
