using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
namespace MILATOR.Wordvote.Service
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    public class WordvoteServiceClient : ClientBase<IWordvoteService>, IWordvoteService
    {
        public WordvoteServiceClient()
        {
        }

        public WordvoteServiceClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public WordvoteServiceClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public WordvoteServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public WordvoteServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        public void QueryErrorReport(ErrorReportEnquiry enquiry)
        {
            this.Channel.QueryErrorReport(enquiry);
        }
    }
}
