/*
 * A table element keyed by Id, with a persisted field collection and a DetailTables collection
 * marked NonPersistent. Every constructor creates both collections, and Dispose empties them after
 * the base class disposes.
 */
using BraraTia.XmlObjects;

namespace obsaNo.WorkFlow.XmlObject
{
	[MappingTo("Table")]
	[Key("Id")]
	public class XmlTable:XmlItem
	{
		public XmlFieldCollection Fields;
		[NonPersistent]
		public XmlTableCollection DetailTables;

        public string Id;
        public string Name;
		/// <summary>
		/// Chains with an empty Id, so Fields and DetailTables always exist.
		/// </summary>
		public XmlTable():this("")
		{
		}
		public XmlTable(string Id)
		{
			DetailTables = new XmlTableCollection();
			Fields = new XmlFieldCollection();
            this.Id = Id;
		}
		public override void Dispose() 
		{
			base.Dispose();
			Fields.Clear();
			DetailTables.Clear();
		}
	}
}
