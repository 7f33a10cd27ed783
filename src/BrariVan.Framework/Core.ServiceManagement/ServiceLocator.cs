using System;
using System.Collections;
using System.Configuration;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace BrariVan.Core.ServiceManagement
{
    /// <summary>
    /// The names under which the BrariVan! Services publish their service objects.
    /// </summary>
    public static class ServicesNames
    {
        public const string Configuration = "Configuration";
        public const string Licensing = "Licensing";
        public const string Metadata = "Metadata";
        public const string Security = "Security";
        public const string SessionManagement = "SessionManagement";
        public const string Administration = "Administration";
    }

    /// <summary>
    /// Base of the service facades: an object of the BrariVan! Services reached over .NET Remoting.
    /// </summary>
    public abstract class Service : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Published service objects live as long as the services.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting lifetime service never expires the object while its
            // domain runs.
            return null;
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Reaches the service objects at the <c>ServicesUrl</c> of the program's configuration.
    /// </summary>
    public static class ServiceLocator
    {
        public const string ServicesUrlConfigParam = "ServicesUrl";
        private const string DefaultServicesUrl = "tcp://localhost:8735/";
        private static readonly object _lock = new object();
        private static bool _isChannelRegistered;

        public static string ServicesUrl
        {
            get
            {
                string url = ConfigurationManager.AppSettings[ServicesUrlConfigParam];
                return String.IsNullOrEmpty(url) ? DefaultServicesUrl : url;
            }
        }

        /// <summary>
        /// The host name of the services.
        /// </summary>
        public static string ServicesHost
        {
            // This throws UriFormatException when the configured URL is not absolute.
            get { return new Uri(ServicesUrl).Host; }
        }

        public static T GetService<T>(string name) where T : class
        {
            RegisterChannel();
            // GetObject only builds a proxy. An unreachable or wrong URL fails at the first call
            // on the returned object, not here.
            return (T)Activator.GetObject(typeof(T), ServicesUrl + name);
        }

        /// <summary>
        /// The binary TCP channel: a client channel, or with a port one that also serves on the loopback address.
        /// </summary>
        public static void RegisterChannel(int port = -1)
        {
            lock (_lock)
            {
                // The first registration wins for the whole process. A later call with a port is
                // ignored, so a process that serves must call this with its port before any
                // GetService.
                if (_isChannelRegistered)
                {
                    return;
                }

                IDictionary properties = new Hashtable();
                // Remoting refuses a second channel with the same name.
                properties["name"] = "BrariVan.tcp";
                if (port < 0)
                {
                    ChannelServices.RegisterChannel(new TcpClientChannel(properties, new BinaryClientFormatterSinkProvider()), false);
                }
                else
                {
                    properties["port"] = port;
                    // The server side listens on the loopback address only, so other machines
                    // cannot connect to this port.
                    properties["bindTo"] = "127.0.0.1";
                    BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                    // Calls into this server are deserialized at the Low type filter level.
                    serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                    ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
                }

                // The flag is set only after registration returns. If RegisterChannel throws, the
                // next call tries again.
                _isChannelRegistered = true;
            }
        }
    }
}
