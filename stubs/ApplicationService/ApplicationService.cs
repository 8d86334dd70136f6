// Stand-in for the local application service, which is not part of this library. The real one
// drives the instrument; this one hosts IApplicationService at
// ServiceDefinitions.ApplicationService_Address, keeps and prints what it is told, and ends after
// Exit; Ctrl+C ends it too.
namespace Brimerel.TriPlusII.Services
{
    using System;
    using System.ServiceModel;
    using System.Threading;

    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Interfaces;
    using Brimerel.TriPlusII.Utilities;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ApplicationService : IApplicationService
    {
        public bool ServicesStarted;

        public AppEnvironment Environment;

        public readonly ManualResetEvent ExitRequested = new ManualResetEvent(false);

        public bool StartServices()
        {
            ServicesStarted = true;
            Console.WriteLine("StartServices: services started");
            return true;
        }

        public void StopServices()
        {
            ServicesStarted = false;
            Console.WriteLine("StopServices: services stopped");
        }

        public void SetAppEnvironment(AppEnvironment value)
        {
            Environment = value;
            Console.WriteLine("SetAppEnvironment: DeviceName={0}, CDSSystemName={1}, LogDebugInfo={2}, ShowDebugInfo={3}, MultipleLogFiles={4}, DebugFileName={5}, DebugFileNameSize={6}",
                value.DeviceName, value.CDSSystemName, value.LogDebugInfo, value.ShowDebugInfo, value.MultipleLogFiles, value.DebugFileName, value.DebugFileNameSize);
        }

        public void Exit()
        {
            Console.WriteLine("Exit: closing");
            ExitRequested.Set();
        }

        /// <summary>
        /// Opens a host for service at address, with the binding the client's factory uses.
        /// </summary>
        public static ServiceHost Open(ApplicationService service, string address)
        {
            ServiceHost host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IApplicationService), ServiceUtility.CreateBinding(address, new TimeSpan(0, 0, 300), true, true), address);
            host.Open();
            return host;
        }

        public static void Main()
        {
            ApplicationService service = new ApplicationService();
            ServiceHost host = Open(service, ServiceDefinitions.ApplicationService_Address);
            Console.WriteLine("Application service stand-in listening at " + ServiceDefinitions.ApplicationService_Address);
            service.ExitRequested.WaitOne();
            host.Close();
            Console.WriteLine("Application service stand-in ended");
        }
    }
}
