using System.IO;
using Mirilix.Q.API.DataModel.Internal;

namespace Mirilix.Q.API
{
    /// <summary>
    /// Low-level job calls to the server: authenticate, create a job, upload inputs and resources,
    /// set the workflow, execute, then read result items by index.
    /// </summary>
    internal interface IQClient
    {
        /// <summary>
        ///  Ensure Pro Server has authenticated the instance of this application.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="appId"></param>
        /// <param name="appInstanceId"></param>
        /// <returns></returns>
        string Authenticate(string userName, string password, string appId, string appInstanceId);

        /// <summary>
        /// Create a new Pro Server job.
        /// </summary>
        /// <returns></returns>
        int CreateJob();

        /// <summary>
        /// Check the status of a Pro Server job.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        int GetJobStatus(int jobId);

        /// <summary>
        /// Get the number of result items available as a result of job execution.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        int GetJobResultItemCount(int jobId);

        /// <summary>
        /// Get the type of a particular job result item.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="resultItemIndex"></param>
        /// <returns></returns>
        string GetJobResultItemType(int jobId, int resultItemIndex);

        /// <summary>
        /// Get a job result item as an array of bytes.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="resultItemIndex"></param>
        /// <returns></returns>
        byte[] GetJobResultItemBlob(int jobId, int resultItemIndex);

        /// <summary>
        /// Get a job result item as a Stream.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="resultItemIndex"></param>
        /// <returns></returns>
        Stream GetJobResultItemStream(int jobId, int resultItemIndex);

        /// <summary>
        /// Execute a job, will run all of the instructions contained in the job
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        int ExecuteJob(int jobId);

        /// <summary>
        /// Set the workflow object to be used when executing a job.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="workflow"></param>
        /// <returns></returns>
        int SetJobWorkflow(int jobId, Workflow workflow);

        /// <summary>
        /// Upload an input file to Pro Server for later processing.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="name"></param>
        /// <param name="mimeType"></param>
        /// <param name="inputStream"></param>
        /// <returns></returns>
        int UploadJobInput(int jobId, string name, string mimeType, Stream inputStream);

        /// <summary>
        /// Upload a resource file to Pro Server for later processing.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="name"></param>
        /// <param name="mimeType"></param>
        /// <param name="inputStream"></param>
        /// <returns></returns>
        int UploadJobResource(int jobId, string name, string mimeType, Stream inputStream);

        /// <summary>
        /// Refresh an existing authentication to maintain server topology.
        /// </summary>
        /// <returns></returns>
        int HeartBeat();
    }
}
