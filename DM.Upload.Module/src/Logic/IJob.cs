namespace DM.Upload.Module.Logic
{
    using System;

    internal interface IJob
    {
        // ReSharper disable once InconsistentNaming - default naming convention for getters
        String GetJobInfo(String jobInfoName);

        // ReSharper disable once InconsistentNaming - default naming convention for getters
        String GetJobInfo(String jobInfoName, Int32 index);

        /// <summary>
        /// Job info names can hold several values, read one at a time by index.
        /// </summary>
        Int32 GetJobInfoCount(String jobInfoName);

        Boolean HasJobInfo(String jobInfoName);

        /// <summary>
        /// Sets the value under the name, replacing the values it held.
        /// </summary>
        void AddJobInfo(String jobInfoName, String jobInfoValue);

        // ReSharper disable once InconsistentNaming - default naming convention for getters
        Byte[] GetJobData();
    }
}
