/*
 * Gathers static string routines for quoting, searching, splitting and joining, cutting out spans,
 * random text, digit extraction and character-code conversion, and the class keeps no state of its
 * own. Several methods build on one another: the six-argument Replace splits text with Split,
 * which hands the work to SplitHelper, then joins the pieces back around the Replacement through
 * LinkString. The marker-based Mid finds its markers with the KMPString-backed IndexOf. One
 * marker-based Remove cuts with the positional Replace, while the other counts a span's lines with
 * GetLineCount. Some results depend on outside state: random strings mix in Environment.TickCount,
 * and case-insensitive splitting, Asc and Chr read the current culture or the default encoding.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;

namespace BraraTia.Utils
{
	public class StringHelper
	{
		/// <summary>
		/// Private and empty, so the class cannot be created from outside; every member is reached
		/// through the type name.
		/// </summary>
		private StringHelper()
		{
		}
		//进行字符的两边加上分隔符
		public static string QuoteStr(string str,string Quote)
		{
			return Quote + str + Quote;
		}

		public static string SqlStr(string str)
		{
			// An empty input gives the empty SQL literal of two quotes; otherwise every single
			// quote is doubled before wrapping, so it's becomes 'it''s'.
			if(str=="")
				return "''";
			else
			{
				str = str.Replace("'","''");
				return "'"+str+"'";
			}
		}
		/// <summary>
		/// 快速查找字符串，返回从第几个字符开始 (从0开始索引, 区分大小写的比较)
		/// 采用KMP算法，来处理字符的匹配
		/// </summary>
		/// <param name="Source">字符串</param>
		/// <param name="SubString">要匹配查找的字符串</param>
		/// <returns></returns>
		public static int IndexOf(string Source,string SubString)
		{
			// Each shorter overload fills in StartPos 0 and a case-sensitive search where not
			// given, and ends in the four-argument form.
			return IndexOf(Source,SubString,0,false);
		}

		// 目标字符串， 子串，从第Start开始， 是否区分大小写
		public static int IndexOf(string Source,string SubString,int StartPos)
		{
			return IndexOf(Source,SubString,StartPos,false);
		}

		public static int IndexOf(string Source,string SubString,bool IgnoreCase)
		{
			return IndexOf(Source,SubString,0,IgnoreCase);
		}

		public static int IndexOf(string Source,string SubString,int StartPos,bool IgnoreCase)
		{
			// A new KMPString is built over Source on every call and nothing is kept between
			// calls; the index comes straight from its IndexOf.
			KMPString kmpstr = new KMPString(Source);
			kmpstr.IgnoreCase = IgnoreCase;

			int index = kmpstr.IndexOf(SubString, StartPos);
			return index;
		}

		//整理字符串，将所有多个空格整理成一个
		public static string Formal(string Source)
		{
			return Formal(Source,' ',' ');
		}

		public static string Formal(string Source,char OldChar,char NewChar)
		{
			int i;
			// State 0 means nothing kept yet, 1 means a space is pending after a word, and 2 means
			// the last kept char was not a space. Leading spaces never reach state 1 and a
			// trailing pending space is never written, so "  a   b  " becomes "a b"; only ' '
			// counts, so tabs and line breaks are kept.
			int State = 0;
			string rs = "";

			for(i=0;i<Source.Length;i++)
			{
				if(Source[i]==' ')
				{
					if(State==2)
					{
						State=1;
					}
				}
				else
				{
					if(State==1)
						rs += ' ';

					rs += Source[i];
					State = 2;
				}
			}
			
			return rs;
		}

		
		public static string LinkString(string Delimiter,params string[] StringParam)
		{
			string rs="";

			for(int i=0;i<StringParam.Length;i++)
			{
				// A delimiter goes in only when the text so far and the next piece are both
				// non-empty, so empty pieces leave no doubled delimiter: with "," the pieces "",
				// "a", "", "b" give "a,b".
				if((rs!="") && (StringParam[i]!=""))
					rs += Delimiter;

				rs += StringParam[i];
			}

			return rs;
		}

		public static string LinkString(string[] SourceArray)
		{
			return LinkString(SourceArray," ");
		}

		public static string LinkString(string[] SourceArray,
			string Delimiter)
		{
			if(SourceArray == null)
				return null;
				
			if( SourceArray.Rank != 1)
				return null;

			// Unlike the params overload, String.Join keeps empty entries, so {"a", "", "b"} with
			// "," gives "a,,b".
			return System.String.Join(Delimiter,SourceArray);
		}

		public static string GetRandomString(int Length,CharacterType characterType)
		{
			// 以系统时间作为种子
			Random ran=new Random();
			// Only the seed comes from this Random; each character is still made by the seeded
			// overload below.
			int Seed = ran.Next(0,Int32.MaxValue);

			return GetRandomString(Length,Seed,characterType);
		}
		
		public static string GetRandomString(int Length,int Seed,CharacterType characterType)
		{
			string rs="";

			Random r=new Random(Seed);
			for(int i=0;i<Length;i++)
			{
				// Each character gets its own seed: position + 1, times a draw from 1..99, times
				// Environment.TickCount, an int product that wraps in the default unchecked
				// context. For example, i = 0, a draw of 7 and TickCount 1000 give seed 7000.
				// Because TickCount enters, the same Seed can give different strings at different
				// times, and a Length of 0 or less gives "".
				int s = (i+1)*r.Next(1,100)*System.Environment.TickCount;
				rs += GetRandomChar(s,characterType);
			}
			return rs;
		}

		
		// 判断字符串是否是单词 单词中不能出现空格
		public static bool IsWord(string s)
		{
			// Every char must be an ASCII letter or digit, an underscore, or pass
			// LocalStringHelper.IsCnChar; the first other char ends the loop. An empty string has
			// no char to fail and gives true.
			bool RetValue=true;
			// 判断每个字符
			char[] ch = s.ToCharArray();
			foreach (char c in ch)
			{
				if((c>='A' && c<='Z') || (c>='a' && c<= 'z') ||
					(c=='_') || LocalStringHelper.IsCnChar(c) || 
					(c>='0' && c<='9'))
				{
					// 正常
					continue;
				}
				else
				{
					RetValue = false;
					break;
				}
			}
			return RetValue;
		}

		public static char GetRandomChar(int Seed,CharacterType characterType)
		{
			// A fresh Random seeded with Seed decides both the range and the char, so one seed
			// gives the same char for a given type.
			Random r=new Random(Seed);
			
			int Idx1,Idx2;

			switch(characterType)
			{
				case CharacterType.Letter:
					if(r.Next(0,2)==1)
					{
						// 大写字母
						Idx1 = 65; // A
						Idx2 = 90; // Z
					}
					else
					{
						// 小写字母
						Idx1 = 97; // a
						Idx2 = 122; // z
					}
					break;
				case CharacterType.UpperCase:
					Idx1 = 65; // A
					Idx2 = 90; // Z
					break;
				case CharacterType.LowerCase:
					Idx1 = 97; // a
					Idx2 = 122; // z
					break;
				case CharacterType.Number:
					Idx1 = 48; // 0
					Idx2 = 57; // 9
					break;
				case CharacterType.LetterAndNumber:
					// Letter or digit is chosen first at even odds and the case after that. Each
					// digit therefore comes up 1 time in 20 (5%), while each letter comes up 1
					// time in 104 (about 0.96%).
					bool IsL = (r.Next(0,2)==1)?true:false;
					if(IsL)
					{
						// 字母
						if(r.Next(0,2)==1)
						{
							// 大写字母
							Idx1 = 65; // A
							Idx2 = 90; // Z
						}
						else
						{
							// 小写字母
							Idx1 = 97; // a
							Idx2 = 122; // z
						}					
					}
					else
					{
						// 数字
						Idx1 = 48; // 0
						Idx2 = 57; // 9
					}
					break;
				// Ascii, and any value not listed, use 33..126: the printable ASCII range without
				// the space.
				case CharacterType.Ascii:
					Idx1 = 33; // !
					Idx2 = 126; // ~
					break;
				default:
					Idx1 = 33; // !
					Idx2 = 126; // ~
					break;
			}

			// Random.Next excludes its upper bound, hence Idx2 + 1, so the last char of each
			// range, such as 'Z' or '9', can come up.
			return (char)r.Next(Idx1,Idx2+1);
		}

		/// <summary>
		/// 类似vb中的MID函数，从一个字符串重提取子串
		/// </summary>
		/// <param name="s">原字符串</param>
		/// <param name="Start">开始位置，从0开始</param>
		/// <param name="Length">截取长度</param>
		/// <returns></returns>
		public static string Mid(string s,int Start,int Length)
		{
			// A zero Length, a null or empty s, or a Start at or past the end gives "". A span
			// running past the end is cut there, so "abcdef" with Start 4 and Length 5 gives "ef".
			// Start and Length are expected to be non-negative.
			if(Length==0)
				return "";

			// 参数判断
			if((s == null) || (s==""))
				return "";

			int MaxLen = s.Length;
			
			if(Start>=MaxLen)
				return "";

			// Start < MaxLen
			if(Start+Length > MaxLen)
				return s.Substring(Start);
			else
				return s.Substring(Start,Length);
		}

		// 提取出指定字符串之间的字符串
		public static string Mid(string s,string StartWith,string EndWith)
		{
			int Start;
			// An empty or null StartWith means the text is taken from index 0.
			if(IsEmptyString(StartWith))
			{
				Start = 0;
				StartWith = "";
			}
			else
			{
				// Only the first StartWith counts, found with the case-sensitive IndexOf.
				Start = IndexOf(s,StartWith);
			}

			int End;
			string rs="";
			if(Start>=0)
			{
				Start += StartWith.Length;
				// EndWith is searched from just past StartWith, and text is returned only when End
				// lies beyond Start. No EndWith, or an EndWith right after StartWith, gives "".
				// For example, "x[ab]y" with "[" and "]": Start 1 becomes 2, End is 4, and the
				// result is "ab".
				End = IndexOf(s,EndWith,Start);

				if(End > Start)
				{
					rs = s.Substring(Start,End - Start);
				}
			}

			return rs;
		}

		public static string Remove(string s,int Left,int Right)
		{
            // Left chars come off the front and Right chars off the back. A negative count leaves
            // s unchanged, and counts that meet or pass the length give "". For example, "abcdef"
            // with 1 and 2: Substring(1) gives "bcdef", then 5 - 2 = 3 chars give "bcd".
            if (Left < 0 || Right < 0) {
                return s;
            }

            var leftRight = Left + Right;

            if (leftRight >= s.Length)
            {
                return "";
            }
            else if (leftRight == 0)
            {
                return s;
            }
            else
            {
                s = s.Substring(Left);
                s = s.Substring(0, s.Length - Right);
                return s;
            }
		}

		public static string Remove(string s,
			string StartWith,string EndWith)
		{
			if(StartWith=="" || EndWith =="")
				return s;

			int Start = s.IndexOf(StartWith);

			while(Start>=0)
			{
				// Each span runs from a StartWith through the next EndWith after Start, both
				// markers included, and is cut out with the positional Replace. For example,
				// "a<b>c<d>e" with "<" and ">": the span at 1..3 goes, giving "ac<d>e", the search
				// resumes at 2, and the result is "ace". A StartWith with no EndWith after it
				// stops the loop and stays in the text.
				int End = s.IndexOf(EndWith,Start+1);

				if(End <=0)
					break;

				End += EndWith.Length;

				s = Replace(s,Start,End-Start,"");

				// The next span may start right where this one was cut out.
				Start = s.IndexOf(StartWith,Start);
			}

			return s;
		}

		public static string Remove(string s,
			string StartWith,string EndWith,bool ReservedLine)
		{
			int Start = s.IndexOf(StartWith);

			while(Start>=0)
			{
				int End = s.IndexOf(EndWith,Start+1);

				if(End <=0)
					break;

				End += EndWith.Length;

				// The span text, markers included, is what gets replaced.
				string Src = s.Substring(Start,End-Start);

				string Value="";
				if(ReservedLine)
				{
					int cnt = GetLineCount(Src);

					// A span of cnt lines holds cnt - 1 line breaks, and keeps just those.
					string NewLine = System.Environment.NewLine;
					for(int i = 1; i < cnt;i++)
					{
						Value += NewLine;
					}
				}
				// String.Replace swaps every copy of this exact span text in s, not just the one
				// at Start, so identical later spans go in the same pass. When ReservedLine is
				// false they become empty.
				s = s.Replace(Src,Value);

				// The search goes on after the kept line breaks, where the next span may start.
				Start = s.IndexOf(StartWith,Start+Value.Length);
			}

			return s;
		}

		public static string Replace(string s,int StartIndex,int Length,
			string Value)
		{
			// A negative StartIndex or a non-positive Length leaves s as it is. When the span
			// reaches the end, only the prefix plus Value is returned. For example, "abcdef" with
			// 2, 3 and "X" gives "ab" + "X" + "f" = "abXf", while 2 and 9 give "abX".
			if((StartIndex<0) || (Length <= 0))
				return s;

			if(StartIndex+Length>=s.Length)
			{
				// 取得左边的字符串
				if(StartIndex>0)
					Value = s.Substring(0,StartIndex)+Value;

				return Value;
			}

			if(StartIndex == 0)
				return Value+s.Substring(StartIndex+Length);

			return s.Substring(0,StartIndex)+Value+
				s.Substring(StartIndex+Length);
		}

		// 字符串替换
		public static string Replace(string Expression,string Find,
			string Replacement)
		{
			// This short form passes true and so ignores case; the four-argument form takes
			// IgnoreCase explicitly.
			return Replace(Expression,Find,Replacement,0,-1,true);
		}

		public static string Replace(string Expression,string Find,
			string Replacement,bool IgnoreCase)
		{
			return Replace(Expression,Find,Replacement,0,-1,IgnoreCase);
		}

		// 如果要一次性完成，必须在Split 的时候 触发替换
		public static string Replace(string Expression,string Find,
			string Replacement,
			int StartIndex,int Count,bool IgnoreCase)
		{
			// Count -1 means no limit; any Count below -1, or a negative StartIndex, gives null.
			if(Count <-1)
				return null;
			if(StartIndex <0)
				return null;

			// An empty string from StartIndex 0 has nothing to replace and comes back as it is.
			if( (Expression==null) || (StartIndex > 0 && StartIndex >= Expression.Length) )
				return null;

			// Text before StartIndex is dropped and not put back, so "xxa-b" with StartIndex 2 and
			// "-" to "+" gives "a+b".
			if(StartIndex > 0)
				Expression = Expression.Substring(StartIndex);

			if((Find==null) ||(Find.Length==0) ||
				(Count==0))
			{
				return Expression;
			}
			
			// A non-empty Find can occur at most Expression.Length times, so that length works as
			// no limit.
			if(Count==-1)
				Count = Expression.Length;

			// Splitting with limit Count + 1 consumes at most Count delimiters and leaves the rest
			// in the last piece; joining with Replacement then puts it where each consumed Find
			// was. For example, "a-b-c" with Count 1 gives pieces "a" and "b-c", and so "a+b-c".
			// Empty pieces are kept, so "a--b" gives "a++b".
			string[] ss = Split(Expression,Find,Count+1,IgnoreCase);
			
			return LinkString(ss,Replacement);
		}

		// 快速拆分 无分隔符
		public static string[] Split(string s,int SegLength)
		{
            // 可能出现调用风险，添加检测，2024-7-15
            if (s == string.Empty || s == null)
            {
                return null;
            }

            // Full SegLength pieces are cut first, and any shorter remainder becomes the last
            // piece: "abcdefg" with 3 gives "abc", "def" and "g". SegLength must be positive.
            int Length = s.Length;
            ArrayList al = new ArrayList();

            int i=0;
            for(;i+SegLength<=Length;i+=SegLength)
            {
                al.Add(s.Substring(i,SegLength));
            }

            if(Length%SegLength != 0)
            {
                al.Add(s.Substring(i));
            }

            string[] rs = (string[])(al.ToArray(typeof(string)));

            al.Clear();

            return rs;
        }

		/// <summary>
		/// 进行字符串的分割
		/// </summary>
		/// <param name="Expression">原字符串，显示 含有分隔符的原始字符串</param>
		/// <param name="Delimiter">分割符号，可以同时有多个分隔符</param>
		/// <param name="Limit">限制，默认是-1, Integer represents the number of substrings to return. The last substring contains the remainder of the string. </param>
		/// <param name="IgnoreCase">是否忽略大小写，默认是Ture, 区分大小写，方向功能对应的方法</param>
		/// <returns></returns>
		public static string[] Split(string Expression,
			string Delimiter,int Limit,bool IgnoreCase)
		{
			// Null or empty input gives one empty piece, not an empty array.
			if(Expression==null || Expression.Length==0)
			{
				string[] rss0 = new string[1];
				rss0[0]="";
				return rss0;
			}

			// Limit -1 becomes Length + 1, the most pieces a non-empty delimiter can produce; for
			// example, ",," has length 2 and splits into 3 empty pieces.
			if(Limit == -1)
				Limit = Expression.Length+1;

			// 当分隔符是空时
			if((Delimiter==null) || (Delimiter.Length==0))
			{
				// 2006-11-21 如果是 分离是空的话
				string[] rss0 = new string[1];
				rss0[0]=Expression;
				return rss0;
			}

			// 调用StringReplace 中的代码 真正的拆分函数
			string[] rs = SplitHelper(Expression,
				Delimiter,Limit,IgnoreCase?1:0);

			return rs;
			
		}

		/// <summary>
		/// 真正的拆分函数
		/// </summary>
		/// <param name="sSrc"></param>
		/// <param name="sFind"></param>
		/// <param name="cMaxSubStrings"></param>
		/// <param name="compare"></param>
		/// <returns></returns>
		private static string[] SplitHelper(string sSrc, string sFind, int cMaxSubStrings, 
			int compare)
		{
			// An empty delimiter or an empty source gives a one-entry array holding sSrc as
			// passed.
			if((sFind==null) || (sFind.Length==0))
			{
				string[] rss1 = new string[1];
				rss1[0] = sSrc;
				return rss1;
			}

			if((sSrc==null) || (sSrc.Length==0))
			{
				string[] rss1 = new string[1];
				rss1[0] = sSrc;
				return rss1;
			}

			int lFindLen, lSrcLen, lSrcNext, lHitIndex;
			string[] Temp;
			int cSubStrings;
			string s1;
			CompareInfo CurrentCompareInfo;
			CompareOptions CurrentCompare;

			lFindLen = sFind.Length;
			lSrcLen = sSrc.Length;
			// Temp starts with room for min(20, cMaxSubStrings) + 1 pieces and grows 20 at a time,
			// never past cMaxSubStrings + 1, so a slot exists at index cString.
			cSubStrings = 20;
			if (cSubStrings > cMaxSubStrings)
				cSubStrings = cMaxSubStrings;

			Temp = new string[cSubStrings + 1];
			// compare 0 matches ordinally, so "A" and "a" differ; any other value matches under
			// the current thread culture, ignoring case, kana type and width.
			if (compare == 0)
			{
				CurrentCompareInfo = CultureInfo.InvariantCulture.CompareInfo;
				CurrentCompare = CompareOptions.Ordinal;
			}
			else
			{
				CurrentCompareInfo = Thread.CurrentThread.CurrentCulture.CompareInfo;
				CurrentCompare = CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth;
			}

			int cString = 0;
			for(int lNextSearch = 0; lNextSearch < lSrcLen; lNextSearch = lSrcNext)
			{
				lHitIndex = CurrentCompareInfo.IndexOf(sSrc, sFind, lNextSearch, lSrcLen - lNextSearch, CurrentCompare);
				// When no further delimiter exists, or this piece is the last one the limit
				// allows, all remaining text becomes the final piece. For example, "a,b,c" with
				// "," and limit 2: "a" is taken, then at cString 1 the rest, "b,c", ends the
				// array.
				if ((lHitIndex == -1) || (cString + 1 == cMaxSubStrings))
				{
					// found? or hit max
					s1 = sSrc.Substring(lNextSearch);
					if (s1 == null)
						s1 = "";
					Temp[cString] = s1;
					break;
				}

				s1 = sSrc.Substring(lNextSearch, lHitIndex - lNextSearch);
				if (s1 == null)
					s1 = "";
				Temp[cString] = s1;
				// The next search starts just past the delimiter, so matches never overlap: "aaa"
				// split on "aa" gives "" and "a".
				lSrcNext = lHitIndex + lFindLen;
				cString++;
				if (cString > cSubStrings)
				{
					cSubStrings += 20;
					if (cSubStrings > cMaxSubStrings)
						cSubStrings = cMaxSubStrings + 1;
                    
                    Temp = (string[])(ArrayHelper.CopyArray(Temp,new
						string[cSubStrings+1]));
				}

				// The next slot is set to "" ahead of time, so a delimiter at the very end leaves
				// a trailing empty piece once the text runs out: "a,b," gives "a", "b" and "".
				Temp[cString] = "";
				if (cString == cMaxSubStrings)
				{
					s1 = sSrc.Substring(lSrcNext);
					if (s1 == null)
						s1 = "";
					Temp[cString] = s1;
					break;
				}
			}

			// 原样拷贝
			if (cString + 1 == Temp.Length)
				return Temp;

            return (string[])(ArrayHelper.CopyArray(Temp,new string[cString+1]));
		}

        /// <summary>
        /// 提取出其中数字部分，仅仅提取第一个数字部分
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ExtractNumberString(string str)
        {
            // Gives the first run of digits, or "" when there is none or str is null, so "a12b345"
            // gives "12".
            string[] mc = ExtractNumberStrings(str);

            if (mc == null)
                return "";
            else
                return mc[0];
        }

        /// <summary>
        /// 提取出其中所有的数字部分
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string[] ExtractNumberStrings(string str)
        {
            if (str == null)
                return null;

            // Each maximal run of \d becomes one entry, and in .NET \d also matches non-ASCII
            // decimal digits. No run at all gives null, not an empty array.
            MatchCollection mc = Regex.Matches(str,
                @"(\d+)", 
                RegexOptions.IgnoreCase | RegexOptions.Singleline);

			if (mc.Count == 0)
				return null;

            string[] rs = new string[mc.Count];

            int i = 0;
            foreach (Match m in mc)
            {
                if (m.Success)
                {
                    rs[i] = m.Value;
                }
                else
                {
                    rs[i] = string.Empty;
                }
                i++;
            }
            return rs;
        }

        // 提取字符串的行数
        public static int GetLineCount(string s)
        {
            if(StringHelper.IsEmptyString(s))
                return 0;

            // The line count is the number of NewLine separators plus one, so "a" gives 1 and a
            // trailing separator adds an empty last line. Only Environment.NewLine counts, so
            // where it is "\r\n" a bare "\n" does not.
            int rs = 1;
            string NewLine=System.Environment.NewLine;
            int i = s.IndexOf(NewLine);

            // System.Environment.NewLine
            while(i>=0)
            {
                rs++;
                i = s.IndexOf(NewLine,i+1);
            }

            return rs;
        }
        public static bool IsEmptyString(string s)
        {
            // True only for null or ""; a string of spaces is not empty here.
            return (s=="" || s==null || s.Equals(""));
        }

        /// <summary>
        /// 进行编码的转换，不是范型 建议使用HttpHelper
        /// </summary>
        /// <param name="s"></param>
        /// <param name="srcEncode"></param>
        /// <param name="destEncode"></param>
        /// <returns></returns>
        public static string ConvertEncoding(string s,Encoding srcEncode,Encoding destEncode)
        {
            // The text is turned into bytes with srcEncode and those bytes are read back with
            // destEncode, so the chars change wherever the two encodings differ. A null or empty
            // s, or a null encoding, gives null.
            if(IsEmptyString(s))
                return null;

            if(srcEncode==null || destEncode==null)
                return null;

            byte[] bt = srcEncode.GetBytes(s);

            return destEncode.GetString(bt);
        }

        /// <summary>
        /// 除了正常显示的字符，删除其他信号字符
        /// 空格是32  /n换行0x0A    /r 回车0x0D 
        /// </summary>
        /// <param name="sourceString"></param>
        /// <returns></returns>
        public static string DeleteUnVisibleChar(string sourceString)
        {
            StringBuilder sBuilder=new StringBuilder();
            for(int i=0;i<sourceString.Length;i++)
            {
                int cValue = sourceString[i];
                // Only codes below 16 are dropped, and these include tab (9), line feed (10) and
                // carriage return (13). Codes 16 to 31, the space and DEL (127) stay, so
                // "a\tb\r\n" gives "ab".
                if(cValue>=16)
                    sBuilder.Append(sourceString[i].ToString());
            }
            return sBuilder.ToString();
        }

        // 对中文字符串按ACSCII码计算的个数，一个ASCII计为1个，一个中文计为2个
        public static int GetByteCount (string strTmp) 
        {
            int intCount=0;
            for (int i=0; i<strTmp.Length; i++) 
            {
                // Each UTF-16 char is encoded on its own. Three UTF-8 bytes, as for U+0800..U+FFFF
                // including CJK, count 2, and anything else counts 1, so "a中" gives 3 while "é",
                // with two UTF-8 bytes, gives 1.
                if (Encoding.UTF8.GetByteCount(strTmp.Substring(i,1))==3)
                {
                    intCount=intCount+2;
                }
                else
                {
                    intCount=intCount+1;
                }
            }
            return intCount;
        }

        /// <summary>
        /// True only when s is made wholly of one or more ASCII letters; an empty string, spaces or
        /// digits make it false.
        /// </summary>
        public static bool IsBlankLine(string s)
        {
            // 匹配字符串中是否存在英文字符
            return Regex.Match(s,@"^[A-Za-z]+$").Success;
        }

        /// <summary>
        /// 得到与指定字符对应的ACSII码
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int Asc(char c)
        {
            int iAsc;
            try
            {
                int iChar = Convert.ToInt32(c);
                // Codes below 128 come back unchanged; other codes go through Encoding.Default.
                if (iChar < 128)
                {
                    return iChar;
                }
                else
                {
                    Encoding ec = Encoding.Default;
                    char[] ch = {c};

                    byte[] b;
                    int iRet;

                    // A single-byte default encoding yields the char's one byte as the result.
                    if (ec.GetMaxByteCount(1) == 1)
                    {
                        // Single byte character set
                        b = new byte[1];
                        iRet = ec.GetBytes(ch, 0, 1, b, 0);
                        iAsc = b[0];
                    }
                    else
                    {
                        // Expect double-byte characters
                        b = new byte[2];
                        iRet= ec.GetBytes(ch, 0, 1, b, 0);
                        if (iRet == 1)
                        {
                            // For some double-byte character sets,
                            // GetBytes may return 1 -- apparently when
                            // the passed character is the first character
                            // of a double-byte sequence -- but you're not
                            // allowed to have only one byte, so we get
                            // rid of the first byte 
                            // (could it actually be returning the second
                            // byte?), and return that as the character's
                            // ASCII value (which is kind of weird 'cause
                            // you can't actually have an ASCII value that's
                            // greater than 128). 
                            iAsc = b[0];
                        }
                        else
                        {
                            // dbcs value is a 16-bit number, so we know
                            // it's at least two bytes; big-endian is used,
                            // so we swap accordingly (but first, for some
                            // reason, we have to use an array of bytes to
                            // extract the actual value, apparently because
                            // Windows would prefer not to use signed data).

                            if (BitConverter.IsLittleEndian == true)
                            {
                                // GetBytes writes the lead byte first, but on a little-endian
                                // machine ToInt16 reads b[0] as the low byte, so the swap makes
                                // the lead byte the high half.
                                byte bTemp = b[0];
                                b[0] = b[1];
                                b[1] = bTemp;
                            }

                            // ToInt16 is signed, so codes from 0x8000 up come out negative: bytes
                            // B0 A1 give 0xB0A1, which is read as -20319.
                            iAsc = BitConverter.ToInt16(b, 0);

                        }

                    }   // end else have to deal with more than one byte per character

                    return iAsc;

                }   // end else do serious work

            }   // end try

            catch(System.Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// 不区分双字节和单字节，得到与指定字符对应的ACSII码
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int AscW(char c)
        {
            // The UTF-16 code unit itself, with no code page involved.
            return (int)c;
        }

        public static char Chr(int CharCode)
        {
            // Accepts -32768..65535, so both the signed values Asc returns and unsigned 16-bit
            // codes are taken.
            if((CharCode<-32768)||(CharCode>65535))
            {
                throw new ArgumentException("Argument_Range_Must_Be_Two_Bytes");
            }

            if((CharCode>=0)&&(CharCode<=127))
            {
                return Convert.ToChar(CharCode);
            }

            try
            {
                // Codes outside 0..127 are decoded with the ANSI code page of the current thread
                // culture.
                Encoding SystemEncoding = Encoding.GetEncoding(StringHelper.GetLocaleCodePage());

                if(SystemEncoding.GetMaxByteCount(1) == 1)
                {
                    // A single-byte code page has no code below 0 or above 255. That case asserts
                    // in debug builds and returns the char '0'.
                    if((CharCode<0)||(CharCode>255))
                    {
                        System.Diagnostics.Debug.Assert(false,"CharCode"+"must be in the range 0-255 for DBCS");
                        return '0';
                    }

                }

                char[] SingleChar = new char[2];
                byte[] TwoBytes = new byte[2];
                Decoder DecoderObject = SystemEncoding.GetDecoder();

                if((CharCode>=0)&&(CharCode<=255))
                {
                    // Codes 0..255 are decoded as a single byte.
                    TwoBytes[0] = (byte)(CharCode & 0xFF);
                    DecoderObject.GetChars(TwoBytes, 0, 1, SingleChar, 0);
                }
                else
                {
                    // Larger or negative codes are split into a high byte and then a low byte. &
                    // 0xFF00 keeps bits 8 to 15 of a negative int too, so -20319 (0xFFFFB0A1)
                    // gives B0 then A1, the same bytes Asc combined.
                    TwoBytes[0] = (byte)((CharCode & 0xFF00)/256);
                    TwoBytes[1] = (byte)(CharCode & 0xFF);

                    DecoderObject.GetChars(TwoBytes, 0, 2, SingleChar, 0);
                }

                // Only the first decoded char is returned.
                return SingleChar[0];
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        // 不编码于当前系统编码的双子节字符
        public static char ChrW(int CharCode)
        {
            if((CharCode<-32768)||(CharCode>65535))
            {
                throw new ArgumentException("Argument_Range_Must_Be_Two_Bytes");
            }

            // & 0xFFFF maps a negative code to its 16-bit pattern, so -1 gives U+FFFF and -20319
            // gives U+B0A1.
            return Convert.ToChar(CharCode & 0xFFFF);
        }
        /// <summary>
        /// 取得当前系统设置只用的编码页  标准的ASII编码是 437
        /// </summary>
        /// <returns></returns>
        public static int GetLocaleCodePage()
        {
            // The current thread culture is read, so threads with different cultures can get
            // different pages.
            return Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;
        }

        // s2 是否包括在s1中
        public static bool IncludeInNumber(string s1,string s2)
        {
            // The comma is the default separator.
            return IncludeInNumber(s1,s2,",");
        }

        // s2 是否包括在s1中
        // 为符合多个级别的角色的初始化设计
        public static bool IncludeInNumber(string s1,string s2,string split)
        {
            // True when s2 equals s1, when s1 is empty, or when s2 is a whole item at the start,
            // end or middle of s1's separated list. With ",", "1,23,4" holds "23" through ",23,",
            // while "1,234" does not hold "23".
            if(s1==s2)
                return true;

            // xx
            // xx,
            // ,xx  
            // ,xx,
            if(s1=="" || s1.StartsWith(s2+split) 
                || s1.EndsWith(split+s2) 
                || s1.IndexOf(split+s2+split)>=0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

	/// <summary>
	/// 随机字符的类型
	/// </summary>
	public enum CharacterType
	{
		/// <summary>
		/// Values run in declaration order, from 0 up to Ascii at 5; GetRandomChar treats any
		/// unlisted value like Ascii.
		/// </summary>
		Letter,
		UpperCase,
		LowerCase,
		Number,
		LetterAndNumber,
		Ascii
	}
}
