/*
 * Copies the leading elements that both arrays can hold into the target and returns the target.
 */
using System;

namespace BraraTia.Utils
{
	/// <summary>
	/// 数组辅助函数
	/// </summary>
	public class ArrayHelper
	{
		private ArrayHelper()
		{
		}

		/// <summary>
		/// 将src中的元素拷贝到dest中，拷贝两者都能容纳的个数，返回dest
		/// </summary>
		public static Array CopyArray(Array src, Array dest)
		{
			// A source of length 5 and a target of length 3 copy three elements.
			Array.Copy(src, dest, Math.Min(src.Length, dest.Length));
			return dest;
		}
	}
}
