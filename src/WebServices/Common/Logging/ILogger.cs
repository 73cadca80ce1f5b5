/*
 * Sink for text log lines; the app and the shell log through it.
 */
namespace IXVEVO.WebServices.Common.Logging
{
    public interface ILogger
    {
        void Log(string message);
    }
}
