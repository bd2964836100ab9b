/*
 * Forwards log4net events to the job module's event log. Each event is formatted by the configured
 * layout, any exception text is appended, and its level picks the module event type.
 */
using System;

namespace LN.LogAppender
{
    using log4net.Appender;
    using log4net.Core;
    using System.IO;
    using System.Globalization;
    using ql=QuaviLix.LaserNet.JobModule;

    public class LnLogAppender : AppenderSkeleton
    {
        private string Concat(ref LoggingEvent loggingEvent)
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            // Uses the invariant culture so the text does not vary with the machine's locale.
            this.Layout.Format(sw, loggingEvent);

            if (loggingEvent.ExceptionObject != null)
                sw.Write(" (" + loggingEvent.GetExceptionString() + ")");

            return sw.ToString();
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            Level level = loggingEvent.Level;

            // Only Warn and Error get their own types; Debug, Info, Fatal and any other level are
            // logged as info events.
            if (Level.Debug.Equals(level))
                ql.LogEvent(ql.EventType.LnMdlEvtInfo, Concat(ref loggingEvent));
            else if (Level.Info.Equals(level))
                ql.LogEvent(ql.EventType.LnMdlEvtInfo, Concat(ref loggingEvent));
            else if (Level.Warn.Equals(level))
                ql.LogEvent(ql.EventType.LnMdlEvtWarning, Concat(ref loggingEvent));
            else if (Level.Error.Equals(level))
                ql.LogEvent(ql.EventType.LnMdlEvtError, Concat(ref loggingEvent));
            else
                ql.LogEvent(ql.EventType.LnMdlEvtInfo, Concat(ref loggingEvent));
        }
    }
}
