namespace Brimerel.TriPlusII.DataObjects
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// One definition item. Type names how Data is read from an object ("Field", "Property",
    /// "Method"), or is "SubClass" or "Item" for an item with children.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ItemValue : ValueObjectBase
    {
        [DataMember]
        public string ID;

        [DataMember]
        public string Type;

        [DataMember]
        public string Data;

        [DataMember]
        public string Unit;

        [DataMember]
        public bool IsReferenceType;

        [DataMember]
        public ItemsValue Children = new ItemsValue();
    }
}
