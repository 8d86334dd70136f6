namespace Brimerel.TriPlusII.Utilities
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;

    public class ServiceProxyUtility
    {
        private const int MaxAttempts = 3;

        /// <summary>
        /// Opens a channel of the factory, runs code on it and closes it. Returns false when any
        /// step fails; the channel is then aborted and the error logged.
        /// </summary>
        public bool UseChannelFactory<T>(ChannelFactory<T> channelFactory, TimeSpan timeout, Action<T> code)
        {
            IClientChannel channel = null;
            try
            {
                for (int attempt = 1; ; attempt++)
                {
                    WaitForListener(channelFactory.Endpoint.Address.Uri);
                    T service = channelFactory.CreateChannel();
                    channel = (IClientChannel)service;
                    channel.OperationTimeout = timeout;
                    channel.Open();
                    try
                    {
                        code(service);
                        break;
                    }
                    catch (IOException) when (attempt < MaxAttempts)
                    {
                        // Under Mono a named pipe connection that comes while the service makes
                        // its pipe anew after the last call is reset before the request is read,
                        // so the request is sent again on a new channel. .NET reports transport
                        // errors as CommunicationException, which is not retried.
                    }
                }

                channel.Close();
                return true;
            }
            catch (Exception ex)
            {
                if (channel != null)
                {
                    channel.Abort();
                }

                LogUtility.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Under Mono on Linux a net.pipe service listens on a Unix socket named "CoreFxPipe_" and
        /// the pipe name in the temp folder, and the client waits without end for a pipe that
        /// nobody listens on, where .NET fails at once. This waits up to a second for the socket to
        /// listen, as it does again a moment after each call, and otherwise throws
        /// EndpointNotFoundException. Elsewhere it returns at once.
        /// </summary>
        private static void WaitForListener(Uri address)
        {
            const string UnixSockets = "/proc/net/unix";
            if (address.Scheme != "net.pipe" || !File.Exists(UnixSockets))
            {
                return;
            }

            string path = Path.GetTempPath() + "CoreFxPipe_" + address.LocalPath.Substring(1).Replace('/', '\\');
            for (int wait = 0; wait < 20; wait++)
            {
                foreach (string line in File.ReadAllLines(UnixSockets))
                {
                    // Num RefCount Protocol Flags Type St Inode Path; flag 0x10000 marks a
                    // listening socket.
                    string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length == 8 && fields[7] == path && (Convert.ToInt32(fields[3], 16) & 0x10000) != 0)
                    {
                        return;
                    }
                }

                Thread.Sleep(50);
            }

            throw new EndpointNotFoundException("There was no endpoint listening at " + address + ".");
        }
    }
}
