/*
 * Forwards application-service operations over a WCF channel of IApplicationService. Each
 * operation has two forms: one takes a ChannelFactory from the caller, and the other reuses the
 * instance's own m_ChannelFactory, built for ServiceDefinitions.ApplicationService_Address. In
 * both forms the service call is wrapped in an anonymous delegate. That delegate is handed to
 * ServiceProxyUtility.UseChannelFactory together with the factory and the 300-second m_TimeOut.
 */
namespace Brimerel.TriPlusII.Services
{
    using System;
    using System.ServiceModel;

    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Interfaces;
    using Brimerel.TriPlusII.Utilities;

    public class ApplicationServiceProxy
    {
        /// <summary>
        /// Built once per proxy instance from the named-pipe application-service address with a
        /// 300-second span. The parameterless overloads below all go through this factory.
        /// </summary>
        public ChannelFactory<IApplicationService> m_ChannelFactory = ServiceUtility.CreateChannelFactory<IApplicationService>(ServiceDefinitions.ApplicationService_Address, null, new TimeSpan(0, 0, 300), true, true);

        #region Private Definitions

        /// <summary>
        /// 300 seconds, the same span passed when m_ChannelFactory is created. It is given as the
        /// timeout for every call.
        /// </summary>
        private TimeSpan m_TimeOut = new TimeSpan(0, 0, 300);

        private ServiceProxyUtility ServiceProxyUtility = new ServiceProxyUtility();

        #endregion Private Definitions

        #region IApplicationService

        public bool StartServices(ChannelFactory<IApplicationService> channelFactory)
        {
            bool retValue = false;

            // The delegate captures retValue, so it stays false unless the delegate runs and
            // stores the service's answer.
            ServiceProxyUtility.UseChannelFactory<IApplicationService>(channelFactory, m_TimeOut, delegate (IApplicationService service)
            {
                retValue = service.StartServices();
            });

            return retValue;
        }

        public void StopServices(ChannelFactory<IApplicationService> channelFactory)
        {
            ServiceProxyUtility.UseChannelFactory<IApplicationService>(channelFactory, m_TimeOut, delegate (IApplicationService service)
            {
                service.StopServices();
            });
        }

        public void SetAppEnvironment(ChannelFactory<IApplicationService> channelFactory, AppEnvironment value, ref bool result)
        {
            // result takes UseChannelFactory's own return value, not anything from the service,
            // whose SetAppEnvironment returns nothing here.
            result = ServiceProxyUtility.UseChannelFactory<IApplicationService>(channelFactory, m_TimeOut, delegate (IApplicationService service)
            {
                service.SetAppEnvironment(value);
            });
        }

        public void Exit(ChannelFactory<IApplicationService> channelFactory)
        {
            ServiceProxyUtility.UseChannelFactory<IApplicationService>(channelFactory, m_TimeOut, delegate (IApplicationService service)
            {
                service.Exit();
            });
        }

        /// <summary>
        /// Each parameterless overload passes m_ChannelFactory to the matching factory-taking
        /// version.
        /// </summary>
        public bool StartServices()
        {
            return StartServices(m_ChannelFactory);
        }

        public void StopServices()
        {
            StopServices(m_ChannelFactory);
        }

        public void SetAppEnvironment(AppEnvironment value, ref bool result)
        {
            SetAppEnvironment(m_ChannelFactory, value, ref result);
        }

        public void Exit()
        {
            Exit(m_ChannelFactory);
        }
        #endregion IApplicationService
    }
}
