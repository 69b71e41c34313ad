/*
 * Maps an object to and from XML by reflection over its public instance fields, so the field names
 * form the schema. WriteXml emits an element named by MappingTo or the class name, with one child
 * per non-null field. Strings are written as CDATA, nested items and collection contents go inside
 * the field element, and other values are written as invariant text. ReadXml walks the same fields
 * and looks up each child by name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace BraraTia.XmlObjects
{
	/// <summary>
	/// XML对象：公共字段按字段名写成子元素，字符串写成CDATA，null字符串不写；
	/// 字段本身是集合时写成以字段名命名的元素，内含集合的各个元素
	/// </summary>
	public class XmlItem : IDisposable
	{
		public virtual void Dispose()
		{
		}

		public string ToXmlString()
		{
			StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter writer = new XmlTextWriter(sw);
			WriteXml(writer);
			writer.Close();
			return sw.ToString();
		}

		/// <summary>
		/// 读取XML并检查语法，语法不对时抛出XmlException
		/// </summary>
		public void FromXmlString(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			ReadXml(doc.DocumentElement);
		}

		internal static string ElementName(Type type)
		{
			MappingToAttribute map = (MappingToAttribute)Attribute.GetCustomAttribute(type, typeof(MappingToAttribute));
			return map == null ? type.Name : map.ElementName;
		}

		internal static FieldInfo[] PersistentFields(Type type)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!field.IsDefined(typeof(NonPersistentAttribute), true))
					list.Add(field);
			}
			return (FieldInfo[])list.ToArray(typeof(FieldInfo));
		}

		internal void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(ElementName(GetType()));
			foreach (FieldInfo field in PersistentFields(GetType()))
			{
				object value = field.GetValue(this);
				// Null fields are left out. On reading, a missing element makes strings and nested
				// items null and leaves other value fields unchanged.
				if (value == null)
					continue;
				writer.WriteStartElement(field.Name);
				if (value is XmlItemCollection)
				{
					((XmlItemCollection)value).WriteItems(writer);
				}
				else if (value is XmlItem)
				{
					((XmlItem)value).WriteXml(writer);
				}
				else if (value is string)
				{
					string s = (string)value;
					// 含有"]]>"时分成几段CDATA
					foreach (string part in s.Replace("]]>", "]]\0>").Split('\0'))
						if (part != "")
							writer.WriteCData(part);
				}
				else
				{
					writer.WriteString(ToText(value));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The "R" and "o" formats round-trip floats, doubles and dates exactly. Enums are written
		/// as names, which Enum.Parse reads back.
		/// </summary>
		private static string ToText(object value)
		{
			if (value is float)
				return ((float)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is double)
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is DateTime)
				return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal void ReadXml(XmlElement element)
		{
			foreach (FieldInfo field in PersistentFields(GetType()))
			{
				XmlElement child = element[field.Name];
				if (typeof(XmlItemCollection).IsAssignableFrom(field.FieldType))
				{
					XmlItemCollection items = (XmlItemCollection)field.GetValue(this);
					if (items == null)
					{
						// A null collection field is created with its parameterless constructor.
						// It is cleared even when its element is missing.
						items = (XmlItemCollection)Activator.CreateInstance(field.FieldType);
						field.SetValue(this, items);
					}
					items.Clear();
					if (child != null)
						items.ReadItems(child);
				}
				else if (typeof(XmlItem).IsAssignableFrom(field.FieldType))
				{
					XmlItem item = null;
					if (child != null && child.FirstChild is XmlElement)
					{
						item = (XmlItem)Activator.CreateInstance(field.FieldType);
						// The first child node must be an element; its name is not checked.
						item.ReadXml((XmlElement)child.FirstChild);
					}
					field.SetValue(this, item);
				}
				else if (field.FieldType == typeof(string))
				{
					field.SetValue(this, child == null ? null : child.InnerText);
				}
				else if (child != null)
				{
					field.SetValue(this, FromText(child.InnerText, field.FieldType));
				}
			}
		}

		private static object FromText(string text, Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, text);
			if (type == typeof(DateTime))
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
