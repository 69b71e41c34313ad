/*
 * Interop structs packed to one byte and laid out in field order. TOKEN_PRIVILEGES embeds one
 * LUID_AND_ATTRIBUTES, which embeds a LUID, so it has room for a single privilege entry.
 */
using System.Runtime.InteropServices ;
using System.Management ; 
using System.ServiceProcess ; 
namespace BraraTia.Utils
{
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct LUID_AND_ATTRIBUTES
	{
		public LUID Luid;    // 指定权限的 LUID 值
		public int  Attributes;  // 权限状态
	}


	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct TOKEN_PRIVILEGES
	{
		public int  PrivilegeCount;  // 权限数目
		public LUID_AND_ATTRIBUTES Privileges;  // 权限数组
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct LUID
	{
		public uint LowPart;
		public int  HighPart;
	}
}
