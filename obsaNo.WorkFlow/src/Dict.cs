/*
 * A plain property bag of id, app id, type, name, color and memo values, with no behaviour.
 */
using System;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// Dict 的摘要说明。
	/// </summary>
	public class Dict
	{
		public int Id{get;set;}
		public int AppId{get;set;}
		public string Type{get;set;}
		public string Name{get;set;}
		public string Color{get;set;}
		public string Memo{get;set;}
	}
}
