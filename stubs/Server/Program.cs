// Stand-in for the Review Assistant server, which is not part of this code. It hosts the
// service contract IReviewAssistantService (Devart.ReviewAssistant.Contracts) under WCF with BindingHelper.CreateCompatibleBinding
// and serves the users, projects and reviews of an XML data file (see ServerData.cs, data.xml).
using System;
using System.ServiceModel;
using System.Threading;
using Devart.ReviewAssistant.Contracts;

namespace StandIn.Server
{
    public static class Program
    {
        /// <summary>
        /// StandInServer.exe ADDRESS DATAFILE, e.g. http://127.0.0.1:8085/review_assistant/ data.xml.
        /// Runs until the process is stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: StandInServer.exe ADDRESS DATAFILE");
                return 1;
            }
            ServiceHost host = Start(args[0], args[1]);
            Console.WriteLine("Serving {0} at {1}", args[1], host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Opens the service at BindingHelper.GetContractUrl(address) over the data of the file.
        /// </summary>
        public static ServiceHost Start(string address, string dataFile)
        {
            var host = new ServiceHost(new ReviewAssistantService(ServerData.Load(dataFile)));
            var binding = BindingHelper.CreateCompatibleBinding(new TimeSpan(0, 0, 30), new TimeSpan(0, 2, 0), false);
            var endpoint = host.AddServiceEndpoint(typeof(IReviewAssistantService), binding, BindingHelper.GetContractUrl(address));
            BindingHelper.SetupEndPoint(endpoint);
            host.Open();
            return host;
        }
    }
}
