namespace Brimerel.TriPlusII.DataObjects
{
    using Brimerel.TriPlusII.Utilities;

    public class InstEnvironment
    {
        /// <summary>
        /// The settings this process runs with.
        /// </summary>
        public static AppEnvironment Instance
        {
            get
            {
                return Singleton<AppEnvironment>.Instance;
            }
        }
    }
}
