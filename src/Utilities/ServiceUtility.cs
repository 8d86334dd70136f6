namespace Brimerel.TriPlusII.Utilities
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class ServiceUtility
    {
        /// <summary>
        /// A factory for the service at address, over the binding CreateBinding gives for it.
        /// identity may be null.
        /// </summary>
        public static ChannelFactory<T> CreateChannelFactory<T>(string address, EndpointIdentity identity, TimeSpan timeout, bool securityNone, bool streamed)
        {
            Binding binding = CreateBinding(address, timeout, securityNone, streamed);
            return new ChannelFactory<T>(binding, new EndpointAddress(new Uri(address), identity));
        }

        /// <summary>
        /// The binding for an address: net.tcp addresses get a TCP binding, all others a named
        /// pipe binding. Client and service must use the same settings; under Mono a named pipe
        /// works only streamed.
        /// </summary>
        public static Binding CreateBinding(string address, TimeSpan timeout, bool securityNone, bool streamed)
        {
            TransferMode transferMode = streamed ? TransferMode.Streamed : TransferMode.Buffered;
            Binding binding;
            if (address.StartsWith("net.tcp:", StringComparison.OrdinalIgnoreCase))
            {
                NetTcpBinding tcpBinding = new NetTcpBinding(securityNone ? SecurityMode.None : SecurityMode.Transport);
                tcpBinding.TransferMode = transferMode;
                binding = tcpBinding;
            }
            else
            {
                NetNamedPipeBinding pipeBinding = new NetNamedPipeBinding(securityNone ? NetNamedPipeSecurityMode.None : NetNamedPipeSecurityMode.Transport);
                pipeBinding.TransferMode = transferMode;
                binding = pipeBinding;
            }

            binding.OpenTimeout = timeout;
            binding.CloseTimeout = timeout;
            binding.SendTimeout = timeout;
            binding.ReceiveTimeout = timeout;
            return binding;
        }
    }
}
