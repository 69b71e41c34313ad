/*
 * Static helpers for East Asian text: detecting Chinese characters, counting a byte-style length,
 * switching ASCII to and from full-width forms, mapping strings through locale flags, and spelling
 * numbers and money amounts in Chinese numerals. Convert picks a culture from the LCID, checks
 * that the ConversionType bits form an allowed combination, and gathers LCMAP flags. It then
 * either returns early through TextInfo casing or passes the flags to LCMapString or
 * ProperCaseString. FormatCurrency builds on FormatNumber, which calls the recursive LongToChinese
 * and GetLevel over the shared digit, unit and base tables, with Mode picking the table row.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using System.Threading;

namespace BraraTia.Utils
{
    ///<summary>
    ///本地字符串处理辅助函数
    ///</summary>
    public class LocalStringHelper
    {
        #region 数字转大写汉字API
        //数字转中文数字
        //对应下面二维数组中的数字
        //0为简体,1为繁体
        private static string[][] sNumber = 
                                      {
                                          new string[]{"零","壹","贰","叁","肆","伍","陆","柒","捌","玖"},
                                          new string[]{"零","一","二","三","四","五","六","七","八","九"}
                                      };
        //数量级与对应等级的中文单位
        private static string[][] Quantifier = new string[][]{
                                                                 new string[]{"億","萬", "仟","佰","拾"},
                                                                 new string[]{"亿","万","千","百","十"}
                                                             };
        //等级基数
        private static long[] levNumbers = new long[]{100000000L, 10000L, 1000L, 100L, 10L};
        #endregion

        #region 本地化转换常量
        /// <summary>
        /// These bits are ORed into dwMapFlags by Convert; for example Wide plus Katakana gives
        /// 0x00800000 | 0x00200000 = 0x00A00000.
        /// </summary>
        private const int LCMAP_LOWERCASE = 0x00000100;
        private const int LCMAP_UPPERCASE = 0x00000200;
        private const int LCMAP_HIRAGANA = 0x00100000;
        private const int LCMAP_KATAKANA = 0x00200000;
        private const int LCMAP_HALFWIDTH = 0x00400000;
        private const int LCMAP_FULLWIDTH = 0x00800000;
        private const int LCMAP_SIMPLIFIED = 0x02000000;
        private const int LCMAP_TRADITIONAL = 0x04000000;
        /// <summary>
        /// Keeps the low ten bits of an LCID, which PrimaryLangID compares against the three
        /// language codes below.
        /// </summary>
        private const int LANG_MASK = 0x3FF;
        private const int LANG_CHINESE = 0x04;
        private const int LANG_JAPANESE = 0x11;
        private const int LANG_KOREAN = 0x12;
        #endregion

        #region 构造函数
        //不允许创建实例
        private LocalStringHelper()
        {
        }
        #endregion

        #region 方法
        
        /// <summary>
        /// 判断是否全部是中文字符
        /// </summary>
        /// <param name="Str">字符串</param>
        /// <returns>bool</returns>
        public static bool IsCnString(string Str)
        {
            // Matches only when every char lies in U+4E00..U+9FA5, the range IsCnChar also checks.
            // An empty string fails because of the +, and a null Str makes Regex.IsMatch throw.
            return Regex.IsMatch(Str,"^[一-龥]+$");//表达式中文字符的Unicode编码范围
        }

        /// <summary>
        /// 检查是否是中文字符
        /// </summary>
        /// <param name="c">字符</param>
        /// <returns>true/false</returns>
        public static bool IsCnChar(char c)
        {
            // The test is on a single UTF-16 code unit, so a character stored as a surrogate pair
            // is never counted as Chinese here.
            int BEGIN = 0x4E00;
            int END = 0x9FA5;
            return c >= BEGIN && c <= END;
        }

        /// <summary>
        /// 计算字符串的实际字节数（中文及非ASCII字符按两个字节计算）
        /// </summary>
        /// <param name="s">要计算字节数的字符串</param>
        /// <returns>字符串的实际字节数</returns>
        public static int GBStrLen(string s)     
        { 
            // Each char above 127 counts 2 and every other counts 1, so "ab中" gives 1 + 1 + 2 = 4.
            int length = 0; 
            CharEnumerator ce = s.GetEnumerator();
            while (ce.MoveNext())
            { 
                if (IsCnChar(ce.Current) || ce.Current > 127) 
                {
                    length += 2;
                }
                else
                { 
                    length += 1;
                } 
            } 
            return length;
        }

        /// <summary>
        /// 单字节+双字节半角转全角
        /// </summary>
        public static string ToSBC(string s)
        {
            // Each char is converted on its own through its two UTF-16 bytes; the uni.Length == 2
            // test lets only single 16-bit units through.
            char[] input = s.ToCharArray();
            for (int i = 0; i < input.Length; i++)
            {
                byte[] uni = Encoding.Unicode.GetBytes(input, i, 1); 
                // Encoding.Unicode is little-endian, so uni[0] is the low byte and a zero high
                // byte means U+0000..U+00FF. 'A' (U+0041) becomes U+FF21 by low - 0x20 and high
                // 0xFF. Only U+0021..U+007E are shifted this way; the space becomes U+3000.
                if (input[i] == ' ')
                {
                    // The space is handled before the byte test because 0x20 lies outside the
                    // shifted range.
                    input[i] = '\u3000';
                }
                else if(uni.Length == 2 && uni[1] == 0x00 && uni[0] > 0x20 && uni[0] < 0x7f)
                {
                    // This is the same shift for every char in range; for example '~' (U+007E)
                    // becomes U+FF5E.
                    uni[0] -= 0x20;
                    uni[1] = 0xff;
                    input[i] = Encoding.Unicode.GetChars(uni)[0];
                }
            }
            string result = new string(input);
            // The scratch array is zeroed after new string has copied it, so result is unaffected.
            Array.Clear(input, 0, input.Length);
            return result;
        }

        /// <summary>
        /// 单字节+双字节全角转半角
        /// </summary>
        public static string ToDBC(string s)
        {
            char[] input = s.ToCharArray();
            for (int i = 0; i < input.Length; i++)
            {
                byte[] uni = Encoding.Unicode.GetBytes(input, i, 1); 
                // This reverses the shift for U+FF01..U+FF5E, so U+FF21 gives 'A', and the
                // ideographic space U+3000 becomes a space.
                if (input[i] == '\u3000')
                {
                    input[i] = ' ';
                }
                else if(uni.Length == 2 && uni[1] == 0xff && uni[0] > 0x00 && uni[0] < 0x5f)
                {
                    uni[0] += 0x20;
                    uni[1] = 0x00;
                    input[i] = Encoding.Unicode.GetChars(uni)[0];
                }
            }
            string result = new string(input);
            Array.Clear(input, 0, input.Length);
            return result;
        }
        #endregion

        #region 本地化转换API(不适用winms)

        /// <summary>
        /// 本地化转换算法函数1
        /// </summary>
        /// <param name="loc">给定本地选项</param> 
        /// <param name="dwMapFlags">转变类型标识</param> 
        /// <param name="sSrc">要转换的字符串</param>  
        /// <returns>前进行完全转换后的字符串</returns>
        public static string LCMapString(CultureInfo loc,int dwMapFlags,string sSrc) 
        { 
            // Null and empty input both return "" before loc is read, so loc may be null only in
            // that case.
            if (sSrc == null || sSrc == "") 
            { 
                return "";
            }
            int nret;
            int strLen = sSrc.Length; 
            int locale = loc.LCID ; 
            //该地区的本地代码页
            Encoding local = Encoding.GetEncoding(loc.TextInfo.ANSICodePage); 
            //ASCII值大于127符号即不在此返回的byte数范围内
            if (local.GetMaxByteCount(1) > 1)
            { 
                // This path is taken when one char can need more than one byte in the culture's
                // ANSI code page: the text is encoded to that code page and mapped as bytes.
                byte[] rsArr = local.GetBytes(sSrc);
                //确定所需缓冲区的大小
                nret = Api.LCMapStringA(locale, dwMapFlags, rsArr, rsArr.Length, null, 0);
                // The first Api call passes a null buffer and size 0, and its return value is used
                // as the buffer size; the second call fills dsArr, which is decoded with the same
                // code page.
                byte[] dsArr = new byte[nret]; 
                nret = Api.LCMapStringA(locale, dwMapFlags, rsArr, rsArr.Length, dsArr, nret);
                return local.GetString(dsArr); 
            }
            else
            {
                // This path is taken for single-byte code pages. The output is a string of strLen
                // spaces passed by ref with the input's length, so the result keeps that length.
                string sResult = new string(' ', strLen);
                nret = Api.LCMapString(locale,dwMapFlags,ref sSrc,strLen,ref sResult,strLen);
                return sResult;
            }
        }

        /// <summary>
        /// 本地化转换算法函数2
        /// </summary>
        /// <param name="loc">给定本地选项</param> 
        /// <param name="dwMapFlags">转变类型标识</param> 
        /// <param name="sSrc">要专换的字符串</param>  
        /// <returns>前进行完全转换后的字符串</returns>
        public static string ProperCaseString(CultureInfo loc,int dwMapFlags,string sSrc)
        {
            if (sSrc == null || sSrc == "")
            {
                return "";
            }
            // LCMAP_LOWERCASE is added to the caller's flags so the text is lowered before
            // ToTitleCase runs. ToTitleCase leaves words that are entirely upper case unchanged,
            // so lowering first is what turns "HELLO WORLD" into "Hello World".
            StringBuilder src = new StringBuilder(LCMapString(loc, dwMapFlags | LCMAP_LOWERCASE, sSrc));
            return loc.TextInfo.ToTitleCase(src.ToString());
        } 

        /// <summary>
        /// 取主语言ID 
        /// 与上3FF的结果即是主语言ID
        /// </summary>
        /// <param name="lcid">区域详细ID</param>
        /// <returns>区域主ID</returns>
        public static int PrimaryLangID(int lcid)
        {
            // For example 0x0804 & 0x3FF = 0x04, which equals LANG_CHINESE, and 0x0411 gives 0x11,
            // which equals LANG_JAPANESE.
            return lcid & LANG_MASK;
        }

        /// <summary>
        /// 判断一个编码标识是否有效
        /// </summary>
        /// <param name="CodePage">编码标识</param>
        /// <returns>true有效,false无效</returns>
        public static bool IsValidCodePage(int CodePage)
        {
            // Any exception from GetEncoding, whatever its type, counts as invalid.
            try
            {
                Encoding.GetEncoding(CodePage);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断区域设置标识符是否有效
        /// </summary>
        /// <param name="lcid">区域设置标识符</param>
        /// <returns>true有效,false无效</returns>
        public static bool IsValidLCID(int lcid)
        {
            // Any exception from the CultureInfo constructor means false.
            try
            {
                 new CultureInfo(lcid);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 转换一个字符串
        /// </summary>
        /// <param name="s">要转换的字符串</param>
        /// <param name="Conversion">转换方法</param>
        /// <returns>返回转换后的值</returns>
        public static string Convert(string s,ConversionType Conversion)
        {
            // An lcid of 0 makes the three-argument overload use the current thread culture.
            return Convert(s, Conversion, 0);
        }

        /// <summary>
        /// 转换算法函数3
        /// </summary>
        /// <param name="s">要专换的字符串</param>
        /// <param name="Conversion">转换类型</param>
        /// <param name="lcid">给定本地标识符LCID</param>
        /// <returns>转换后的值,例如：Convert("喜号",ConversionType.UpperCase)=喜号</returns>
        /// <exception cref="System.ArgumentException">例如：Convert("喜号", ConversionType.TraditionalChinese | ConversionType.None）</exception>
        public static string Convert(string s, ConversionType Conversion, int lcid)
        {
            int dwMapFlags = 0;   //标志字段
            CultureInfo pCulture; //引用LCID	
            // Both 0 and 1 select the current thread culture, and lcid is replaced by that
            // culture's LCID so the language checks below test it.
            if (lcid == 0 || lcid == 1)
            {
                pCulture = Thread.CurrentThread.CurrentCulture;
                lcid = pCulture.LCID;
            }
            else 
            {
                //判断CodePage标识是否在全球化操作中有效,否则返回
                try
                {
                   // Only the low 16 bits reach CultureInfo, but lcid keeps any higher bits, and
                   // PrimaryLangID and IsValidLCID below use that unmasked value.
                   pCulture = new CultureInfo(lcid & 0xffff);//取低16位
                   //pCulture.LCID返回低16位配置
                }
                catch
                {
                    // Any failure is rethrown as a plain Exception, not an ArgumentException.
                    throw new Exception("未受支持的LCID");
                }
            }

            /**************************************
             * 对转换类型进行解析 开始
             * ***********************************/
            ConversionType _Conversion;
            int ID = PrimaryLangID(lcid);

            // 1855 is 1+2+4+8+16+32+256+512+1024, the OR of every ConversionType value, so any
            // other bit (64, for example) is rejected here.
            if ((Conversion & (ConversionType)(~1855)) != 0)
            {
                throw new Exception("无效的转换参数");
            }

            //Chinese Traditional/Simplified
            if ((Conversion & (ConversionType.SimplifiedChinese | ConversionType.TraditionalChinese)) != 0)
            {
                // SimplifiedChinese and TraditionalChinese together are rejected.
                if ((Conversion & (ConversionType.SimplifiedChinese | ConversionType.TraditionalChinese)) == (ConversionType.SimplifiedChinese | ConversionType.TraditionalChinese))
                {
                    //Traditional Chinese与Simplified Chinese不可合并
                    throw new ArgumentException("简繁转换类型不可合并!");
                }
                // Both directions require code pages 936 and 950 to be available, whichever one is
                // asked for.
                if ((Conversion & ConversionType.SimplifiedChinese) != 0)
                {//简体
                    //判断系统是否支持简体及繁体CodePage
                    if (IsValidCodePage(936) && IsValidCodePage(950))
                    {
                        dwMapFlags |= LCMAP_SIMPLIFIED;
                    }
                    else
                    {
                        throw new ArgumentException("系统未包含或不支持简体中文区域!");
                    }
                }
                else if ((Conversion & ConversionType.TraditionalChinese) != 0)
                {//繁体
                    if (IsValidCodePage(936) && IsValidCodePage(950))
                    {
                        dwMapFlags |= LCMAP_TRADITIONAL;
                    }
                    else
                    {
                        throw new ArgumentException("系统未包含或不支持繁体中文区域!");
                    }
                }      		 
            }

            // Check UpperCase/LowerCase/ProperCase
            ConversionType UpperLowerProper;
            // Masking with ProperCase (3) keeps the two low bits, so the switch sees None,
            // UpperCase (1), LowerCase (2) or both, which counts as ProperCase.
            UpperLowerProper = Conversion & ConversionType.ProperCase;
            switch (UpperLowerProper)
            {
                case ConversionType.None:
                    // If Linguistic specified, must specify upper, lower, or proper
                    if ((Conversion & (ConversionType.LinguisticCasing)) != 0)
                    {
                        throw new ArgumentException("Linguistic需要UpperCase或LowerCase!");
                    }
                    break;
                case ConversionType.UpperCase:
                    // If only upper specified, just call ToUpper and return
                    if (Conversion == ConversionType.UpperCase)
                    {
                        // This early return happens only when UpperCase is the sole flag; with any
                        // other flag set, LCMAP_UPPERCASE is added and mapping goes on.
                        return pCulture.TextInfo.ToUpper(s);
                    }
                    dwMapFlags |= LCMAP_UPPERCASE;
                    break;
                case ConversionType.LowerCase:
                    // If only lower specified, just call ToLower and return
                    if (Conversion == ConversionType.LowerCase)
                    {
                        return pCulture.TextInfo.ToLower(s);
                    }
                    dwMapFlags |= LCMAP_LOWERCASE;
                    break;
                case ConversionType.ProperCase:
                    // No case flag here: ProperCaseString does the casing afterwards, with the
                    // Chinese flags set above.
                    break;
            }

            // Check Hiragana/Katakana
            if ((Conversion & (ConversionType.Hiragana | ConversionType.Katakana)) != 0)
            {
                // must be running Japanese locale
                if ((ID != LANG_JAPANESE) || (!IsValidLCID(lcid)))
                {
                    // Hiragana or Katakana needs primary language 0x11 and an lcid that
                    // CultureInfo accepts; 0x0804 throws here whatever the system supports.
                    throw new ArgumentException("系统未包含或不支持日文区域!");
                }
            }

            // Check Narrow/Wide
            if ((Conversion & (ConversionType.Narrow | ConversionType.Wide)) != 0)
            {
                // Wide and Narrow are allowed only for primary languages 0x04, 0x11 and 0x12.
                if ((ID != LANG_JAPANESE) && (ID != LANG_KOREAN) && (ID != LANG_CHINESE))
                {
                    throw new ArgumentException("WideNarrow不可应用于指定区域!");
                }
                if (!IsValidLCID(lcid))
                {
                    throw new ArgumentException("系统未包含或不支持指定区域!");
                }
            }

            // The Wide and Narrow cases add their flag and jump to default, so the kana handling
            // and final dispatch run for every combination that reaches this switch.
            switch (Conversion & (ConversionType.Wide | ConversionType.Narrow))
            {
                case ConversionType.Wide:
                    dwMapFlags |= LCMAP_FULLWIDTH;//宽字符
                    goto default;
                case ConversionType.Narrow:
                    dwMapFlags |= LCMAP_HALFWIDTH;//半角
                    goto default;
                case (ConversionType.Wide | ConversionType.Narrow):
                    throw new ArgumentException("无效的WideNarrow");
                default:
                    //针对日语中的片假名改变
                    _Conversion = Conversion & (ConversionType.Hiragana | ConversionType.Katakana);
                    if (_Conversion != ConversionType.None)
                    {
                        if (_Conversion == (ConversionType.Hiragana | ConversionType.Katakana))
                        {
                            throw new ArgumentException("无效的KataHira参数配置!");
                        }
                        else if (_Conversion == ConversionType.Katakana) //转化为片假名
                        {
                            dwMapFlags |= LCMAP_KATAKANA;
                        }
                        else if (_Conversion == ConversionType.Hiragana) //平假名
                        {
                            dwMapFlags |= LCMAP_HIRAGANA;
                        }
                    }

                    // ProperCase is dispatched first, then LCMapString if any flag was gathered; s
                    // comes back unchanged only when no flag was gathered, as with
                    // ConversionType.None.
                    if ((Conversion & ConversionType.ProperCase) == ConversionType.ProperCase)
                    {
                        return ProperCaseString(pCulture, dwMapFlags, s);
                    }
                    else if (dwMapFlags != 0)
                    {
                        return LCMapString(pCulture, dwMapFlags, s);
                    }
                    return s;
            }
        }
        #endregion

        #region 小写数字转中文大写数字(仅汉族语系)
        /// <summary>
        /// 把数字转换成中文数字形式
        /// </summary>
        /// <param name="Value">数字</param>
        /// <param name="Mode">繁体简体选择，0简体，1繁体</param>
        /// <returns>返回值说明</returns>
        public static string FormatNumber(long Value, int Mode)
        {
            //繁体简体选择

            if (Mode < 0)
            {
                // Negative modes become 0 and the rest are reduced mod 2, so Mode 3 acts as 1.
                Mode = 0;
            }
            Mode = Mode % 2;

            string Result;
            bool flag = false;

            // The sign is removed so LongToChinese only sees positive values; for example -1050
            // with Mode 0 gives 负壹仟零伍拾.
            if (Value < 0)
            {
                Value = -Value;
                flag = true;
            }
            //转换开始，0 为零
            Result = Value == 0 ? sNumber[Mode][0] : LongToChinese(Value, Mode);

            // Zero is spelled above because LongToChinese returns "" for 0.
            if (flag)
            {
                Result = "负" + Result;
            }

            return Result;
        }

        /// <summary>
        ///把数字转换成货币数字形式 
        /// </summary>
        /// <param name="Value">数字</param>
        /// <param name="Mode">繁体简体选择，0简体，1繁体</param>
        /// <returns>返回繁体简体格式的货币字符串</returns>
        public static string FormatCurrency(double Value,int Mode)
        {
            //繁体简体选择
            if (Mode < 0)
            {
                // Mode is normalised the same way as in FormatNumber, so the value passed on is
                // always 0 or 1.
                Mode = 0;
            }

            Mode = Mode % 2;

            string Result;
            // The amount is rounded to cents before it is split, so 1.999 gives 2; the sign is
            // written once, before the whole amount.
            long Cents = (long)System.Math.Round(System.Math.Abs(Value) * 100);
            //求整数
            long Temp1 = Cents / 100;
            //转换成繁体简体
            Result = (Value < 0 && Cents > 0 ? "负" : "") + FormatNumber(Temp1, Mode);

            // Mode 0 appends 圆 and Mode 1 appends 元. For 0.5 the integer part is 0: 零圆伍角.
            Result = Result + (Mode == 0 ? "圆" : "元");
            //求小数
            long Temp2 = Cents % 100;
            // No jiao or fen text is added when the rounded amount is whole, so 12 gives 壹拾贰圆.
            if (Temp2 > 0)
            {
                // One digit means cents only, for example 12.05 gives 伍分. 0.35 gives "35", read
                // as 叁角伍分.
                string xStr = Temp2.ToString();

                if (xStr.Length > 2)
                {
                    //只取小数点后两位
                    xStr = xStr.Substring(0, 2);
                }

                string fStr = "";
                //如果值只到角
                if (xStr.Length == 1 && xStr != "0")
                {
                    fStr = sNumber[Mode][Int32.Parse(xStr)] + "分";
                }
                else if (xStr.Length == 2 && xStr != "00")
                {
                    // Here a is the jiao digit and b is the fen digit. For 12.30, Cents is 1230,
                    // the whole part gives 壹拾贰圆, Temp2 is 30, and the result is 壹拾贰圆叁角 with no
                    // fen.
                    int a = Int32.Parse(xStr.Substring(0, 1));
                    int b = Int32.Parse(xStr.Substring(1, 1));
                    fStr = sNumber[Mode][a];
                    if (a > 0)
                    {
                        fStr = fStr + "角";
                    }
                    if (b > 0)
                    {
                        fStr = fStr + sNumber[Mode][b] + "分";
                    }
                }
                Result = Result + fStr;
            }
            return Result;
        }

        /// <summary>
        /// 长整形数转为中文数字(汉族语系有效)
        /// </summary>
        /// <param name="n">要转换的数</param>
        /// <param name="Mode">0为简体,1为繁体</param>
        /// <returns>保存转换后的值</returns>
        private static string LongToChinese(long n,int Mode)
        {
            //取得数字的等级
            int lev = GetLevel(n);

            // GetLevel gives the index of the largest base not above n, or 5 when n is below 10,
            // which selects the single-digit branch.
            string s = "";

            if (lev >= levNumbers.Length)
            {
                // Here n is below 10. A 0 falls through to the empty string, so zero digits emit
                // nothing; FormatNumber writes 零 for 0 itself.
                if (n > 0)
                {
                    //如果小于10,返回与其对应的中文大写数字
                    return sNumber[Mode][(int)n];
                }
            }
            else
            {
                //否则递归调用
                //被除数的等级大于等于除数时可以相除
                long high = n / levNumbers[lev];
                //除数的等级大于被除数时取余
                long low = n % levNumbers[lev];
                //递归调用函数转换成对应的汉字串
                s += LongToChinese(high,Mode) + Quantifier[Mode][lev];

                // 零 is inserted when low lacks the digit just below high's unit, so 1050 gives
                // 壹仟零伍拾 while 1500 gives 壹仟伍佰, and 105000000 gives 壹億零伍佰萬.
                if (low > 0 && low < levNumbers[lev] / 10)
                {
                    // For 20003 the level is 1 (10000), high 2 gives 贰萬, and low 3 is below 1000,
                    // so 零 is added before 叁, giving 贰萬零叁.
                    s += sNumber[Mode][0];
                }
                //递归调用函数转换成对应的汉字串
                s += LongToChinese(low,Mode);
                // A high part of 10000 or more recurses again; for example 1000000000000 splits
                // into high 10000 (壹萬) before 億, giving 壹萬億.
                return s;
            }
            return "";
        }

        /// <summary>
        /// 取数字的等级的数据指针
        /// </summary>
        /// <param name="n">被取数字</param>
        /// <returns>返回值说明</returns>
        private static int GetLevel(long n)
        {
            //使用指针指向数字对应等级基数
            int i=0;
            // The bases are scanned from largest to smallest, stopping at the first not above n.
            // For 999 the scan stops at 100 and returns 3; for n below 10, including 0, it runs
            // out and returns 5.
            for(;i <= levNumbers.GetUpperBound(0);i++)
            {
                if (n >= levNumbers[i])
                {
                    break;
                }
            }
            return i ;
        }
        #endregion
    }

    /// <summary>
    /// 字符串的转换方式，可以组合使用
    /// </summary>
    [Flags]
    public enum ConversionType
    {
        /// <summary>
        /// These are bit flags that can be ORed; Convert rejects any bit outside the listed values.
        /// </summary>
        None = 0,
        UpperCase = 1,
        LowerCase = 2,
        /// <summary>
        /// ProperCase equals UpperCase | LowerCase, so passing both case flags is read as proper
        /// case.
        /// </summary>
        ProperCase = 3,
        Wide = 4,
        Narrow = 8,
        Katakana = 16,
        Hiragana = 32,
        SimplifiedChinese = 256,
        TraditionalChinese = 512,
        LinguisticCasing = 1024
    }
}
