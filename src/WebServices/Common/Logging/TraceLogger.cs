/*
 * Writes each message as one line to the System.Diagnostics.Trace listeners.
 */
using System.Diagnostics;

namespace IXVEVO.WebServices.Common.Logging
{
    public class TraceLogger : ILogger
    {
        public void Log(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
