/*
 * Builds the text used as the name and dedup key for exception events: type name plus stack trace.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Mirilix.Core.Utilities.Analytics
{
    public static class AnalyticsExceptionLogger
    {
        public static string ToAnalyticsString(this Exception ex)
        {
            return ex.GetType() + " " + ex.StackTrace;
        }
    }
}
