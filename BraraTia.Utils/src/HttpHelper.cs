/*
 * Static helpers, with no instance state, for web pages and HTTP clients: they post and fetch URLs
 * as text or images, read local files with an optional charset re-read, pick apart URLs and query
 * strings, check URL and mail formats, convert colors and font sizes, and sort browsers by user
 * agent. Request-bound members read HttpContext.Current, so they need an active ASP.NET request.
 * The cookie helpers work in pairs: a setter writes a response cookie when CanCookie holds,
 * otherwise a Session entry under a "Cookie-" key. The matching getter tries the request cookie
 * first, then that Session entry.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace BraraTia.Utils
{
    /// <summary>
    /// HttpHelper 允许你检测HTTP请求的信息，如当前请求，客户端信息等
    /// </summary>
    ///
    public class HttpHelper
    {
        /// <summary>
        /// The private constructor stops instantiation; every member is static.
        /// </summary>
        private HttpHelper()
        {
        }

        /// <summary>
        /// Post提交请求
        /// </summary>
        /// <param name="Url">目标Url</param>
        /// <param name="Query">提交数据</param>
        /// <returns>响应返回的文本内容</returns>
        public static string Post(string Url, string Query)
        {
            // GB2312 is used both to encode the posted body and to decode the response text.
            return Post(Url, Query, Encoding.GetEncoding("GB2312"));
        }


        /// <summary>
        /// POST提交请求
        /// </summary>
        /// <param name="Url">目标URL</param>
        /// <param name="Query">提交数据</param>
        /// <param name="EncodeMode">字符保存模式</param>
        /// <returns>响应输出</returns>
        public static string Post(string Url, string Query, Encoding EncodeMode)
        {
            // Declared outside the try so the finally block can reach them.
            WebResponse Response = null;
            WebRequest Request = null;
            try
            {
                //提交请求
                Request = WebRequest.Create(Url);
                Request.Method = "POST";
                Request.ContentType = "application/x-www-form-urlencoded";


                // 简单编码请求数据
                string data;
                StringBuilder sb = new StringBuilder();
                // These separators are copied verbatim, while each run of text between them is
                // URL-encoded on its own. For example, "a=b c&d=1" becomes "a=b+c&d=1", since
                // HttpUtility.UrlEncode turns a space into '+'.
                Char[] splitChar = new Char[] {'?', '=', '&'};
                int index1 = 0, index2;

                if (Query != null)
                {
                    // index1 is the start of the current segment and index2 the next separator.
                    // Trace "k=v": "k" is encoded, then "=" is copied, then index1 becomes 2. No
                    // separator follows, so "v" is encoded and the loop breaks. A query that ends
                    // in a separator exits when index1 reaches Length, with no trailing segment.
                    while (index1 < Query.Length)
                    {
                        index2 = Query.IndexOfAny(splitChar, index1);
                        if (index2 == -1)
                        {
                            data = Query.Substring(index1, Query.Length - index1);
                            sb.Append(HttpUtility.UrlEncode(data, EncodeMode));
                            break;
                        }
                        else
                        {
                            data = Query.Substring(index1, index2 - index1);
                            sb.Append(HttpUtility.UrlEncode(data, EncodeMode));
                            sb.Append(Query.Substring(index2, 1));
                            index1 = index2 + 1;

                        }
                    }

                    // ContentLength must be the byte count of the encoded body, not its character
                    // count, and it is set before the request stream is opened. An empty Query
                    // gives a zero-length buffer.
                    byte[] buffer = EncodeMode.GetBytes(sb.ToString());
                    Request.ContentLength = buffer.Length;
                    Stream RequestStream = Request.GetRequestStream();
                    RequestStream.Write(buffer, 0, buffer.Length);
                    RequestStream.Close();
                }
                else
                {
                    // A null Query still sends a POST, with an empty body.
                    Request.ContentLength = 0;
                }

                //接收响应
                Response = Request.GetResponse();
                Stream ResponseStream = Response.GetResponseStream();
                // The response is decoded with EncodeMode whatever charset the server declares.
                StreamReader sr = new StreamReader(ResponseStream, EncodeMode);
                string text = sr.ReadToEnd();
                sr.Close();
                Response.Close();


                return text;
            }
            catch (Exception e)
            {
                // Any exception is returned as text starting with "Error:" instead of being
                // thrown. That includes the WebException that GetResponse raises for an HTTP error
                // status.
                return "Error:" + e.Message;
            }
            finally
            {
                Response = null;
                Request = null;
            }
        }
        /// <summary>
        /// GET提交请求
        /// </summary>
        /// <param name="Url">目标URL</param>
        /// <returns>响应输出</returns>
        public static string Get(string Url)
        {
            // Encoding.Default is the platform's default encoding, so Get and Post decode with
            // different encodings by default.
            return Get(Url, Encoding.Default);
        }



        /// <summary>
        /// GET提交请求
        /// </summary>
        /// <param name="Url">目标Url</param>
        /// <param name="EncodeMode">字符保存模式</param>
        /// <returns>响应输出</returns>
        public static string Get(string Url, Encoding EncodeMode)
        {
            WebRequest Request = null;
            WebResponse Response = null;
            StreamReader Reader = null;
            try
            {
                // 创建 Request
                Request = WebRequest.Create(Url);

                // 获取 Response
                Response = Request.GetResponse();
                // No Method is set, so an HTTP WebRequest sends GET.
                Reader = new StreamReader(Response.GetResponseStream(), EncodeMode);
                string text = Reader.ReadToEnd();
                Reader.Close();
                Response.Close();
                return text;
            }
            catch (Exception e)
            {
                return "Error:" + e.Message;
            }
            finally
            {
                Request = null;
                Response = null;
            }
        }

        /// <summary>
        /// 返回一个本地文件的内容，支持检测文件编码集
        /// </summary>
        /// <param name="PageFile">文件名</param>
        /// <param name="encoding">编码</param>
        /// <returns>内容</returns>
        public static string GetLocalPage(string PageFile, Encoding encoding)
        {
            // Detection is off, so the file is decoded only with the given encoding.
            return GetLocalPage(PageFile, encoding, false);
        }
        /// <summary>
        /// 返回一个本地文件的内容，支持检测文件编码集
        /// </summary>
        /// <param name="PageFile">文件名</param>
        /// <param name="encoding">编码</param>
        /// <param name="IsEncodingDetectionForced">是否激活校验功能</param>
        /// <returns>内容</returns>
        public static string GetLocalPage(string PageFile, Encoding encoding, bool IsEncodingDetectionForced)
        {
            StreamReader reader = null;
            string ret = "";
            try
            {
                // The first read always uses the caller's encoding. When detection is forced, this
                // text is used only to look for a charset declaration.
                reader = new StreamReader(PageFile, encoding);
                ret = reader.ReadToEnd();
                if (IsEncodingDetectionForced)
                {
                    // An empty result means no declaration was found, and the first read is kept.
                    string CharSet = EstimateEncoding(ret);
                    if (CharSet != string.Empty)
                    {
                        try
                        {
                            // GetEncoding throws for an unknown charset name, which lands in the
                            // inner catch. The first reader is closed before the file is opened
                            // again with the new encoding.
                            encoding = Encoding.GetEncoding(CharSet);
                            reader.Close();
                            reader = new StreamReader(PageFile, encoding);
                            ret = reader.ReadToEnd();
                        }
                        catch (Exception e)
                        {
                            // This return still runs the outer finally, which closes the reader.
                            return "Error:" + e.Message;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return "Error:" + e.Message;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // ret stays "" only when the file itself is empty.
            return ret;
        }


        /// <summary>
        /// 估算原文件的编码辑，通过文件的Mate信息
        /// </summary>
        /// <param name="sHtml">HTML内容</param>
        /// <returns>编码</returns>
        public static string EstimateEncoding(string sHtml)
        {
            Match m;
            string CharSet = string.Empty;
            // The charset name ends at a quote, a space, ';', '/' or '>', so that
            // charset="utf-8"> gives utf-8. The second pattern is only tried when the first
            // fails.
            string sPatternIso = "charset\\s*=\\s*[\"']?(?<charset>[^\"'\\s;/>]+)";
            string sPattern = "charset\\s*=\\s*(?<charset>.+)[\"']";

            // Only the first match in the text counts. Traces: '<meta charset="utf-8">' gives
            // "utf-8", and 'content="text/html; charset=gb2312"' gives "gb2312". If neither
            // pattern matches, the empty string is returned.
            m = Regex.Match(sHtml, sPatternIso, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (m.Success)
            {
                CharSet = m.Groups["charset"].Value;
            }
            else
            {
                // In this pattern ".+" is greedy and cannot cross a line break, so the captured
                // name runs up to the last quote on that line.
                m = Regex.Match(sHtml, sPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (m.Success)
                {
                    CharSet = m.Groups["charset"].Value;
                }
            }
            return CharSet;
        }



        /// <summary>
        /// 获取网页扩展名
        /// </summary>
        /// <param name="Url">URL</param>
        /// <returns>扩展名</returns>
        public static string GetUrlFileExtension(string Url)
        {
            // pathStart is the first '/' after the "//" of a full address (its end when it has no
            // path), dot the last '.', query the '?' (or the end of the string). When pathStart
            // comes after the last '.', the dot is taken to be in the host, not the file name. For
            // example "http://a.com/page" gives "", while "http://a.com/y.aspx?id=1" gives "aspx".
            int schemeEnd = Url.IndexOf("//");
            // Without "//" the search starts at 0, so a relative path such as "/x.aspx" has
            // pathStart 0.
            int pathStart = Url.IndexOf("/", schemeEnd < 0 ? 0 : schemeEnd + 2);
            if (pathStart < 0 && schemeEnd >= 0)
            {
                pathStart = Url.Length;
            }
            int dot = Url.LastIndexOf(".");
            int query = Url.IndexOf("?");
            if (query < 0)
            {
                query = Url.Length;
            }
            // A dot in the query is not the file's: the last one before the '?' is taken.
            if (dot > query)
            {
                dot = Url.LastIndexOf(".", query);
            }

            if (pathStart > dot)
            {
                return "";
            }

            // dot must be above 0, so a name whose only dot is at position 0 gives "".
            if (dot > 0)
            {
                // The extension runs from just after the dot up to the '?' or the end: in
                // "y.aspx?id=1" it is "aspx".
                return Url.Substring(dot + 1, query - dot - 1);
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// 是否为正确的URL
        /// </summary>
        /// <param name="Url">URL</param>
        /// <returns>bool</returns>
        public static bool IsValidUrl(string Url)
        {
            Match m = Regex.Match(Url, @"^https?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?$");
            return m.Success;
        }


        /// <summary>
        /// 获得Url的根
        /// </summary>
        /// <returns>string</returns>
        public static string GetUrlRoot()
        {
            string RootPath;
            HttpRequest req = HttpContext.Current.Request;
            // The host comes from the current request URL, with no path yet.
            RootPath = req.Url.Scheme + "://" + req.Url.Host;
            if (!req.Url.IsDefaultPort)
            {
                RootPath = RootPath + ":" + req.Url.Port + "/";
            }

            if (req.ApplicationPath != "/")
            {
                // ApplicationPath starts with its own '/'.
                RootPath = RootPath.TrimEnd('/') + req.ApplicationPath + "/";
            }
            return RootPath;
        }

        /// <summary>
        /// 获得Url的根
        /// </summary>
        /// <param name="RootPath">要截止的字符串</param>
        /// <returns>URL路径</returns>
        public static string GetUrlPath(string RootPath)
        {
            string s = HttpContext.Current.Request.Url.AbsoluteUri.ToLower();
            s = s.Replace(RootPath.ToLower(), "");
            //去掉后缀"?"以及一下字符
            int pos = s.IndexOf("?");
            // The test is pos > 0, so a '?' at position 0 is kept.
            if (pos > 0)
            {
                s = s.Substring(0, pos);
            }
            return s;
        }


        /// <summary>
        /// 判断是否是正确的Email地址
        /// </summary>
        /// <param name="MailAddress">Email地址URL</param>
        /// <returns>是否是正确的URL</returns>
        public static bool IsValidMail(string MailAddress)
        {
            Match m = Regex.Match(MailAddress, @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
            return m.Success;
        }

        /// <summary>
        /// 获得查询字符串的参数值
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <param name="DefaultValue">缺省值</param>
        /// <returns>查询字符串的参数值</returns>
        public static string GetQueryValue(string Name, string DefaultValue)
        {
            string value = HttpContext.Current.Request.QueryString[Name];
            // A missing parameter and an empty one both give DefaultValue.
            if (value == null || value == "")
            {
                return DefaultValue;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// 获得查询字符串的参数值
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <returns>查询字符串的参数值</returns>
        public static string GetQueryValue(string Name)
        {
            return GetQueryValue(Name, "");
        }

        /// <summary>
        /// 将指定的颜色值转换为十六进制的字符串表现形式
        /// </summary>
        /// <param name="color">颜色值字符串</param>
        /// <returns>颜色值16进制的表现形式</returns>
        public static string ColorToHexString(string color)
        {
            // A string that starts with '#' is returned unchanged, without checking the digits.
            // Any other string goes through ColorTranslator.FromHtml, which also accepts names:
            // "Red" gives "#ff0000", in lowercase. An empty string makes color[0] throw.
            if (color[0] == '#')
            {
                return color;
            }
            else
            {
                Color c = System.Drawing.ColorTranslator.FromHtml(color);
                return ColorToHexString(c);
            }
        }

        /// <summary>
        /// 将指定的颜色值转换为十六进制的字符串表现形式
        /// </summary>
        /// <param name="c">颜色</param>
        /// <returns>颜色值16进制的表现形式</returns>
        public static string ColorToHexString(Color c)
        {
            // Convert.ToString with base 16 gives lowercase digits with no padding. Each channel
            // is padded to two, so R = 10 gives "a", then "0a".
            string R = Convert.ToString(c.R, 16);
            if (R.Length < 2)
            {
                R = "0" + R;
            }
            string G = Convert.ToString(c.G, 16);
            if (G.Length < 2)
            {
                G = "0" + G;
            }

            string B = Convert.ToString(c.B, 16);
            if (B.Length < 2)
            {
                B = "0" + B;
            }

            return ("#" + R + G + B);
        }


        /// <summary>
        /// 转换颜色值
        /// </summary>
        /// <param name="color">颜色值</param>
        /// <returns>html形式的颜色</returns>
        public static string ToHtmlColor(Color color)
        {
            // ToArgb packs alpha into the top byte, and "X" prints uppercase hex. An opaque
            // Color.Red gives "FFFF0000", whose last six digits "FF0000" are the RGB part.
            string s = color.ToArgb().ToString("X");
            if (s.Length > 6)
            {
                s = s.Substring(s.Length - 6);
            }

            return ("#" + s);
        }

        /// <summary>
        /// 将字体大小转换为与HTML一致
        /// </summary>
        /// <param name="fu">字体</param>
        /// <returns>字体大小值</returns>
        public static string ConvertToHtmlFontSize(System.Web.UI.WebControls.FontUnit fu)
        {
            // In FontSize, XXSmall through XXLarge are 4 to 10, after Larger = 3. Subtracting 3
            // maps them onto HTML sizes "1" to "7": Medium = 7 gives "4".
            if (fu.Type > System.Web.UI.WebControls.FontSize.Larger)
                return ((int)fu.Type - 3).ToString();

            // Only sizes given in points are mapped, by the thresholds below: 11pt is above 10 and
            // at most 12, so it gives "3". Other unit types, NotSet, Smaller and Larger all give
            // null.
            if (fu.Type == System.Web.UI.WebControls.FontSize.AsUnit)
            {
                if (fu.Unit.Type == System.Web.UI.WebControls.UnitType.Point)
                {
                    if (fu.Unit.Value <= 8)
                        return "1";
                    if (fu.Unit.Value <= 10)
                        return "2";
                    if (fu.Unit.Value <= 12)
                        return "3";
                    if (fu.Unit.Value <= 14)
                        return "4";
                    if (fu.Unit.Value <= 18)
                        return "5";
                    if (fu.Unit.Value <= 24)
                        return "6";
                    return "7";
                }
            }
            return null;
        }


        /// <summary>
        /// 检测是否支持某OCX控件
        /// </summary>
        /// <param name="ClassId">组件Id</param>
        /// <returns>是否支持</returns>
        public static bool CheckObjectSupported(String ClassId)
        {
            try
            {
                // The created object is discarded; only whether creation throws decides the
                // result.
                HttpContext.Current.Server.CreateObject(ClassId);
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// 根据URL获得其中图片的类
        /// </summary>
        /// <param name="sUrl">URL</param>
        /// <returns>图片类</returns>
        public static Bitmap GetWebImage(string sUrl)
        {
            WebRequest Request = null;
            WebResponse Response = null;
            Bitmap Image = null;
            try
            {
                // 创建 Request, Response, 和 Reader
                Request = WebRequest.Create(sUrl);
                // The response stream is closed in finally, and a Bitmap reads its stream for as
                // long as it lives, so it is built from a copy of the stream that stays open.
                Response = Request.GetResponse();

                //输出流
                MemoryStream Copy = new MemoryStream();
                Response.GetResponseStream().CopyTo(Copy);
                // Any failure, including data that is not an image, yields null.
                Image = new Bitmap(Copy);
                return Image;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (Request != null)
                {
                    Request = null;
                }
                if (Response != null)
                {
                    Response.Close();
                    Response = null;
                }
            }
        }

        /// <summary>
        /// 获得URL中的查询字符串列表
        /// </summary>
        /// <param name="Query">查询語句</param>
        /// <returns>查询字段链表</returns>
        public static StringDictionary ParseUrlQuery(string Query)
        {
            // Keys and values are not URL-decoded. Example: "?a=1&b=&c&a=2" gives a = "1", b = ""
            // and c = "". The second "a" is skipped because only the first of a repeated key is
            // kept. StringDictionary keys ignore case, so "A" and "a" count as one key.
            if (Query.StartsWith("?"))
            {
                Query = Query.Substring(1);
            }

            string[] strArray = Query.Split(new Char[] {'&'});
            StringDictionary sDict = new StringDictionary();
            for (int i = 0; i < strArray.Length; i++)
            {
                int Index = strArray[i].IndexOf("=");
                if (Index < 0)
                {
                    // Entries without '=' keep the first of a repeated key too.
                    if (!sDict.ContainsKey(strArray[i]))
                    {
                        sDict.Add(strArray[i], "");
                    }
                }
                else
                {
                    string Key = strArray[i].Substring(0, Index);
                    string Value;
                    // A trailing '=' gives an empty value rather than a missing one.
                    if (Index == strArray[i].Length - 1)
                    {
                        Value = "";
                    }
                    else
                    {
                        Value = strArray[i].Substring(Index + 1);
                    }
                    if (!sDict.ContainsKey(Key))
                    {
                        sDict.Add(Key, Value);
                    }
                }
            }
            return sDict;
        }


        //-------------- 下面是关于客户端的一些HTTP操作
        /// <summary>
        /// 判断客户端类型
        /// </summary>
        /// <param name="oRequest"></param>
        /// <returns>客户端类型</returns>
        public static ClientBrowserType DetermineBrowser(HttpRequest oRequest)
        {
            string sBrowser = oRequest.UserAgent;
            int nMajor = 0;
            double nMinor = 0.0f;
            try
            {
                // The versions come from the browser capabilities, not from the user-agent text.
                // If reading them throws, both stay 0.
                nMajor = oRequest.Browser.MajorVersion;
                nMinor = oRequest.Browser.MinorVersion;
            }
                // 如果检测不到，则忽略
            catch
            {
            }

            // 返回客户端的信息组
            if (sBrowser.IndexOf("MSIE") >= 0)
            {
                // An MSIE major version below 4 (including 0 when detection failed) matches none
                // of these and falls through to DownLevel.
                if (nMajor == 4)
                    return ClientBrowserType.MSIE4;
                if (nMajor == 5)
                {
                    if (nMinor >= 5)
                        return ClientBrowserType.MSIE55;
                    else
                        return ClientBrowserType.MSIE5;
                }
                if (nMajor >= 6)
                    return ClientBrowserType.MSIE6;
            }
            else
            {
                // Opera below version 7 is not rejected here; it goes on to the Safari, Gecko and
                // Konqueror tests.
                if (sBrowser.IndexOf("Opera") >= 0 && nMajor >= 7)
                    return ClientBrowserType.Opera7;
                // The Safari test comes before the Gecko test, so a user agent that contains both
                // words gets Netscape5.
                if (sBrowser.IndexOf("Safari") >= 0)
                    return ClientBrowserType.Netscape5;
                if (sBrowser.IndexOf("Gecko") >= 0)
                {
                    if (nMajor == 5)
                        return ClientBrowserType.Netscape5;
                    if (nMajor == 6)
                        return ClientBrowserType.Netscape6;

                    // Any Gecko major version other than 5 or 6 gets Netscape7, including 0 when
                    // detection failed.
                    return ClientBrowserType.Netscape7;
                }
                if (sBrowser.IndexOf("Konqueror") >= 0)
                    return ClientBrowserType.Konqueror;
            }
            return ClientBrowserType.DownLevel;
        }



        //<summary>获取当前页的Url(无协议和站点名，相对于APP的虚拟路径)</summary>
        //<remarks>CurrentPagePath 开头不会有    ["/"]</remarks>
        public static string CurrentPagePath
        {
            get
            {
                HttpContext context = HttpContext.Current;
                // Both paths are lowercased, so the prefix test ignores case. Example: app "/shop"
                // with "/Shop/Admin/Edit.aspx" gives "admin/edit.aspx".
                string appPath = context.Request.ApplicationPath.ToLower();
                string currentPage = context.Request.Url.AbsolutePath.ToLower();
                //若程序根目录不是"/",则绝对路径会带有虚拟目录
                if (appPath != "/" && currentPage.StartsWith(appPath))
                {
                    currentPage = currentPage.Substring(appPath.Length);
                }
                currentPage = currentPage.Trim(new Char[] {'/'});
                return currentPage;
            }
        }


        /// <summary>是否支持cookie,如否,将用session来替代.</summary>
        public static bool CanCookie
        {
            get
            {
                // Each read adds a one-minute "CanCookie" cookie to the response. The result
                // depends only on whether the request's cookie collection holds "CanCookie".
                HttpCookie c = new HttpCookie("CanCookie", "true");
                c.Expires = DateTime.Now.AddMinutes(1);
                HttpContext.Current.Response.Cookies.Add(c);
                if (HttpContext.Current.Request.Cookies["CanCookie"] == null)
                    return false;
                return true;
            }
        }

        /// <summary>设置Cookie绝对到期时间</summary>
        /// <remarks> Session一开始时，如果浏览没有任何cookie,则为新会话 </remarks>
        public static void SetCookie(string name, object value, DateTime expiry)
        {
            // Without cookies the object itself is stored in Session, not its string. GetCookie
            // converts it with ToString when it reads it.
            if (CanCookie)
            {
                HttpCookie c = new HttpCookie(name, value.ToString());
                c.Expires = expiry;
                HttpContext.Current.Response.Cookies.Add(c);
            }
            else
                HttpContext.Current.Session["Cookie-" + name] = value;
        }

        /// <summary>设置Cookie绝对到期时间</summary>
        /// <param name="path">cookie的有效路径</param>
        /// <param name="domain">域名</param>
        /// <param name="secure">是否加密传输</param>
        public static void SetCookie(string name, object value, DateTime expiry, string path, string domain, bool secure)
        {
            if (CanCookie)
            {
                HttpCookie c = new HttpCookie(name, value.ToString());
                c.Expires = expiry;
                c.Path = path;
                c.Domain = domain;
                c.Secure = secure;
                HttpContext.Current.Response.Cookies.Add(c);
            }
            else
                HttpContext.Current.Session["Cookie-" + name] = value;
        }

        /// <summary>
        /// With no expiry given, the cookie gets DateTime.MaxValue.
        /// </summary>
        public static void SetCookie(string name, object value)
        {
            if (CanCookie)
            {
                HttpCookie c = new HttpCookie(name, value.ToString());
                c.Expires = DateTime.MaxValue;
                HttpContext.Current.Response.Cookies.Add(c);
            }
            else
                HttpContext.Current.Session["Cookie-" + name] = value;
        }

        public static string GetCookie(string name)
        {
            HttpContext context = HttpContext.Current;
            // A request cookie takes precedence over a Session value with the same name.
            if (context.Request.Cookies[name] != null)
                return context.Request.Cookies[name].Value;
            if (context.Session["Cookie-" + name] != null)
                return context.Session["Cookie-" + name].ToString();
            return "";
        }

        public static void SetSlicedCookie(string nameCookie, string nameSliced, object value)
        {
            HttpContext context = HttpContext.Current;
            if (CanCookie)
            {
                // Reusing the request's cookie sends its other sub-values back in the new response
                // cookie. A new cookie also gets value.ToString() as its plain value before the
                // sub-value is added.
                HttpCookie c = context.Request.Cookies[nameCookie];
                if (c == null)
                {
                    c = new HttpCookie(nameCookie, value.ToString());
                }
                // A cookie read from the request carries no expiry, so it is set on both.
                c.Expires = DateTime.MaxValue;
                c.Values[nameSliced] = value.ToString();
                context.Response.Cookies.Add(c);
            }
            else
                context.Session["Cookie-" + nameCookie + "-" + nameSliced] = value;
        }

        /// <summary>设置分片cookie，以页面（无协议和站点名，相对于APP的虚拟路径）作为子项名字</summary>
        /// <remarks>各页面使用自己独立的子项值，不会相互冲突</remarks>
        public static void SetSlicedCookie(string nameCookie, object value)
        {
            // The page path relative to the application is the sub-value name, so every page keeps
            // its own value inside one cookie.
            SetSlicedCookie(nameCookie, CurrentPagePath, value);
        }

        public static string GetSlicedCookie(string nameCookie, string nameSliced)
        {
            HttpContext context = HttpContext.Current;
            HttpCookie c = context.Request.Cookies[nameCookie];
            // A sub-value that is missing reads as null, which sends the lookup on to the Session
            // key that SetSlicedCookie uses.
            if (c != null && c.Values[nameSliced] != null)
                return c.Values[nameSliced];
            if (context.Session["Cookie-" + nameCookie + "-" + nameSliced] != null)
                return context.Session["Cookie-" + nameCookie + "-" + nameSliced].ToString();
            return "";
        }

        /// <summary>获取分片cookie，以页面（无协议和站点名，相对于APP的虚拟路径）作为子项名字</summary>
        public static string GetSlicedCookie(string nameCookie)
        {
            return GetSlicedCookie(nameCookie, CurrentPagePath);
        }

        public static void DeleteCookie(string name)
        {
            // A cookie that the request carries is expired even when the test cookie is missing.
            if (CanCookie || HttpContext.Current.Request.Cookies[name] != null)
            {
                HttpCookie c = new HttpCookie(name);
                // An expiry in the past makes the browser drop the cookie; the replacement carries
                // no value.
                c.Expires = DateTime.Now.AddDays(-1);
                HttpContext.Current.Response.Cookies.Add(c);
            }
            else
                HttpContext.Current.Session.Remove("Cookie-" + name);
        }
    }
    /* ------------  一些声明 -------------*/

    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum ClientBrowserType
    {
        /// <summary>
        /// DetermineBrowser returns DownLevel when no other rule matches.
        /// </summary>
        DownLevel = 1,
        MSIE4 = 16,
        MSIE5 = 32,
        MSIE55 = 40,
        MSIE6 = 64,
        Netscape5 = 128,
        Netscape6 = 129,
        Netscape7 = 130,
        Opera7 = 256,
        Konqueror = 512
    }
}
