/*
 * Adds managed methods to Job that each pass the wrapped native job pointer, with their arguments,
 * to a Module1 function and return its result. They cover job infos by tag name and index, the
 * job's data and id, substituting job infos into text, and saving the job.
 */
using System;
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	public partial class Job
	{
		/// <summary>
		/// Only the pointer is stored, and every method below passes it along.
		/// </summary>
		internal unsafe Job(global::Job* native) { job = native; }
		public unsafe String GetJobInfo(String tagName, int index) { return Module1.JobGetJobInfo(job, tagName, index); }
		public unsafe byte[] GetJobInfoData(String tagName, int index) { return Module1.JobGetJobInfoData(job, tagName, index); }
		public unsafe int GetJobInfoCount(String tagName) { return Module1.JobGetJobInfoCount(job, tagName); }
		/// <summary>
		/// The bool crosses the boundary as a single unsigned byte, as the return attribute sets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HasJobInfo(String tagName) { return Module1.JobHasJobInfo(job, tagName); }
		/// <summary>
		/// The replace flag is marshalled as a single byte as well. The flags value passes through
		/// unchanged.
		/// </summary>
		public unsafe void AddJobInfo(String tagName, byte[] tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, int flags) { Module1.JobAddJobInfo(job, tagName, tagValue, replace, flags); }
		public unsafe void AddJobInfo(String tagName, String tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, int flags) { Module1.JobAddJobInfo(job, tagName, tagValue, replace, flags); }
		public unsafe void AddJobInfoClean(String tagName, byte[] tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, int flags) { Module1.JobAddJobInfo(job, tagName, tagValue, replace, flags); }
		public unsafe void AddJobInfoClean(String tagName, String tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, int flags) { Module1.JobAddJobInfo(job, tagName, tagValue, replace, flags); }
		public unsafe void DeleteJobInfo(String name, int index) { Module1.JobDeleteJobInfo(job, name, index); }
		public unsafe byte[] GetJobData() { return Module1.JobGetJobData(job); }
		public unsafe String GetJobID() { return Module1.JobGetJobID(job); }
		/// <summary>
		/// The text and the job pointer go to Module1, and its returned string is passed back
		/// unchanged.
		/// </summary>
		public unsafe String SubstituteJobInfosText(String text) { return Module1.JobSubstituteJobInfosText(job, text); }
		/// <summary>
		/// Whether job data goes into the saved bytes is chosen by withJobData.
		/// </summary>
		public unsafe byte[] Save([MarshalAs(UnmanagedType.U1)] bool withJobData) { return Module1.JobSave(job, withJobData); }
	}
}
