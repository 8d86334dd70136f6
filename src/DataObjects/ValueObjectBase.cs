namespace Brimerel.TriPlusII.DataObjects
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Brimerel.TriPlusII.Utilities;

    /// <summary>
    /// Base of the data objects that are read from XML or sent to the services.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ValueObjectBase
    {
        /// <summary>
        /// Reads an object of the given type from XML. A failure is logged and gives null.
        /// </summary>
        public static object Deserialize(Type type, string xml)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(type);
                using (StringReader reader = new StringReader(xml))
                {
                    return serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Called once after an object has been read, for a subclass to finish it. The base has
        /// nothing to finish.
        /// </summary>
        public virtual void FinalSerializer()
        {
        }
    }
}
