/*
 * Names each IQClient request, plus CancelJob, for RequestResult to record which request a result
 * is for.
 */
namespace Mirilix.Q.API
{
    public enum RequestName
    {
        /// <summary>
        /// None is 0, the value a new RequestResult starts with.
        /// </summary>
        None,
        CreateJob,
        HeartBeat,
        Authenticate,
        GetJobStatus,
        ExecuteJob,
        GetJobResultItemCount,
        GetJobResultItemType,
        GetJobResultItemBlob,
        GetJobResultItemStream,
        SetJobWorkflow,
        UploadJobInput,
        UploadJobResource,
        CancelJob
    }
}
