/*
 * Holds a list of XmlItem objects and maps them to XML as a root element whose children are the
 * items. Reading creates every child element as the type named by XmlItemType on the collection
 * class. Key lookups compare, ignoring case, the field named by KeyAttribute on each item's class.
 * XmlItem calls WriteItems and ReadItems for collection fields, so a collection field's element
 * holds the items directly.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace BraraTia.XmlObjects
{
	/// <summary>
	/// XML对象集合：根元素名称来自MappingTo，每个元素按XmlItemType创建，
	/// 按字符串查找时比较元素类上Key所指定的字段 (不区分大小写)
	/// </summary>
	public class XmlItemCollection
	{
		private ArrayList list = new ArrayList();

		protected ArrayList InnerList
		{
			get { return list; }
		}

		public int Count
		{
			get { return list.Count; }
		}

		public int Add(XmlItem item)
		{
			return list.Add(item);
		}

		public void Clear()
		{
			list.Clear();
		}

		/// <summary>
		/// 返回Key字段等于key的元素序号，找不到时返回-1
		/// </summary>
		public int IndexOf(string key)
		{
			// A linear scan that returns the first match. The attribute and field are looked up
			// again for each item, and items without them, or with a null value, are skipped.
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				KeyAttribute attr = (KeyAttribute)Attribute.GetCustomAttribute(item.GetType(), typeof(KeyAttribute));
				if (attr == null)
					continue;
				FieldInfo field = item.GetType().GetField(attr.FieldName);
				object value = field == null ? null : field.GetValue(item);
				if (value != null && string.Compare(value.ToString(), key, StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			}
			return -1;
		}

		public bool Contains(string key)
		{
			return IndexOf(key) >= 0;
		}

		public void Remove(string key)
		{
			// Removes only the first matching item.
			int index = IndexOf(key);
			if (index >= 0)
				list.RemoveAt(index);
		}

		public string ToXmlString()
		{
			StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter writer = new XmlTextWriter(sw);
			writer.WriteStartElement(XmlItem.ElementName(GetType()));
			WriteItems(writer);
			writer.WriteEndElement();
			writer.Close();
			return sw.ToString();
		}

		/// <summary>
		/// 从XML文件中读取集合
		/// </summary>
		public void Load(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			// The file is parsed before Clear, so a load that throws leaves the current items in
			// place.
			doc.Load(fileName);
			Clear();
			ReadItems(doc.DocumentElement);
		}

		internal void WriteItems(XmlWriter writer)
		{
			foreach (XmlItem item in list)
				item.WriteXml(writer);
		}

		internal void ReadItems(XmlElement parent)
		{
			// The collection class must carry XmlItemType. Every child element, whatever its name,
			// becomes that type, and text or comment nodes are skipped.
			XmlItemTypeAttribute attr = (XmlItemTypeAttribute)Attribute.GetCustomAttribute(GetType(), typeof(XmlItemTypeAttribute));
			foreach (XmlNode node in parent.ChildNodes)
			{
				if (node is XmlElement)
				{
					XmlItem item = (XmlItem)Activator.CreateInstance(attr.ItemType);
					item.ReadXml((XmlElement)node);
					list.Add(item);
				}
			}
		}
	}
}
