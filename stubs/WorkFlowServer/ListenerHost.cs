// Stand-in for the application server: the ASP.NET side of the host. It listens with HttpListener
// inside the ASP.NET application domain and hands each request to HttpRuntime.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WorkFlowServer
{
    public class ListenerHost : MarshalByRefObject
    {
        private HttpListener listener;

        public override object InitializeLifetimeService() { return null; }

        /// <summary>Starts listening on 127.0.0.1; port 0 takes a free port. Returns the prefix.</summary>
        public string Start(int port, string connectionString, string requestKey, string sqlKey)
        {
            AppDomain.CurrentDomain.SetData("ConnectionString", connectionString);
            AppDomain.CurrentDomain.SetData("RequestKey", requestKey);
            AppDomain.CurrentDomain.SetData("SqlKey", sqlKey);
            if (port == 0)
            {
                System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string prefix = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Thread t = new Thread(Loop);
            t.IsBackground = true;
            t.Start();
            return prefix;
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try { HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context)); }
                    catch (Exception ex) { Console.Error.WriteLine(ex); context.Response.Abort(); }
                });
            }
        }
    }

    /// <summary>An ASP.NET request read from and answered to an HttpListenerContext.</summary>
    public class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly MemoryStream body = new MemoryStream();
        private readonly byte[] entity;

        public ListenerWorkerRequest(HttpListenerContext context)
        {
            this.context = context;
            MemoryStream ms = new MemoryStream();
            context.Request.InputStream.CopyTo(ms);
            entity = ms.ToArray();
        }

        public override string GetUriPath() { return context.Request.Url.AbsolutePath; }
        public override string GetQueryString() { return context.Request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + context.Request.ProtocolVersion; }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return context.Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }
        public override string GetServerName() { return context.Request.Url.Host; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetFilePathTranslated()
        {
            return Path.Combine(HttpRuntime.AppDomainAppPath, GetUriPath().TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }
        public override string GetPathInfo() { return ""; }

        public override string MapPath(string virtualPath)
        {
            string relative = virtualPath.StartsWith(GetAppPath()) ? virtualPath.Substring(GetAppPath().Length) : virtualPath;
            return Path.Combine(HttpRuntime.AppDomainAppPath, relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name) { return context.Request.Headers[name]; }

        public override string[][] GetUnknownRequestHeaders()
        {
            string[][] headers = new string[context.Request.Headers.Count][];
            for (int i = 0; i < headers.Length; i++)
                headers[i] = new string[] { context.Request.Headers.GetKey(i), context.Request.Headers.Get(i) };
            return headers;
        }

        public override byte[] GetPreloadedEntityBody() { return entity; }
        public override int GetPreloadedEntityBodyLength() { return entity.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override int GetTotalEntityBodyLength() { return entity.Length; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            string name = GetKnownResponseHeaderName(index);
            if (name == "Content-Length" || name == "Transfer-Encoding" || name == "Connection")
                return;
            context.Response.Headers[name] = value;
        }

        public override void SendUnknownResponseHeader(string name, string value) { context.Response.Headers[name] = value; }
        public override void SendResponseFromMemory(byte[] data, int length) { body.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream fs = File.OpenRead(filename))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                byte[] buffer = new byte[length < 0 ? fs.Length - offset : length];
                int n = fs.Read(buffer, 0, buffer.Length);
                body.Write(buffer, 0, n);
            }
        }

        /// <summary>
        /// A file given by handle is refused with NotSupportedException, whereas the
        /// HttpWorkerRequest contract writes that file's bytes to the response; only the file-name
        /// overload above is served.
        /// </summary>
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { throw new NotSupportedException(); }
        /// <summary>
        /// Nothing reaches the client here: the response stays in the memory stream until
        /// EndOfRequest, whereas HttpWorkerRequest.FlushResponse is meant to send the pending
        /// response data.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }

        public override void EndOfRequest()
        {
            context.Response.ContentLength64 = body.Length;
            body.WriteTo(context.Response.OutputStream);
            context.Response.OutputStream.Close();
        }
    }
}
