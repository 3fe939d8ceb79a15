using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the WCF channel to the application server at net.tcp://valueA:valueB/ followed by
    /// the contract's name. The binding has no security, and its transport session is the one the
    /// session-mode contract needs.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel
        {
            get { return channel; }
        }
    }
}
