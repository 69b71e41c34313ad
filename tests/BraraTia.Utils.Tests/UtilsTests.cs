using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            Socket server = listener.AcceptSocket();
            listener.Stop();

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

        private class AgentRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private string agent;
            public AgentRequest(string agent) : base("/", Path.GetTempPath(), "flow.aspx", "a=1&b=&c", TextWriter.Null) { this.agent = agent; }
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
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            FileHelper.CopyFile(a, Path.Combine(dir, "sub"));
            Assert.Equal(3, FileHelper.GetFilesCount(dir));
            Assert.Equal(3, FileHelper.DeleteFiles(dir, true));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }
    }
}
