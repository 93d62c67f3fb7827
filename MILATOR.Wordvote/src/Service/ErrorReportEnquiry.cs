/*
 * A data contract holding one error report; only properties marked DataMember are serialised, each
 * under its property name.
 */
using System.Runtime.Serialization;

namespace MILATOR.Wordvote.Service
{
    /// <summary>
    /// One error report, sent with IWordvoteService.QueryErrorReport.
    /// </summary>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class ErrorReportEnquiry
    {
        /// <summary>
        /// The report carries the exception as a plain string, not as an exception object.
        /// </summary>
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
}
