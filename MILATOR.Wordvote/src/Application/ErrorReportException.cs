/*
 * Exception raised when sending a terminating error report fails.
 */
using System;

namespace MILATOR.Wordvote.Application
{
    public class ErrorReportException : Exception
    {
        public ErrorReportException() : base() { }
    }
}
