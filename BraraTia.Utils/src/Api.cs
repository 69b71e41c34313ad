/*
 * Declares Windows interop entry points and the struct SHFileOperationA reads.
 * FileHelper.MoveToRecycle fills a ShellFile and passes it by reference. FileHelper.GetShortPath
 * hands GetShortPathName a 256-character buffer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
namespace BraraTia.Utils
{
	public sealed class Api
	{
		/// <summary>
		/// Private so the class, which holds only static members and a nested struct, cannot be
		/// instantiated.
		/// </summary>
		private Api()
		{
		} 
		/// <summary>
		/// Sequential layout keeps the fields in native order, so reordering or retyping any field
		/// would misalign what shell32 reads.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential )]
		public struct ShellFile
		{
			public IntPtr hwnd;
			public int wFunc;
			public String pFrom;
			public String pTo;
			public short fFlags;
			public bool fAnyOperationsAborted;
			public IntPtr hNameMappings;
			public String lpszProgressTitle;
		}
		/// <summary>
		/// 执行文件操作
		/// </summary>
		/// <param name="ops"></param>
		/// <returns></returns>
		[ DllImport( "shell32.dll", CharSet=CharSet.Ansi ) ]
		public static extern int SHFileOperationA( [In] ref ShellFile ops );
		
		/// <summary>
		/// 获取短路径?
		/// </summary>
		/// <param name="lpszLongPath">长路?</param>
		/// <param name="lpszShortPath">存放短路径的字符串容器</param>
		/// <param name="intLength">路径长度</param>
		/// <returns>短路径的长度，0 表示失败</returns>
		[DllImport("Kernel32.DLL", SetLastError=true, CharSet=CharSet.Auto)]
		public static extern uint GetShortPathName(string lpszLongPath,StringBuilder lpszShortPath, int intLength);
	
		/// <summary>
		/// 按区域映射字符串 (多字节版本)
		/// </summary>
		[DllImport("kernel32.dll", CharSet=CharSet.Ansi)]
		public static extern int LCMapStringA(int Locale, int dwMapFlags, byte[] lpSrcStr, int cchSrc, byte[] lpDestStr, int cchDest);

		/// <summary>
		/// 按区域映射字符串
		/// </summary>
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		public static extern int LCMapString(int Locale, int dwMapFlags, ref string lpSrcStr, int cchSrc, ref string lpDestStr, int cchDest);
	}
}
