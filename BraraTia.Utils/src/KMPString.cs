/*
 * Finds a substring with the Knuth-Morris-Pratt method, optionally lowercasing both strings in the
 * current culture first.
 */
using System;
using System.Globalization;

namespace BraraTia.Utils
{
	/// <summary>
	/// 采用KMP算法在字符串中查找子串
	/// </summary>
	public class KMPString
	{
		private string _Source;
		private bool _IgnoreCase = false;

		public KMPString(string Source)
		{
			_Source = Source;
		}

		/// <summary>
		/// 是否忽略大小写
		/// </summary>
		public bool IgnoreCase
		{
			get { return _IgnoreCase; }
			set { _IgnoreCase = value; }
		}

		/// <summary>
		/// 返回子串从StartPos开始第一次出现的位置，找不到时返回-1
		/// </summary>
		public int IndexOf(string SubString, int StartPos)
		{
			string s = _Source;
			string p = SubString;
			if (_IgnoreCase)
			{
				s = s.ToLower(CultureInfo.CurrentCulture);
				p = p.ToLower(CultureInfo.CurrentCulture);
			}
			// StartPos equal to the length is allowed, so an empty pattern can match at the very
			// end.
			if (StartPos < 0 || StartPos > s.Length)
				return -1;
			if (p.Length == 0)
				return StartPos;

			// next[i] 是 p[0..i] 的最长相等前后缀长度
			int[] next = new int[p.Length];
			int k = 0;
			// For p = "abab" this loop yields next = [0,0,1,2]. On a mismatch, k falls back to a
			// shorter border instead of restarting at zero.
			for (int i = 1; i < p.Length; i++)
			{
				while (k > 0 && p[i] != p[k])
					k = next[k - 1];
				if (p[i] == p[k])
					k++;
				next[i] = k;
			}

			int j = 0;
			// The source index never moves back, and a mismatch only shrinks j. A full match of a
			// 4-char pattern ending at i = 5 returns 2.
			for (int i = StartPos; i < s.Length; i++)
			{
				while (j > 0 && s[i] != p[j])
					j = next[j - 1];
				if (s[i] == p[j])
					j++;
				if (j == p.Length)
					return i - p.Length + 1;
			}
			return -1;
		}
	}
}
