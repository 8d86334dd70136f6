namespace Brimerel.TriPlusII.DataObjects
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A list of definition items; the root of MethodDataDefinition.xml.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ItemsValue : ValueObjectBase
    {
        [DataMember]
        public List<ItemValue> Items = new List<ItemValue>();
    }
}
