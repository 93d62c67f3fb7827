using System;
using System.Threading;
using System.Threading.Tasks;
using MILATOR.Stubs;
using MILATOR.Wordvote.Application;
using Xunit;

namespace MILATOR.Tests.Service
{
    /// <summary>
    /// Job 11: error reports reach the error-report service, here the stand-in at the address in this project's App.config.
    /// </summary>
    public class ErrorReportTests
    {
        static readonly Uri Address = ErrorReportService.ReadAddress(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

        [Fact]
        public void TerminatingReportDeliversTheExceptionText()
        {
            var service = new ErrorReportService(Address);
            service.Start();
            try
            {
                ServiceManager.QueryTerminatingErrorReport("System.Exception: boom");
                var enquiry = Assert.Single(service.Received);
                Assert.True(enquiry.IsTerminating);
                Assert.Equal("System.Exception: boom", enquiry.Exception);
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void TerminatingReportWithNoServiceThrowsErrorReportException()
        {
            Assert.Throws<ErrorReportException>(() => ServiceManager.QueryTerminatingErrorReport("System.Exception: boom"));
        }

        [Fact]
        public void ErrorReportIsDeliveredWithoutBlockingTheCaller()
        {
            var service = new ErrorReportService(Address);
            service.Start();
            try
            {
                // While the test holds the list the service cannot finish the call, so only a send
                // off the calling thread lets QueryErrorReport return.
                lock (service.Received)
                {
                    Assert.True(Task.Run(() => ServiceManager.QueryErrorReport("System.Exception: late")).Wait(5000));
                }
                Assert.True(SpinWait.SpinUntil(() => { lock (service.Received) return service.Received.Count == 1; }, 10000));
                Assert.False(service.Received[0].IsTerminating);
                Assert.Equal("System.Exception: late", service.Received[0].Exception);
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
