namespace TriPlusII.Common.Tests
{
    using System;
    using System.IO;
    using System.ServiceModel;

    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Interfaces;
    using Brimerel.TriPlusII.Services;
    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class ApplicationServiceProxyTests
    {
        [Fact]
        public void CallsReachTheServiceOnTheSharedFactoryAndOnOneHandedIn()
        {
            ApplicationService service = new ApplicationService();
            ServiceHost host = ApplicationService.Open(service, ServiceDefinitions.ApplicationService_Address);
            try
            {
                ApplicationServiceProxy proxy = new ApplicationServiceProxy();
                Assert.True(proxy.StartServices());
                Assert.True(service.ServicesStarted);

                AppEnvironment environment = new AppEnvironment();
                environment.DeviceName = "Test device";
                environment.DebugFileNameSize = 42;
                bool result = false;
                proxy.SetAppEnvironment(environment, ref result);
                Assert.True(result);
                Assert.Equal("Test device", service.Environment.DeviceName);
                Assert.Equal(42, service.Environment.DebugFileNameSize);

                proxy.StopServices();
                Assert.False(service.ServicesStarted);

                // This factory must match the binding that ApplicationService.Open gives the host,
                // with security none and streamed transfer; only the timeout differs, and it sets
                // the client side's own timeouts.
                ChannelFactory<IApplicationService> factory = ServiceUtility.CreateChannelFactory<IApplicationService>(
                    ServiceDefinitions.ApplicationService_Address, null, TimeSpan.FromSeconds(30), true, true);
                Assert.True(proxy.StartServices(factory));
                proxy.Exit(factory);
                // WaitOne(0) tests the event without blocking; Exit sets it, and nothing in this
                // test resets it.
                Assert.True(service.ExitRequested.WaitOne(0));
            }
            finally
            {
                // Closing in finally frees the address even when an assertion fails, so a later
                // test can host there again.
                host.Close();
            }
        }

        [Fact]
        public void CallsReachAServiceOverTcp()
        {
            // Host and factory both build their binding from this one address through
            // CreateBinding, so they pick the same transport.
            string address = ServiceDefinitions.Base_Address_Tcp + "localhost:" + ServiceDefinitions.PortNum + ServiceDefinitions.Base_Address_TriPlusII_SecurityNone + ServiceDefinitions.ApplicationService_EndPoint;
            ApplicationService service = new ApplicationService();
            ServiceHost host = ApplicationService.Open(service, address);
            try
            {
                ChannelFactory<IApplicationService> factory = ServiceUtility.CreateChannelFactory<IApplicationService>(
                    address, null, TimeSpan.FromSeconds(30), true, true);
                Assert.True(new ApplicationServiceProxy().StartServices(factory));
                Assert.True(service.ServicesStarted);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void WithNoServiceListeningCallsGiveFalseAndAreLogged()
        {
            const string address = "net.pipe://localhost/Brimerel.Services.TriPlusII/NoServiceHere";
            ApplicationServiceProxy proxy = new ApplicationServiceProxy();
            ChannelFactory<IApplicationService> factory = ServiceUtility.CreateChannelFactory<IApplicationService>(
                address, null, TimeSpan.FromSeconds(30), true, true);

            Assert.False(proxy.StartServices(factory));
            // result starts true, so the assertion proves that the failed call wrote false into
            // it.
            bool result = true;
            proxy.SetAppEnvironment(factory, new AppEnvironment(), ref result);
            Assert.False(result);

            // The log path comes from the DebugFileName of the settings this process runs with.
            // The failure to reach the address is expected to appear there.
            string log = File.ReadAllText(GenericUtilities.GetLogFilePath(InstEnvironment.Instance.DebugFileName));
            Assert.Contains("no endpoint listening at " + address, log);
        }
    }
}
