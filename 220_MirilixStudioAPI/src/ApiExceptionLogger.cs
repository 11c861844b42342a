/*
 * Logs every unhandled Web API exception through log4net at error level, with the HTTP method and
 * request URI.
 */
using System.Web.Http.ExceptionHandling;
using log4net;
using System.Reflection;

namespace Mirilix.Studio.API
{
    public class ApiExceptionLogger : ExceptionLogger
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void Log(ExceptionLoggerContext context)
        {
            // The exception object goes to log4net separately, so its stack trace is kept.
            string msg = string.Format("Unhandled error processing {0} for {1}", context.Request.Method, context.Request.RequestUri);
            log.Error(msg, context.Exception);
        }
    }
}
