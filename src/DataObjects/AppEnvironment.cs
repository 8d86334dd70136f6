namespace Brimerel.TriPlusII.DataObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Settings of an application: how it logs and what it is called. An application sends them to
    /// its service; InstEnvironment.Instance holds the ones this process runs with.
    /// </summary>
    [DataContract]
    public class AppEnvironment
    {
        /// <summary>
        /// One log file by default, emptied past DebugFileNameSize bytes.
        /// </summary>
        [DataMember]
        public bool MultipleLogFiles = false;

        [DataMember]
        public long DebugFileNameSize = 10 * 1024 * 1024;

        [DataMember]
        public string DebugFileName = "TriPlusII.txt";

        /// <summary>
        /// Logging is on and no message boxes are shown.
        /// </summary>
        [DataMember]
        public bool ShowDebugInfo = false;

        [DataMember]
        public bool LogDebugInfo = true;

        [DataMember]
        public string DeviceName = "TriPlus 100 LS";

        [DataMember]
        public string CDSSystemName = "CDS";
    }
}
