using QuaviLix.LaserNet;

namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Adapts the QuaviLix Job to IJob by pure delegation.
    /// </summary>
    internal class LnJob : IJob
    {
        private readonly Job _job;

        public LnJob(Job job)
        {
            _job = job;
        }

        #region Implementation of IJob

        public string GetJobInfo(string jobInfoName)
        {
            return _job.GetJobInfo(jobInfoName);
        }

        public string GetJobInfo(string jobInfoName, int index)
        {
            return _job.GetJobInfo(jobInfoName, index);
        }

        public int GetJobInfoCount(string jobInfoName)
        {
            return _job.GetJobInfoCount(jobInfoName);
        }

        public bool HasJobInfo(string jobInfoName)
        {
            return _job.HasJobInfo(jobInfoName);
        }

        public void AddJobInfo(string jobInfoName, string jobInfoValue)
        {
            _job.AddJobInfo(jobInfoName, jobInfoValue);
        }

        public byte[] GetJobData()
        {
            return _job.GetJobData();
        }

        /// <summary>
        /// Shows only the job ID.
        /// </summary>
        public override string ToString()
        {
            return $"LNJob[JobID: {_job.GetJobID()}]";
        }

        #endregion
    }
}
