namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Well known job info keys.
    /// </summary>
    public static class JobInfo
    {
        /// <summary>
        /// Document type of input string.
        /// </summary>
        public const string DocumentDefinition = "DocumentDefinition";

        /// <summary>
        /// Defines format of input date strings.
        /// </summary>
        public const string DocumentDateFormat = "DocumentDateFormat";

        /// <summary>
        /// Indicates opened job if it is an update to an existing document.
        /// </summary>
        public const string DocumentUpdate = "DocumentUpdate";

        /// <summary>
        /// Indicates opened job if it is a document file attachment.
        /// </summary>
        public const string DocumentAttach = "DocumentAttach";

        /// <summary>
        /// The document id if job is not an insert.
        /// </summary>
        public const string DocumentID = "DocumentID";

        /// <summary>
        /// Revision number of the document.
        /// </summary>
        public const string DocumentRevision = "DocumentRevision";

        /// <summary>
        /// The client unique key of the document if the job is not an insert.
        /// </summary>
        public const string DocumentCUK = "DocumentCUK";

        /// <summary>
        /// Original file name of input file.
        /// </summary>
        public const string FileName = "FileName";
    }
}
