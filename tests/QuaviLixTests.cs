/*
 * Exercises the job module layer through NativeHost: jobs are created, placed in a job context,
 * settled by a module or context call, and each test reads back the recorded outcome and reason.
 * The job info test checks append versus replace and whether the change reaches EngineLog.Lines.
 * The profile test checks the inhouse regional defaults. The appender test checks how log4net
 * levels and exceptions become engine log entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using log4net.Layout;
using LN.LogAppender;
using NativeState;
using QuaviLix.LaserNet;
using Xunit;

namespace DmUpload.Tests
{
    using Job = QuaviLix.LaserNet.Job;
    using JobContext = QuaviLix.LaserNet.JobContext;

    public class QuaviLixTests
    {
        /// <summary>
        /// DefaultModule overrides nothing, so OnJobsReceived runs the base JobModule
        /// implementation; null is passed straight to the base constructor.
        /// </summary>
        private class DefaultModule : JobModule
        {
            public DefaultModule() : base(null) { }
        }

        /// <summary>
        /// Jobs are added in argument order.
        /// </summary>
        internal static JobContext Context(params Job[] jobs)
        {
            var context = NativeHost.NewJobContext();
            foreach (var job in jobs)
                context.AddJobW(job);
            return context;
        }

        /// <summary>
        /// Each entry is the outcome, a colon, then the reason: a job failed with "broken" gives
        /// "failed:broken", and a committed job with no reason gives "committed:". Select is
        /// deferred, so the states are read only when the assertion enumerates the result, after
        /// the call under test.
        /// </summary>
        private static IEnumerable<string> Outcomes(params Job[] jobs)
        {
            return jobs.Select(j => NativeHost.StateOf(j).Outcome + ":" + NativeHost.StateOf(j).Reason);
        }

        [Fact]
        public void DefaultOnJobsReceivedFailsEveryJobWithItsFixedReason()
        {
            Job a = NativeHost.NewJob("a", null), b = NativeHost.NewJob("b", null);
            var configuration = NativeHost.NewModuleConfiguration(new Dictionary<string, string>());
            new DefaultModule().OnJobsReceived(configuration, Context(a, b));
            // Both jobs must end failed with the same fixed reason, so the default handler has to
            // fail every job in the context, not just the first.
            Assert.Equal(Enumerable.Repeat("failed:Not specified in QuaviLix::LaserNet::JobContext::FailJob!", 2), Outcomes(a, b));
        }

        [Fact]
        public void CommitAllJobsAndFailAllJobsSettleEveryJob()
        {
            Job a = NativeHost.NewJob("a", null), b = NativeHost.NewJob("b", null);
            var configuration = NativeHost.NewModuleConfiguration(new Dictionary<string, string>());
            var context = Context(a, b);
            context.CommitAllJobs(configuration);
            Assert.Equal(new[] { "committed:", "committed:" }, Outcomes(a, b));
            // The same jobs are settled again, and the later outcome and reason replace the
            // committed state.
            context.FailAllJobs(configuration, "broken");
            Assert.Equal(new[] { "failed:broken", "failed:broken" }, Outcomes(a, b));
            // Without a reason, FailAllJobs records its own fixed text, which differs from the
            // text FailJob uses in the default handler.
            context.FailAllJobs(configuration);
            Assert.Equal("failed:Not specified in QuaviLix::LaserNet::JobContext::FailAllJobs!", Outcomes(a).Single());
        }

        [Fact]
        public void AddJobInfoReplacesOrAppendsAndLogsUnlessAskedNotTo()
        {
            var job = NativeHost.NewJob("j", null);
            // With both trailing flags false, a second value for the same key is appended, giving
            // a count of 2. No EngineLog line may read "Key=two".
            job.AddJobInfo("Key", "one", false, false);
            job.AddJobInfo("Key", "two", false, false);
            Assert.Equal(new[] { 2, 0 }, new[] { job.GetJobInfoCount("Key"), EngineLog.Lines.Count(l => l.Value == "Key=two") });
            Assert.Equal("one", job.GetJobInfo("Key"));
            // Index 1 reads the second appended value, while the one-argument overload returns the
            // first.
            Assert.Equal("two", job.GetJobInfo("Key", 1));

            // With the default flags, the call leaves a single value for the key and logs a
            // JobInfo entry of the form key=value.
            job.AddJobInfo("Key", "three");
            Assert.Equal(1, job.GetJobInfoCount("Key"));
            Assert.Contains(new KeyValuePair<JobModule.EventType, string>(JobModule.EventType.JobInfo, "Key=three"), EngineLog.Lines);

            job.DeleteJobInfo("Key");
            Assert.False(job.HasJobInfo("Key"));
        }

        [Fact]
        public void InhouseRegionalProfileUsesPlainNumbersAndCompactDates()
        {
            var profile = JobModule.CreateInhouseRegionalProfile();
            Assert.Equal(new object[] { ".", 0, 4, "yyyyMMdd", true }, new object[] { profile.Number.DecimalSymbol, profile.Number.NumberOfDecimals, profile.Currency.NumberOfDecimals, profile.Date.ShortFormat, profile.IsInhouse });
            // Each call builds a separate profile instance.
            Assert.NotSame(profile, JobModule.CreateInhouseRegionalProfile());
        }

        [Fact]
        public void LogAppenderMapsLevelsToEventTypesAndAddsTheException()
        {
            // The %message pattern renders exactly the event message, so each expected entry is
            // "at " followed by the level name.
            var appender = new LnLogAppender { Layout = new PatternLayout("%message") };
            var expected = new Dictionary<Level, JobModule.EventType>
            {
                { Level.Debug, JobModule.EventType.LnMdlEvtInfo },
                { Level.Info, JobModule.EventType.LnMdlEvtInfo },
                { Level.Warn, JobModule.EventType.LnMdlEvtWarning },
                { Level.Error, JobModule.EventType.LnMdlEvtError },
                { Level.Fatal, JobModule.EventType.LnMdlEvtInfo },
            };
            foreach (var level in expected)
            {
                appender.DoAppend(new LoggingEvent(typeof(QuaviLixTests), null, "test", level.Key, "at " + level.Key, null));
                // Every append must add an entry at the end of EngineLog.Lines, paired with the
                // event type mapped from the level.
                Assert.Equal(new KeyValuePair<JobModule.EventType, string>(level.Value, "at " + level.Key), EngineLog.Lines.Last());
            }
            appender.DoAppend(new LoggingEvent(typeof(QuaviLixTests), null, "test", Level.Error, "failed", new InvalidOperationException("why")));
            // With an exception attached, the message is followed by a space and the exception's
            // text in parentheses. StartsWith avoids matching the stack trace text that may
            // follow.
            Assert.StartsWith("failed (System.InvalidOperationException: why", EngineLog.Lines.Last().Value);
        }
    }
}
