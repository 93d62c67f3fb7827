using System;
using System.ServiceModel;
using System.CodeDom.Compiler;

namespace MILATOR.Wordvote.Service
{
    [ServiceContract(ConfigurationName = "Service.IWordvoteService")]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IWordvoteService
    {
        [OperationContract(Action = "http://tempuri.org/IWordvoteService/QueryErrorReport", ReplyAction = "http://tempuri.org/IWordvoteService/QueryErrorReportResponse")]
        void QueryErrorReport(ErrorReportEnquiry enquiry);
    }
}
