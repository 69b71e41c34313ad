/*
 * Declares the attributes that XmlItem and XmlItemCollection read by reflection: the element name
 * of a class, the item type a collection creates, the field compared by key lookups, and fields
 * left out of XML.
 */
using System;

namespace BraraTia.XmlObjects
{
	/// <summary>
	/// 类对应的XML元素名称
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MappingToAttribute : Attribute
	{
		public string ElementName;
		public MappingToAttribute(string elementName)
		{
			ElementName = elementName;
		}
	}

	/// <summary>
	/// 集合中元素的类型
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class XmlItemTypeAttribute : Attribute
	{
		public Type ItemType;
		public XmlItemTypeAttribute(Type itemType)
		{
			ItemType = itemType;
		}
	}

	/// <summary>
	/// 按字符串查找集合元素时所比较的字段
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class KeyAttribute : Attribute
	{
		/// <summary>
		/// Must name a public field; items whose class lacks that field never match in IndexOf.
		/// </summary>
		public string FieldName;
		public KeyAttribute(string fieldName)
		{
			FieldName = fieldName;
		}
	}

	/// <summary>
	/// 不写入XML的字段
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class NonPersistentAttribute : Attribute
	{
	}
}
