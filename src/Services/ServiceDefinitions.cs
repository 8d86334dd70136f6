/*
 * Holds the fixed addresses of the local services. Each named-pipe address is a base plus one
 * endpoint suffix per service, and separate pieces and port numbers are given for TCP.
 */
namespace Brimerel.TriPlusII.Services
{
    public class ServiceDefinitions
    {
        public const string StatusService_EndPoint = "/ITriPlusIIStatusService";

        public const string VirInstService_EndPoint = "/ITriPlusIIVirtualInstrument";

        public const string ApplicationService_EndPoint = "/IApplicationService";

        /// <summary>
        /// Each full address is Base_Address plus the matching endpoint suffix.
        /// </summary>
        public const string StatusService_Address = Base_Address + StatusService_EndPoint;

        public const string VirInstService_Address = Base_Address + VirInstService_EndPoint;

        public const string ApplicationService_Address = Base_Address + ApplicationService_EndPoint;

        /// <summary>
        /// Declared after the addresses that use it. Const values are resolved at compile time, so
        /// declaration order does not matter; ApplicationService_Address is this base followed by
        /// "/IApplicationService".
        /// </summary>
        public const string Base_Address = "net.pipe://localhost/Brimerel.Services.TriPlusII";

        /// <summary>
        /// These are only parts of a TCP address. No full TCP address is put together in this
        /// class.
        /// </summary>
        public const string Base_Address_Tcp = "net.tcp://";
        public const string Base_Address_TriPlusII = "/Brimerel.Services.TriPlusII";
        public const string Base_Address_TriPlusII_SecurityNone = "/Brimerel.Services.TriPlusII.SecurityNone";
        public const int PortNum = 62000;
        public const int CTCRouterPortNum = 63000;
    }
}
