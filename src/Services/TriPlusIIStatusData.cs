/*
 * A data-contract snapshot of instrument and sequence-run state. Its defaults describe a failed
 * server, so a fresh instance reports ServerFailed and "Server failed" until real values are set.
 * Clone copies it field by field through GenericUtilities.Clone.
 */
using System.Runtime.Serialization;

using Brimerel.GCMS.Xcalibur;
using Brimerel.TriPlusII.DataObjects;
using Brimerel.TriPlusII.Utilities;

namespace Brimerel.TriPlusII.Services
{
    [DataContract]
    public class TriPlusIIStatusData : ValueObjectBase, System.ICloneable
    {
        [DataMember]
        public bool IsAlive;

        [DataMember]
        public bool IsNotInSequenceRun;

        [DataMember]
        public bool IsPreviousSampleInjected;

        [DataMember]
        public bool IsPreviousSampleDone;

        [DataMember]
        public bool IsHasErrorInSequenceRun;

        [DataMember]
        public bool IsRunningBatch;

        /// <summary>
        /// Strings are ICloneable, so GenericUtilities.Clone clones the string fields. A null
        /// string in the source leaves the new instance's default instead, so a null LastError
        /// comes out as "".
        /// </summary>
        public object Clone()
        {
            return GenericUtilities.Clone(this);
        }
        [DataMember]
        public VirInstStatus VirInstStatus = VirInstStatus.ServerFailed;

        [DataMember]
        public string DeviceName = "TriPlus 100 LS";

        [DataMember]
        public string StatusMessage = "Server failed";

        [DataMember]
        public string LastError = "";

        [DataMember]
        public string HardwareVersion = "";

        [DataMember]
        public string FirmwareVersion = "";

        //Error Message
        [DataMember]
        public string ErrorMessage = "";
    }
}
