/*
 * Checks data objects on their own. A fresh TriPlusIIStatusData has failed-server defaults, and
 * its Clone compares equal yet changes apart. SequenceInfo is read from XML by
 * ValueObjectBase.Deserialize and comes back whole through a DataContractSerializer round trip.
 * Deserialize gives null when the XML cannot be read.
 */
namespace TriPlusII.Common.Tests
{
    using System.IO;
    using System.Runtime.Serialization;

    using Brimerel.GCMS.Xcalibur;
    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Services;
    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class DataObjectTests
    {
        [Fact]
        public void NewStatusReadsAsFailedServerAndItsCloneIsEqualAndSeparate()
        {
            TriPlusIIStatusData status = new TriPlusIIStatusData();
            Assert.Equal(VirInstStatus.ServerFailed, status.VirInstStatus);
            Assert.False(status.IsAlive);
            Assert.Equal("Server failed", status.StatusMessage);

            status.IsAlive = true;
            status.LastError = "E1";
            TriPlusIIStatusData copy = (TriPlusIIStatusData)status.Clone();
            Assert.NotSame(status, copy);
            Assert.True(copy.IsAlive);
            // The test expects Compare over TriPlusIIStatusData's members to give 0 for the clone.
            Assert.Equal(0, GenericUtilities.Compare(status, copy, typeof(TriPlusIIStatusData)));
            // Setting the copy's field leaves the original's alone, so the two are separate
            // objects.
            copy.LastError = "E2";
            Assert.Equal("E1", status.LastError);
        }

        [Fact]
        public void SequenceInfoIsReadFromXmlAndComesBackWholeAsADataContract()
        {
            // Each list's items use XmlSerializer's default element names for int, string, double
            // and bool. InstrumentMethodFiles is absent here and still reads as an empty list, not
            // null.
            string xml = "<SequenceInfo><RowNumbers><int>1</int><int>2</int></RowNumbers>"
                + "<Vials><string>A1</string><string>A2</string></Vials>"
                + "<InjectionVolumes><double>1.5</double></InjectionVolumes>"
                + "<BlankRun><boolean>true</boolean></BlankRun></SequenceInfo>";
            SequenceInfo info = (SequenceInfo)ValueObjectBase.Deserialize(typeof(SequenceInfo), xml);
            Assert.Equal(new[] { 1, 2 }, info.RowNumbers);
            Assert.Equal(new[] { "A1", "A2" }, info.Vials);
            Assert.Equal(new[] { 1.5 }, info.InjectionVolumes);
            Assert.Equal(new[] { true }, info.BlankRun);
            Assert.Empty(info.InstrumentMethodFiles);

            info.InstrumentMethodFiles.Add("m.meth");
            // A byte array is added so that the round trip also covers nested array data.
            info.InstrumentMethodData.Add(new byte[] { 1, 2, 3 });
            DataContractSerializer serializer = new DataContractSerializer(typeof(SequenceInfo));
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, info);
            stream.Position = 0;
            SequenceInfo sent = (SequenceInfo)serializer.ReadObject(stream);
            Assert.Equal(info.RowNumbers, sent.RowNumbers);
            Assert.Equal(info.Vials, sent.Vials);
            Assert.Equal(info.InstrumentMethodFiles, sent.InstrumentMethodFiles);
            Assert.Equal(new byte[] { 1, 2, 3 }, sent.InstrumentMethodData[0]);
            Assert.Equal(info.InjectionVolumes, sent.InjectionVolumes);
            Assert.Equal(info.BlankRun, sent.BlankRun);
        }

        [Fact]
        public void DeserializeGivesNullForXmlThatDoesNotRead()
        {
            // The XML stops inside RowNumbers; Deserialize catches the read error, logs it and
            // returns null.
            Assert.Null(ValueObjectBase.Deserialize(typeof(SequenceInfo), "<SequenceInfo><RowNumbers>"));
        }
    }
}
