// Stand-in for the error-report service that Wordvote's WordvoteServiceClient calls: a small
// self-hosted WCF service on this machine that takes QueryErrorReport and keeps every enquiry.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace MILATOR.Stubs
{
    /// <summary>
    /// The server side of Service.IWordvoteService: same contract name, configuration name,
    /// namespace and actions. Mono's client looks the configuration name up by scanning the loaded
    /// assemblies; finding it here first keeps it from scanning Wordvote, whose WPF types Mono
    /// cannot load.
    /// </summary>
    [ServiceContract(Name = "IWordvoteService", ConfigurationName = "Service.IWordvoteService", Namespace = "http://tempuri.org/")]
    public interface IErrorReportService
    {
        [OperationContract(Action = "http://tempuri.org/IWordvoteService/QueryErrorReport", ReplyAction = "http://tempuri.org/IWordvoteService/QueryErrorReportResponse")]
        void QueryErrorReport(ReceivedEnquiry enquiry);
    }

    /// <summary>
    /// The service's view of MILATOR.Wordvote.Service.ErrorReportEnquiry.
    /// </summary>
    [DataContract(Name = "ErrorReportEnquiry", Namespace = "http://tempuri.org/")]
    public class ReceivedEnquiry
    {
        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public bool IsTerminating { get; set; }

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public string OSVersion { get; set; }

        [DataMember]
        public int UserId { get; set; }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ErrorReportService : IErrorReportService
    {
        private readonly Uri address;
        private ServiceHost host;

        /// <summary>
        /// Every enquiry received, oldest first. Lock it while reading.
        /// </summary>
        public List<ReceivedEnquiry> Received { get; } = new List<ReceivedEnquiry>();

        public event Action<ReceivedEnquiry> EnquiryReceived;

        public ErrorReportService(Uri address)
        {
            this.address = address;
        }

        /// <summary>
        /// The address of the Service.IWordvoteService client endpoint in a configuration file.
        /// </summary>
        public static Uri ReadAddress(string configFile)
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = configFile };
            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            foreach (ChannelEndpointElement endpoint in ServiceModelSectionGroup.GetSectionGroup(config).Client.Endpoints)
            {
                if (endpoint.Contract == "Service.IWordvoteService")
                {
                    return endpoint.Address;
                }
            }
            throw new ConfigurationErrorsException("No Service.IWordvoteService endpoint in " + configFile);
        }

        public void Start()
        {
            // Exact host name matching keeps the listener on the configured (loopback) host.
            var binding = new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact };
            host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(IErrorReportService), binding, address);
            host.Open();
        }

        public void Stop()
        {
            if (host != null)
            {
                host.Close();
                host = null;
            }
        }

        public void QueryErrorReport(ReceivedEnquiry enquiry)
        {
            lock (Received)
            {
                Received.Add(enquiry);
            }
            EnquiryReceived?.Invoke(enquiry);
        }
    }
}
