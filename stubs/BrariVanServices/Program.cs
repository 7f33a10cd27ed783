// Stand-in for the BrariVan! Services (a server): the console program that loads the data file and hosts
// the services on the loopback port of its configuration until it is ended.

using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace BrariVan.Services
{
    /// <summary>
    /// The entry point of the services stand-in.
    /// </summary>
    public static class Program
    {
        private const string PortConfigParam = "Port";
        private const string DataFileConfigParam = "DataFile";
        private const int DefaultPort = 8735;
        private const string DefaultDataFile = "BrariVanServices.Data.xml";

        /// <summary>
        /// Starts the services and waits forever.
        /// </summary>
        public static void Main(string[] args)
        {
            string portText = ConfigurationManager.AppSettings[PortConfigParam];
            int port = String.IsNullOrEmpty(portText) ? DefaultPort : Int32.Parse(portText);

            string dataFile = ConfigurationManager.AppSettings[DataFileConfigParam];
            if (String.IsNullOrEmpty(dataFile))
            {
                dataFile = DefaultDataFile;
            }

            dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile);

            ServicesHost.Start(port, new ServicesData(dataFile));
            Console.WriteLine("BrariVan! Services stand-in listening on 127.0.0.1:" + port);

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
