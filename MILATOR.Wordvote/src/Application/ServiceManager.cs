/*
 * Sends error reports to the remote service in two ways. QueryErrorReport sends a non-terminating
 * report on a background thread and never lets a failure escape. QueryTerminatingErrorReport sends
 * on the calling thread with IsTerminating set and turns any failure into an ErrorReportException.
 * Both build the same enquiry from the given text, the application version and the OS version
 * string, with user id 0, and close the client whenever it was constructed.
 */
using System;

using MILATOR.Wordvote.Service;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Application
{
    public static class ServiceManager
    {
        public static void QueryErrorReport(string exceptionText)
        {
            // The thread object is configured first and is started only after its Execute handler
            // is assigned below.
            var thread = new ThreadManager(ThreadEnum.Background, 0, 1);

            // Runs off the calling thread, with the text this call was given. Any failure is
            // swallowed, so reporting can never raise a new error inside the app.
            thread.Execute = (sender, e) =>
            {
                WordvoteServiceClient client = null;
                try
                {
                    client = new WordvoteServiceClient();
                    var enquiry = new ErrorReportEnquiry()
                    {
                        Exception = exceptionText,
                        IsTerminating = false,
                        AppVersion = WordvoteApp.ApplicationVersion,
                        OSVersion = Environment.OSVersion.ToString(),
                        UserId = 0
                    };
                    client.QueryErrorReport(enquiry);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Null when the client constructor itself failed, so there is nothing to
                    // close.
                    if (client != null)
                    {
                        client.Close();
                    }
                }
            };

            thread.Start();
        }

        /// <summary>
        /// Blocks until the send completes; callers must catch ErrorReportException, which carries
        /// no detail of the original failure.
        /// </summary>
        public static void QueryTerminatingErrorReport(string exceptionText)
        {
            WordvoteServiceClient client = null;
            try
            {
                client = new WordvoteServiceClient();
                var enquiry = new ErrorReportEnquiry()
                {
                    Exception = exceptionText,
                    IsTerminating = true,
                    AppVersion = WordvoteApp.ApplicationVersion,
                    OSVersion = Environment.OSVersion.ToString(),
                    UserId = 0
                };
                client.QueryErrorReport(enquiry);
            }
            catch (Exception)
            {
                throw new ErrorReportException();
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }
        }
    }
}
