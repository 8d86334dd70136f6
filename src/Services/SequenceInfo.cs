/*
 * Carries sequence data as separate data-contract and XML-serializable lists, one per column: row
 * number, vial, method file, method bytes, injection volume and blank-run flag. Nothing in the
 * class ties entries together or keeps the six lists the same length, so callers must keep index i
 * in step across them.
 */
namespace Brimerel.TriPlusII.Services
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Brimerel.TriPlusII.DataObjects;

    [Serializable()]
    [XmlRoot("SequenceInfo")]
    [DataContract]
    public class SequenceInfo : ValueObjectBase
    {
        [DataMember]
        public List<int> RowNumbers = new List<int>();

        [DataMember]
        public List<string> Vials = new List<string>();

        [DataMember]
        public List<string> InstrumentMethodFiles = new List<string>();

        [DataMember]
        public List<byte[]> InstrumentMethodData = new List<byte[]>();

        [DataMember]
        public List<double> InjectionVolumes = new List<double>();

        [DataMember]
        public List<bool> BlankRun = new List<bool>();
    }
}
