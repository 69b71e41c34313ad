/*
 * Re-indents an XML string with tabs by parsing it and writing its root element back out without
 * an XML declaration.
 */
using System;
using System.IO;
using System.Xml;

namespace BraraTia.Utils
{
	/// <summary>
	/// XML辅助函数
	/// </summary>
	public class XmlHelper
	{
		private XmlHelper()
		{
		}

		/// <summary>
		/// 将XML缩进排版，不加XML声明
		/// </summary>
		public static string FormalXml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "\t";
			settings.OmitXmlDeclaration = true;
			StringWriter sw = new StringWriter();
			XmlWriter writer = XmlWriter.Create(sw, settings);
			// Nodes outside the root, such as comments, are dropped.
			doc.DocumentElement.WriteTo(writer);
			// Closing flushes the writer before sw is read.
			writer.Close();
			return sw.ToString();
		}
	}
}
