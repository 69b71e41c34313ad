using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using BraraTia.Utils;
using Xunit;

namespace BraraTia.Utils.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void DesEncryptsAndDecryptsText()
        {
            string secret = CryptoHelper.DesEncrypt("Select * From Form_List", "0x1a2b3c");
            Assert.NotEqual("Select * From Form_List", secret);
            Assert.Equal("Select * From Form_List", CryptoHelper.DesDecrypt(secret, "0x1a2b3c"));
        }

        [Fact]
        public void DesEncryptsAndDecryptsFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string plain = Path.Combine(dir, "a.txt"), secret = Path.Combine(dir, "a.des"), back = Path.Combine(dir, "b.txt");
            File.WriteAllText(plain, "流程数据 flow data");
            Assert.True(CryptoHelper.DesEncryptFile(plain, secret, "0x1a2b3c"));
            Assert.False(FileHelper.IsSameFile(plain, secret));
            Assert.True(CryptoHelper.DesDecryptFile(secret, back, "0x1a2b3c"));
            Assert.True(FileHelper.IsSameFile(plain, back));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void KmpSearchFindsFromStartPositionAndIgnoresCase()
        {
            Assert.Equal(6, StringHelper.IndexOf("abcabcababcabd", "ababcabd"));
            Assert.Equal(3, StringHelper.IndexOf("abcabc", "abc", 1));
            Assert.Equal(-1, StringHelper.IndexOf("abcabc", "ABC"));
            Assert.Equal(0, StringHelper.IndexOf("abcabc", "ABC", true));
            Assert.Equal(-1, StringHelper.IndexOf("abc", "c", 3));
            Assert.Equal("b", StringHelper.Mid("[a]<b>", "<", ">"));
            Assert.Equal("ab", StringHelper.Mid("ab>c", null, ">"));
        }

        [Fact]
        public void MarkedSpansAreRemovedUpToTheEnd()
        {
            Assert.Equal("a", StringHelper.Remove("a<b><c>", "<", ">"));
            Assert.Equal("a", StringHelper.Remove("a<b><c>", "<", ">", false));
            Assert.Equal("x\ny", StringHelper.Remove("x<a\nb>y<c>", "<", ">", true).Replace("\r", ""));
            Assert.Equal("", StringHelper.Replace("", "a", "b"));
        }

        [Fact]
        public void SplitGrowsItsBufferPastTwentyPieces()
        {
            string[] parts = StringHelper.Split("0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,", ",", -1, false);
            Assert.Equal(26, parts.Length);
            Assert.Equal("24", parts[24]);
            Assert.Equal("", parts[25]);
            Assert.Equal("a b", StringHelper.Formal("  a   b  "));
            Assert.Equal("a,b", StringHelper.LinkString(",", "a", "", "b"));
        }

        [Fact]
        public void RandomStringsKeepToTheirCharacterType()
        {
            Assert.Matches("^[0-9]{12}$", StringHelper.GetRandomString(12, CharacterType.Number));
            Assert.Matches("^[A-Z]{12}$", StringHelper.GetRandomString(12, CharacterType.UpperCase));
        }

        [Fact]
        public void PinyinOfGb2312Characters()
        {
            Assert.Equal("ZGkh-1", SpellHelper.GetFirstLetters("中国kh-1"));
            Assert.Equal("zhong guo shang hai a zuo", SpellHelper.ToSpell("中国上海啊座"));
            Assert.Equal("bei jing 2", SpellHelper.ToSpell("北京2"));
            Assert.Equal("<a>\n\t<b>x</b>\n</a>", XmlHelper.FormalXml("<a><b>x</b></a>").Replace("\r", ""));
        }

        [Fact]
        public void GbLengthCountsChineseCharactersTwice()
        {
            Assert.Equal(6, LocalStringHelper.GBStrLen("ab中文"));
            Assert.True(LocalStringHelper.IsCnChar('流'));
            Assert.False(LocalStringHelper.IsCnChar('a'));
            Assert.True(LocalStringHelper.IsCnString("工作流"));
            Assert.False(LocalStringHelper.IsCnString("工作flow"));
        }

        [Fact]
        public void WidthConversionPairsAsciiWithFullWidthForms()
        {
            Assert.Equal("ａ\u3000Ｚ～é中", LocalStringHelper.ToSBC("a Z~é中"));
            Assert.Equal("a Z~ｱ中", LocalStringHelper.ToDBC("ａ\u3000Ｚ～ｱ中"));
        }

        [Fact]
        public void AmountsAreWrittenInChineseCapitals()
        {
            Assert.Equal("零", LocalStringHelper.FormatNumber(0, 0));
            Assert.Equal("负壹萬零伍", LocalStringHelper.FormatNumber(-10005, 0));
            Assert.Equal("壹億零伍佰萬", LocalStringHelper.FormatNumber(105000000, 0));
            Assert.Equal("壹億伍仟萬", LocalStringHelper.FormatNumber(150000000, 0));
            Assert.Equal("壹拾贰圆叁角伍分", LocalStringHelper.FormatCurrency(12.35, 0));
            Assert.Equal("贰圆", LocalStringHelper.FormatCurrency(1.999, 0));
            Assert.Equal("负叁圆伍角", LocalStringHelper.FormatCurrency(-3.5, 0));
        }

        [Fact]
        public void TypeConversionsFallBackToTheDefault()
        {
            Assert.Equal(12, TypeHelper.ConvertToInt("12", 0));
            Assert.Equal(-1, TypeHelper.ConvertToInt("12a", -1));
            Assert.True(TypeHelper.ConvertToBool("True", false));
            Assert.True(TypeHelper.IsDecimal("1.5"));
            Assert.False(TypeHelper.IsInteger("1.5"));
            Assert.Equal(20261214, TypeHelper.YmdToInt(new DateTime(2026, 12, 14)));
            Assert.Equal(new DateTime(2026, 12, 14), TypeHelper.IntToYmd(20261214));
        }

        [Fact]
        public void IdNumbersAreChecked()
        {
            Assert.Equal(IdCheckResult.ID_OK, IDChecker.CheckCode("11010519491231002X"));
            Assert.Equal(IdCheckResult.ID_OK, IDChecker.CheckCode("110105201506070019"));
            Assert.Equal(IdCheckResult.BIRTH_CODE_ERROR, IDChecker.CheckCode("110105209901010012"));
            Assert.Equal(IdCheckResult.CHECK_CODE_ERROR, IDChecker.CheckCode("110105194912310021"));
            Assert.Equal(IdCheckResult.ADD_CODE_ERROR, IDChecker.CheckCode("99010519491231002X"));
            Assert.Equal(IdCheckResult.BIRTH_CODE_ERROR, IDChecker.CheckCode("11010519491331002X"));
            Assert.Equal(IdCheckResult.SERIAL_ERROR, IDChecker.CheckCode("11010519491231000X"));
            Assert.Equal(IdCheckResult.LENGTH_ERROR, new ValidateHelper().CheckId("110105"));
        }

        [Fact]
        public void ArithmeticExpressionsAreEvaluated()
        {
            Assert.Equal(14, MathHelper.Eval("2+3*4"));
            Assert.Equal(20, MathHelper.Eval("(2+3)*4"));
            Assert.Equal(2.5, MathHelper.Eval("10/4"));
        }

        [Fact]
        public void SocketSenderDeliversToSocketReceiver()
        {
            Socket[] pair = ConnectedPair();
            Socket client = pair[0], server = pair[1];

            SocketSender sender = new SocketSender(client);
            sender.ThreadMode = false;
            sender.ByteEncode = Encoding.UTF8;
            sender.Send("审批 ok");
            Assert.Equal(Encoding.UTF8.GetByteCount("审批 ok"), sender.BytesSent);

            SocketReceiver receiver = new SocketReceiver(server);
            receiver.ByteEncode = Encoding.UTF8;
            receiver.TimeOut = 5000;
            receiver.PersistRunning = false;
            string got = null;
            receiver.DataArrival += delegate(object s, SocketReceiver.ReceiveEventArgs e) { got = e.Message; };
            receiver.Start();
            Assert.Equal("审批 ok", got);
            Assert.Equal("审批 ok", receiver.ReceivedMessage);
            sender.Dispose();
            receiver.Dispose();
        }

        private static Socket[] ConnectedPair()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            Socket server = listener.AcceptSocket();
            listener.Stop();
            return new Socket[] { client, server };
        }

        private static string ReadAll(Socket socket, int count)
        {
            byte[] data = new byte[count];
            int read = 0, n;
            socket.ReceiveTimeout = 5000;
            while (read < count && (n = socket.Receive(data, read, count - read, SocketFlags.None)) > 0)
                read += n;
            return Encoding.UTF8.GetString(data, 0, read);
        }

        [Fact]
        public void SocketSenderSendsEachDataOnce()
        {
            Socket[] pair = ConnectedPair();
            SocketSender sender = new SocketSender(pair[0]);
            sender.ByteEncode = Encoding.UTF8;
            sender.Send("A");
            sender.Send("B");
            char[] got = ReadAll(pair[1], 2).ToCharArray();
            Array.Sort(got);
            Assert.Equal("AB", new string(got));

            // A blocking send that outlasts its timeout returns, and its data goes out once.
            byte[] big = new byte[32 << 20];
            sender.ThreadMode = false;
            sender.TimeOut = 100;
            Assert.True(Task.Run(() => sender.Send(big)).Wait(10000));
            Assert.Equal(big.Length, ReadAll(pair[1], big.Length).Length);
            Thread.Sleep(300);
            Assert.Equal(0, pair[1].Available);
            sender.Dispose();
            pair[1].Close();
        }

        [Fact]
        public void SocketReceiverHandsOnWhatArrives()
        {
            Socket[] pair = ConnectedPair();
            SocketReceiver bytes = new SocketReceiver(pair[1], 1024, SocketReceiver.ReceiveMode.Byte);
            bytes.PersistRunning = false;
            pair[0].Send(new byte[] { 1, 2, 3 });
            bytes.Start();
            Assert.Equal(new byte[] { 1, 2, 3 }, bytes.ReceivedBytes);

            // A character split across two reads of four bytes each.
            SocketReceiver text = new SocketReceiver(pair[1], 4);
            text.ByteEncode = Encoding.UTF8;
            string got = "";
            text.DataArrival += delegate(object s, SocketReceiver.ReceiveEventArgs e) { got += e.Message; };
            pair[0].Send(Encoding.UTF8.GetBytes("审批流程"));
            pair[0].Shutdown(SocketShutdown.Send);
            text.Start();
            Assert.Equal("审批流程", got);

            // An idle connection with a timeout keeps one receive, so nothing arrives after Start ends.
            pair = ConnectedPair();
            SocketReceiver timed = new SocketReceiver(pair[1]);
            timed.TimeOut = 100;
            timed.PersistRunning = false;
            int arrivals = 0;
            timed.DataArrival += delegate(object s, SocketReceiver.ReceiveEventArgs e) { arrivals++; };
            Task run = Task.Run(() => timed.Start());
            Thread.Sleep(600);
            pair[0].Send(new byte[] { 65 });
            Assert.True(run.Wait(5000));
            pair[0].Send(new byte[] { 66 });
            Thread.Sleep(300);
            Assert.Equal(1, arrivals);
            timed.Dispose();
            pair[0].Close();
        }

        [Fact]
        public void SocketListenerGoesOnAfterAFailedHandlerAndStops()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            SocketListener listener = new SocketListener(port);
            int accepted = 0, stopped = 0;
            listener.Connect += delegate(object s, SocketListener.ListenerEventArgs e)
            {
                e.Handler.Close();
                if (Interlocked.Increment(ref accepted) == 1)
                    throw new InvalidOperationException();
            };
            listener.ListenerStopped += delegate { Interlocked.Increment(ref stopped); };
            listener.RunThread();
            IPAddress address = Array.Find(Dns.GetHostEntry(Dns.GetHostName()).AddressList, a => a.AddressFamily == AddressFamily.InterNetwork);
            for (int i = 1; i <= 2; i++)
            {
                new TcpClient().Connect(address, port);
                for (int wait = 0; wait < 50 && accepted < i; wait++)
                    Thread.Sleep(100);
                Assert.Equal(i, accepted);
            }
            listener.Stop();
            Thread.Sleep(300);
            Assert.Throws<SocketException>(() => new TcpClient().Connect(address, port));
            Assert.Equal(1, stopped);
            listener.Dispose();
        }

        private class AgentRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private string agent;
            private int port = 80;
            public AgentRequest(string agent) : base("/", Path.GetTempPath(), "flow.aspx", "a=1&b=&c", TextWriter.Null) { this.agent = agent; }
            public AgentRequest(string app, int port) : base(app, Path.GetTempPath(), "flow.aspx", "", TextWriter.Null) { this.port = port; }
            public override int GetLocalPort() { return port; }
            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderUserAgent ? agent : base.GetKnownRequestHeader(index);
            }
        }

        [Fact]
        public void HttpHelperReadsTheRequestAndQuery()
        {
            HttpRequest request = new HttpContext(new AgentRequest("Mozilla/5.0 Konqueror/3.5")).Request;
            Assert.Equal(ClientBrowserType.Konqueror, HttpHelper.DetermineBrowser(request));
            var query = HttpHelper.ParseUrlQuery("?" + request.Url.Query.TrimStart('?') + "&A=2");
            Assert.Equal("1", query["a"]);
            Assert.Equal("", query["b"]);
            Assert.True(query.ContainsKey("c"));
            Assert.True(HttpHelper.ParseUrlQuery("a&&a&").ContainsKey("a"));
            HttpContext.Current = new HttpContext(new AgentRequest("/app", 8080));
            Assert.Equal("http://127.0.0.1:8080/app/", HttpHelper.GetUrlRoot());
            HttpContext.Current = null;
            Assert.Equal("#FF0000", HttpHelper.ToHtmlColor(System.Drawing.Color.Red));
            Assert.True(HttpHelper.IsValidMail("admin@example.com"));
            Assert.False(HttpHelper.IsValidMail("admin"));
        }

        [Fact]
        public void PagesAreReadInTheirDeclaredCharsetAndAddressesGiveTheirExtension()
        {
            Assert.Equal("utf-8", HttpHelper.EstimateEncoding("<meta charset=\"utf-8\">"));
            string page = "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\" />\n<p>审批流程</p>";
            Assert.Equal("gb2312", HttpHelper.EstimateEncoding(page));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".htm");
            File.WriteAllBytes(file, Encoding.GetEncoding("gb2312").GetBytes(page));
            Assert.Equal(page, HttpHelper.GetLocalPage(file, Encoding.UTF8, true));
            File.Delete(file);

            Assert.Equal("", HttpHelper.GetUrlFileExtension("http://www.a.com/page"));
            Assert.Equal("", HttpHelper.GetUrlFileExtension("http://www.a.com"));
            Assert.Equal("aspx", HttpHelper.GetUrlFileExtension("http://www.a.com/list.aspx?id=1"));
            Assert.Equal("aspx", HttpHelper.GetUrlFileExtension("x/y.aspx"));
            Assert.Equal("aspx", HttpHelper.GetUrlFileExtension("http://www.a.com/list.aspx?file=a.txt"));
            Assert.True(HttpHelper.IsValidUrl("https://www.a.com/list.aspx"));
            Assert.False(HttpHelper.IsValidUrl("see http://www.a.com"));
        }

        [Fact]
        public void IndexPermissionSetsAndClearsBits()
        {
            IndexPermission p = new IndexPermission("0000");
            p.Add(2);
            Assert.Equal("0010", p.Value);
            Assert.True(p.CanDo(2));
            p.Remove(2);
            p.Add(9);
            Assert.Equal("0000", p.Value);
            Assert.False(p.CanDo(-1));
        }

        [Fact]
        public void FileHelperWritesCopiesAndCounts()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.txt");
            FileHelper.CreateTextFile(a, "中文内容");
            FileHelper.CopyFile(a, Path.Combine(dir, "b.txt"));
            Assert.Equal(2, FileHelper.GetFilesCount(dir));
            Assert.Equal(File.ReadAllBytes(a), FileHelper.GetFileBytes(Path.Combine(dir, "b.txt")));
            // A file that is open for reading elsewhere is read and compared.
            using (new FileStream(a, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal(File.ReadAllBytes(a), FileHelper.GetFileBytes(a));
                Assert.True(FileHelper.IsSameFile(a, Path.Combine(dir, "b.txt")));
            }
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            FileHelper.CopyFile(a, Path.Combine(dir, "sub"));
            Assert.Equal(3, FileHelper.GetFilesCount(dir));
            Assert.Equal(3, FileHelper.DeleteFiles(dir, true));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }
    }
}
