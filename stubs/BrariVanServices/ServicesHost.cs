// Stand-in for the BrariVan! Services (a server): publishes the service objects over .NET Remoting TCP
// on a loopback port, under the names the client asks for.

using System.Collections.Generic;
using System.Runtime.Remoting;
using BrariVan.Core.ServiceManagement;

namespace BrariVan.Services
{
    /// <summary>
    /// Hosts the services of the stand-in in this process.
    /// </summary>
    public static class ServicesHost
    {
        private static readonly Dictionary<string, Service> _published = new Dictionary<string, Service>();

        /// <summary>
        /// Publishes the service under that name, in place of any object published under it before.
        /// </summary>
        public static void Publish(string name, Service service)
        {
            lock (_published)
            {
                Service previous;
                if (_published.TryGetValue(name, out previous))
                {
                    RemotingServices.Disconnect(previous);
                    _published.Remove(name);
                }

                RemotingServices.Marshal(service, name);
                _published[name] = service;
            }
        }

        /// <summary>
        /// Registers the TCP channel on 127.0.0.1 at that port and publishes the six services over the data.
        /// </summary>
        public static void Start(int port, ServicesData data)
        {
            ServiceLocator.RegisterChannel(port);

            Publish(ServicesNames.Configuration, new ServicesConfiguration(data));
            Publish(ServicesNames.Licensing, new ServicesLicensing(data));
            Publish(ServicesNames.Metadata, new ServicesMetadata(data));
            Publish(ServicesNames.Security, new ServicesSecurity(data));
            Publish(ServicesNames.SessionManagement, new ServicesSessionManagement(data));
            Publish(ServicesNames.Administration, new ServicesAdministration(data));
        }
    }
}
