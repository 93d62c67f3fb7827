// Stand-in for the error-report service: command line start. Prints each enquiry it receives.
using System;
using System.Threading;

namespace MILATOR.Stubs
{
    public static class Program
    {
        /// <summary>
        /// ErrorReportService.exe CONFIG: serves at the Service.IWordvoteService client endpoint address
        /// in CONFIG (Wordvote's App.config or Wordvote.exe.config) until Enter is pressed
        /// (or until it is ended, when it has no console input).
        /// </summary>
        public static void Main(string[] args)
        {
            var address = ErrorReportService.ReadAddress(args.Length > 0 ? args[0] : "Wordvote.exe.config");
            var service = new ErrorReportService(address);
            service.EnquiryReceived += enquiry => Console.WriteLine(
                "{0} report, app {1}, OS {2}, user {3}:{4}{5}", enquiry.IsTerminating ? "Terminating" : "Error",
                enquiry.AppVersion, enquiry.OSVersion, enquiry.UserId, Environment.NewLine, enquiry.Exception);
            service.Start();
            Console.WriteLine("Error-report service stand-in at {0}; Enter stops it.", address);
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            service.Stop();
        }
    }
}
