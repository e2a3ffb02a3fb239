/*
 * Opens a host for the administration service and one for the ID service, prints every endpoint
 * URI, blocks until Enter is pressed, then closes both hosts.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace IDManager.Host
{
    /// <summary>
    /// Console host: serves each service at its address in App.config until Enter is pressed.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // HostTests reads the printed URIs in this order, taking the first for administration
            // and the second for IDs.
            ServiceHost[] hosts = new ServiceHost[]
            {
                new ServiceHost(typeof(IDManager.ServiceImplementation.IDAdministration)),
                new ServiceHost(typeof(IDManager.ServiceImplementation.IDManager))
            };
            foreach (ServiceHost host in hosts)
            {
                host.Open();
                foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine(endpoint.Address.Uri);
                }
            }
            // HostTests stops reading at this exact line.
            Console.WriteLine("Press Enter to stop.");
            Console.ReadLine();
            foreach (ServiceHost host in hosts)
            {
                host.Close();
            }
        }
    }
}
