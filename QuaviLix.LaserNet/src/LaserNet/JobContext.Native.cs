/*
 * Wraps a native job context. GetJob builds a new Job wrapper on each call, and FailJob passes the
 * configuration, job and reason to Module1.
 */
using System;
namespace QuaviLix.LaserNet
{
	public partial class JobContext
	{
		internal unsafe JobContext(global::JobContext* native) { jobContext = native; }
		public unsafe Job GetJob(int index) { return new Job(Module1.JobContextGetJob(jobContext, index)); }
		public unsafe void FailJob(JobModuleConfiguration config, Job job, String reason) {
			Module1.JobContextFailJob(jobContext, config.configObject, job.job, reason);
			// GC.KeepAlive keeps the managed Job reachable until the native call has returned.
			GC.KeepAlive(job);
		}
	}
}
