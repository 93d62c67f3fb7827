using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MILATOR.Stubs;
using MILATOR.Tests.Vote;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using Xunit;

namespace MILATOR.Tests.Service
{
    /// <summary>
    /// Job 11: error reports reach the error-report service, here the stand-in at the address in this project's App.config.
    /// </summary>
    [Collection("WordvoteApp")]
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

        /// <summary>
        /// Job 5: a vote whose handset pages cannot be built (a scale of 21 steps) is reported from
        /// the build's own thread, and the program goes on.
        /// </summary>
        [Fact]
        public void ErrorBuildingTheHandsetPagesIsReported()
        {
            var service = new ErrorReportService(Address);
            service.Start();
            try
            {
                var handsets = new Handsets();
                WordvoteApp.TheFactory.TheQuiz.Items.Add(new NumberScaleItem { Question = "How many?", ScaleMinimum = 0, ScaleMaximum = 20 });
                WordvoteApp.ActiveGame = handsets.Game;
                Assert.True(SpinWait.SpinUntil(() => { lock (service.Received) return service.Received.Count == 1; }, 10000));
                Assert.Contains("ArgumentOutOfRangeException", service.Received[0].Exception);
            }
            finally
            {
                service.Stop();
            }
        }

        /// <summary>
        /// Two reports sent back to back each arrive with their own text.
        /// </summary>
        [Fact]
        public void ErrorReportsAreDeliveredWithoutBlockingTheCaller()
        {
            var service = new ErrorReportService(Address);
            service.Start();
            try
            {
                // While the test holds the list the service cannot finish the call, so only a send
                // off the calling thread lets QueryErrorReport return.
                lock (service.Received)
                {
                    Assert.True(Task.Run(() =>
                    {
                        ServiceManager.QueryErrorReport("System.Exception: first");
                        ServiceManager.QueryErrorReport("System.Exception: second");
                    }).Wait(5000));
                }
                Assert.True(SpinWait.SpinUntil(() => { lock (service.Received) return service.Received.Count == 2; }, 10000));
                Assert.False(service.Received[0].IsTerminating);
                Assert.Equal(new[] { "System.Exception: first", "System.Exception: second" }, service.Received.Select(r => r.Exception).OrderBy(t => t));
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
