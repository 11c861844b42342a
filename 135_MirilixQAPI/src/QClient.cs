/*
 * Sends document jobs to an HTTP job server and reads back their results. Each high-level
 * operation builds a Job from QTask steps, usually an open step, an operation step and, for
 * operations that change the file, a close step with Save set. ExecuteJob(Job) turns the tasks
 * into a Workflow and merges consecutive activities of the matching Type. It then sends the
 * workflow with SetJobWorkflow, starts it with ExecuteJob(int) and, when asked to wait, polls
 * GetJobStatus on a background thread before downloading the result items. The low-level request
 * methods share one HttpClient, the token and LastRequestResult; they record an exception as error
 * code 800 instead of throwing, while the high-level methods throw QException when no job is
 * created or the final code is not 200.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Linq;

using Mirilix.Q.API.DataModel.Internal;
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.ConversionTasks;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;
using Mirilix.Q.API.DataModel.Operations.Results;
using Mirilix.Q.API.Model;
using Mirilix.Q.API.Operations;
using Demeanor;

namespace Mirilix.Q.API {
  /// <summary>
  /// One instance holds a single HttpClient, token, API path, LastRequestResult and polling flag,
  /// and every request method reads or changes that shared state. Calls on one instance from
  /// several threads at once therefore interleave the default headers and LastRequestResult.
  /// Authenticate (or an assigned AuthToken) has to come before the token-bearing requests for them
  /// to carry a token.
  /// </summary>
  public class QClient : IQClient, IQScript, IQConversion {

    #region Client Properties

    /// <summary>
    /// Authentication token sent with each request
    /// </summary>
    protected string m_oAuthToken;

    /// <summary>
    /// Authenticate sets this from the server reply. Assigning it directly reuses a token obtained
    /// elsewhere. Each token-bearing request reads the value at the moment it adds the header, so a
    /// change applies from the next request on.
    /// </summary>
    public string AuthToken {
      get { return m_oAuthToken; }
      set {
        m_oAuthToken = value;
      }
    }

    /// <summary>
    /// API path
    /// </summary>
    private string m_oApiPath;

    /// <summary>
    /// Prefix put in front of every request path, relative to the HttpClient BaseAddress. The
    /// constructor gives it its first value, and a later assignment applies to the next request
    /// built.
    /// </summary>
    public string ApiPath {
      get { return m_oApiPath; }
      set { m_oApiPath = value; }
    }

    /// <summary>
    /// API server address
    /// </summary>
    private string m_oServerAddress;

    /// <summary>
    /// Only stores the string. The HttpClient BaseAddress was fixed from the constructor argument,
    /// so assigning this property later does not change where requests are sent.
    /// </summary>
    public string ServerAddress {
      get { return m_oServerAddress; }
      set { m_oServerAddress = value; }
    }

    /// <summary>
    /// HTTP client with built-in connection pooling supporting multiple requests at once
    /// </summary>
    protected HttpClient m_oHttpClient;

    /// <summary>
    /// Information about the last made request
    /// </summary>
    private RequestResult m_oLastRequestResult;

    /// <summary>
    /// Each request method replaces this with a fresh RequestResult named after itself, then fills
    /// in that request's error code and message. After a high-level operation it therefore
    /// describes the last low-level request that ran. When the call waited, that is a status or
    /// result-item request made from the polling thread.
    /// </summary>
    public RequestResult LastRequestResult {
      get { return m_oLastRequestResult; }
      set { m_oLastRequestResult = value; }
    }

    /// <summary>
    /// Set when the caller stops waiting, so the polling thread ends
    /// </summary>
    private volatile bool m_bStopPolling;

    #endregion

    #region Client Constructors

    /// <summary>
    /// Client constructor
    /// </summary>
    /// <param name="baseAddress">Server address</param>
    public QClient(string baseAddress = "http://localhost") {
      // The handler caps the size of request content it will buffer at 10485760 bytes, which is 10
      // × 1024 × 1024.
      var httpClientHandler = new HttpClientHandler() {
        MaxRequestContentBufferSize = 10485760 //10MB
      };

      // The same string is kept for ServerAddress and parsed into the BaseAddress. new Uri throws
      // UriFormatException for a string that is not an absolute URI, so a bad address fails
      // construction rather than the first request.
      this.m_oServerAddress = baseAddress;
      this.m_oHttpClient = new HttpClient(httpClientHandler);
      this.m_oHttpClient.BaseAddress = new Uri(baseAddress);
      // Starts empty, so any token-bearing request made before Authenticate sends the token header
      // with an empty value.
      this.m_oAuthToken = string.Empty;
      this.ApiPath = StringEncryptor.ᐁ("ᓚᒘᓚᓊᓙᓒ");

      // Created here so LastRequestResult is never null, even before the first request.
      this.LastRequestResult = new RequestResult();
    }

    #endregion

    #region IQClient Methods

    /// <summary>
    /// Verify a connection to the Q server
    /// </summary>
    /// <returns>Zero on success; errorCode on Failure.</returns>
    public int HeartBeat() {
      // Returns the error code from the server's JSON reply, or 800 when any step throws: a
      // network error, a non-success HTTP status or an unreadable body. LastRequestResult receives
      // the same code, plus either the server's message or the exception text.
      int iErrorCode = 0;

      this.LastRequestResult = new RequestResult { RequestName = RequestName.HeartBeat };

      // DefaultRequestHeaders is shared by every request this HttpClient sends. The token header
      // is therefore added just before the request and removed in finally; without the removal,
      // the next call would add a second value under the same name.
      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;

      try {
        // PUT with no body. .Result blocks until the reply arrives, so the method is synchronous.
        // A failure surfaces as an AggregateException, which the general catch below handles.
        HttpResponseMessage oResponse =
            m_oHttpClient.PutAsync(this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓊᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒘᓑᓎᓊᓛᓝᓋᓎᓊᓝ"), null).Result;
        // Turns a non-success HTTP status into an HttpRequestException, so such a reply takes the
        // 800 path and is never deserialized.
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;

        var qHeartBeatResponse = Deserialize<QClientResponse>(serializedJson);
        iErrorCode = qHeartBeatResponse.ErrorCode;
        LastRequestResult.ErrorCode = iErrorCode;
        LastRequestResult.ErrorMessage = qHeartBeatResponse.ErrorMsg;
      }
      catch (Exception e) {
        iErrorCode = 800;
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = e.ToString();
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }
      return iErrorCode;
    }

    /// <summary>
    /// Authenticate with the Q server
    /// </summary>
    /// <param name="userName">Username as a string</param>
    /// <param name="password">Password as a string</param>
    /// <param name="appId">Application Id registered with the Q server</param>
    /// <param name="appInstanceId">A unique id to each instance of the application.</param>
    /// <returns>An Authentication response string on success; empty string on failure.</returns>
    public string Authenticate(string userName, string password, string appId, string appInstanceId = "") {

      // Returns the raw JSON reply and keeps the token from it. If the request fails before the
      // body is read, the return value is empty. If the body was read but deserialization throws,
      // the raw body is still returned while LastRequestResult records 800.
      LastRequestResult = new RequestResult { RequestName = RequestName.Authenticate };

      // The four fields are joined by the same StringEncryptor.ᐁ separator value, then UTF-8
      // encoded and Base64 encoded into one string. With the default empty appInstanceId, the
      // joined text still ends with a separator.
      string credentialsString = userName + StringEncryptor.ᐁ("ᒣ") + password + StringEncryptor.ᐁ("ᒣ") + appId
                                 + StringEncryptor.ᐁ("ᒣ") + appInstanceId;
      credentialsString = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentialsString));

      // The credentials travel in their own header: a fixed StringEncryptor.ᐁ prefix followed by
      // the Base64 text. This request does not add the token header.
      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗ"), StringEncryptor.ᐁ("ᒫᓊᓜᓒᓌᒉ") + credentialsString);

      var serializedJson = string.Empty;

      try {
        HttpResponseMessage oResponse =
            m_oHttpClient.GetAsync(this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓊᓞᓝᓑᓎᓗᓝᓒᓌᓊᓝᓎ")).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qAuthenticationResponse = Deserialize<QAuthenticationResponse>(serializedJson);
        // Overwrites the stored token whenever the reply deserializes, even if it reports a
        // non-zero error code. A failed login can therefore replace a working token with whatever
        // AuthToken the reply holds.
        m_oAuthToken = qAuthenticationResponse.AuthToken;
        LastRequestResult.ErrorCode = qAuthenticationResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qAuthenticationResponse.ErrorMsg;

      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = e.ToString();
      }
      finally {
        // Removing the credentials header in finally keeps it out of every later request on the
        // shared HttpClient, whether or not the request succeeded.
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗ"));
      }

      return serializedJson;
    }

    #endregion

    #region IQScript Methods

    /// <summary>
    /// Create a new job
    /// </summary>
    /// <param name="jobPriority">Job priority</param>
    /// <returns>JobId if successful; -1 on failure</returns>
    public int CreateJob(JobPriority jobPriority = JobPriority.Normal) {
      // Casts the enum to its underlying integer for the protected overload, which appends that
      // number to the request path.
      return CreateJob((int)jobPriority);
    }

    /// <summary>
    /// A call with no arguments binds here rather than to the optional-parameter overload, because
    /// C# prefers a candidate that needs no default filled in. Both paths end at
    /// JobPriority.Normal.
    /// </summary>
    public int CreateJob() {
      return CreateJob(JobPriority.Normal);
    }

    /// <summary>
    /// Posts with no body and returns the Id from the reply, or -1 when any step throws. If the
    /// reply parses but carries an error code, its Id is still returned as is; only
    /// LastRequestResult shows the error.
    /// </summary>
    protected int CreateJob(int priority) {
      this.LastRequestResult = new RequestResult { RequestName = RequestName.CreateJob };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;
      int jobId = -1;

      try {
        HttpResponseMessage oResponse =
                m_oHttpClient.PostAsync(this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘᒨᓙᓛᓒᓘᓛᓒᓝᓢᒦ") + priority, null).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qCreateJobResponse = Deserialize<QCreateJobResponse>(serializedJson);
        jobId = qCreateJobResponse.Id;
        LastRequestResult.ErrorCode = qCreateJobResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qCreateJobResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        // The failure message is a fixed prefix followed by the exception's full ToString text,
        // stack trace included. The other request methods use the same prefix.
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return jobId;
    }

    /// <summary>
    /// Get the job status
    /// </summary>
    /// <param name="jobId">Job Id of the job to query status.</param>
    /// <returns>Job status if successful; -1 on failure</returns>
    public int GetJobStatus(int jobId) {
      // Returns the status integer from the reply, or -1 when any step throws. ExecuteJobInternal
      // treats -1 like any other status below 200 and keeps polling.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.GetJobStatus };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;
      int iJobStatus = -1;

      try {
        HttpResponseMessage oResponse =
              m_oHttpClient.GetAsync(m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId + StringEncryptor.ᐁ("ᒘᓜᓝᓊᓝᓞᓜ")).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qGetJobStatusResponse = Deserialize<QGetJobStatusResponse>(serializedJson);
        iJobStatus = qGetJobStatusResponse.Status;
        LastRequestResult.ErrorCode = qGetJobStatusResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qGetJobStatusResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iJobStatus;
    }

    #region Deprecated Methods

    /// <summary>
    /// Create a new Job object.
    /// </summary>
    /// <returns>A new Job object; null on failure</returns>
    public Job NewJob() {
      // An Id of 0 or below counts as failure. The -1 that CreateJob returns on an exception and
      // an Id of 0 in the reply both give null.
      int jobId = CreateJob();

      if (jobId > 0)
        return new Job(jobId);

      return null;
    }

    /// <summary>
    /// Create a new Job object, or throw a QException with the last request's error code and the
    /// given message when the server creates none. The message is built only on failure.
    /// </summary>
    private Job NewJobOrThrow(Func<string> errorMessage) {
      // The error code thrown is the one CreateJob left in LastRequestResult, for example 800 when
      // the create request itself failed.
      Job job = NewJob();
      if (job == null) {
        throw new QException(LastRequestResult.ErrorCode, errorMessage());
      }
      return job;
    }

    /// <summary>
    /// Send the job's workflow to the server, execute it and optionally wait for the result.
    /// </summary>
    /// <param name="job"></param>
    /// <param name="millisecondsTimeout"></param>
    /// <returns></returns>
    public JobResult ExecuteJob(Job job, int millisecondsTimeout = 30000, bool waitForResult = true) {
      // Returns null for a missing job or task list, when a task refuses to overwrite a file, or
      // when waitForResult is false. When setting or starting the workflow fails, it returns a
      // JobResult holding LastRequestResult.ErrorCode. Otherwise it returns the result built by
      // the polling thread.
      if (job == null || job.Tasks == null)
        return null;

      Workflow workflow = new Workflow();

      // numOfTasks and index together pick out the first activity, which gets the input defaults,
      // and the last, which gets the output defaults. With one task, the same activity gets both.
      int numOfTasks = job.Tasks.Count;
      int index = 0;

      try {
        foreach (QTask task in job.Tasks) {
          // Each QTask produces its own Activity here. A WillNotOverwriteFileException from any
          // task stops the loop and goes to the catch below.
          Activity activity = activity = task.CreateActivity();

          // Only fields the task left null are filled, so explicit task settings win. For example,
          // InputFilePath docs/a.pdf gives Input = [a.pdf] and InputPath = docs.
          if (index == 0 && !string.IsNullOrEmpty(job.InputFilePath)) {
            if (activity.Input == null) {
              activity.Input = new string[] { Path.GetFileName(job.InputFilePath) };
            }

            if (activity.InputPath == null) {
              activity.InputPath = Path.GetDirectoryName(job.InputFilePath);
            }
          }

          // The same rule applies to the last activity's output: OutputFilePath out/b.pdf fills
          // Output = b.pdf and OutputPath = out when both are null.
          if (index == numOfTasks - 1 && !string.IsNullOrEmpty(job.OutputFilePath)) {
            if (activity.Output == null) {
              activity.Output = Path.GetFileName(job.OutputFilePath);
            }

            if (activity.OutputPath == null) {
              activity.OutputPath = Path.GetDirectoryName(job.OutputFilePath);
            }
          }

          workflow.Activities.Add(activity);
          ++index;
        }
      }
      catch (WillNotOverwriteFileException) {
        // CreateJob already made the job on the server, so it is cancelled before returning null.
        // A failing cancel only shows in LastRequestResult, and its return value is not checked.
        CancelJob(job.Id);
        return null;
      }

      // Merge activities of Type equals Script
      var oMergedActivities = new List<Activity>();
      var oScriptActivitiesToMerge = new List<Activity>();

      int nActivities = workflow.Activities.Count;
      // A single pass collects each run of consecutive activities whose Type equals the
      // StringEncryptor.ᐁ value. A non-matching activity first flushes the pending run as one
      // merged activity and is then added itself. With M for matching and X for other, [M, M, X,
      // M] becomes [merge(M, M), X, M].
      for (int i = 0; i < nActivities; i++) {
        var activity = workflow.Activities[i];

        if (activity.Type != StringEncryptor.ᐁ("ᓜᓌᓛᓒᓙᓝ")) {
          if (oScriptActivitiesToMerge.Count > 0) {
            oMergedActivities.Add(MergeScriptActivities(oScriptActivitiesToMerge));
          }

          oScriptActivitiesToMerge = new List<Activity>();
          oMergedActivities.Add(activity);
        } else {
          oScriptActivitiesToMerge.Add(activity);
        }
      }

      // Flushes a run that reaches the end of the list, which the loop itself only flushes when a
      // non-matching activity follows it.
      if (oScriptActivitiesToMerge.Count > 0) {
        oMergedActivities.Add(MergeScriptActivities(oScriptActivitiesToMerge));
      }

      // Update the activities with the new script activites
      workflow.Activities = oMergedActivities;

      // Set the job workflow on the server
      if (this.SetJobWorkflow(job.Id, workflow) != 0) {
        // Reached when SetJobWorkflow returns non-zero. After an exception it returns -1 but
        // records 800, so ResultCode here is 800 rather than -1.
        return new JobResult { ResultCode = LastRequestResult.ErrorCode };
      }

      // Execute the workflow
      if (this.ExecuteJob(job.Id) != 0) {
        // Same rule for starting the job. A server-reported code comes back in ResultCode, and a
        // request exception gives 800.
        return new JobResult { ResultCode = LastRequestResult.ErrorCode };
      }

      // If we don't wait around for a result return
      if (!waitForResult) {
        // The job has been started on the server; the caller can poll GetJobStatus with job.Id
        // itself.
        return null;
      }

      // Create a background thread that waits around
      JobResult oJobResult = null;
      // There is one flag per client, reset before each wait, so a stop request left over from an
      // earlier timeout does not end this poll at once.
      m_bStopPolling = false;
      // The lambda captures oJobResult, and the thread's write becomes visible here after Join
      // returns. That is why the value is read only after the thread has been joined.
      Thread thread = new Thread(() => {
        oJobResult = ExecuteJobInternal(job);
      });
      // As a background thread, the poller does not keep the process alive if the application
      // exits while a job is still running.
      thread.IsBackground = true;
      thread.Name = StringEncryptor.ᐁ("ᒳᓘᓋᒉᓝᓑᓛᓎᓊᓍ");
      thread.Start();

      // Wait until thread returns, is aborted or we timeout; on timeout the polling is told to stop
      // and the thread is awaited
      if (!thread.Join(millisecondsTimeout)) {
        // The loop sees the flag only after its current GetJobStatus returns, and the second Join
        // has no limit. The call can therefore run past millisecondsTimeout by one status request,
        // plus the result download if that status was 200. A timed-out call still returns a
        // JobResult built from the last status seen, which may be -1 or any value below 200.
        m_bStopPolling = true;
        thread.Join();
      }

      return oJobResult;
    }

    /// <summary>
    /// Merge multiple script activities into a single activity with multiple lines
    /// </summary>
    /// <param name="activities"></param>
    /// <returns></returns>
    protected Activity MergeScriptActivities(List<Activity> activities) {
      // Null or empty input gives null. ExecuteJob never passes an empty list, since it only
      // flushes a run that has items.
      if (activities == null || activities.Count == 0) {
        return null;
      }

      // A run of one is returned unchanged, so a lone matching activity keeps its body exactly.
      if (activities.Count == 1) {
        return activities[0];
      }

      int nActivities = activities.Count();
      // Mind the roles: the activity kept and returned is the last in the list, held in oFirst,
      // while the input settings come from the first, held in oLast. The other activities of the
      // run are dropped after their bodies are copied.
      var oFirst = activities[nActivities - 1];
      var oLast = activities[0];
      var oScripts = new StringBuilder();
      // Bodies are appended in list order, each followed by a line break, so the merged script
      // keeps workflow order. For example, bodies A and B give A, newline, B, newline.
      for (int i = 0; i < nActivities; i++) {
        oScripts.AppendLine(activities[i].Body);
      }

      oFirst.Body = oScripts.ToString();
      // Taking Input and InputPath from the first activity keeps the input defaults that
      // ExecuteJob put on the first activity of the run. The output fields stay those of the last
      // activity, which ExecuteJob may have filled when it was the workflow's final activity.
      oFirst.Input = oLast.Input;
      oFirst.InputPath = oLast.InputPath;
      return oFirst;
    }

    /// <summary>
    /// Job execution with result on background thread
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    protected JobResult ExecuteJobInternal(Job job) {
      //Spin while we wait for the job to complete and then gather the results
      int jobStatus = -1;

      // Polls every 100 ms until the status reaches 200 or more, which this loop treats as final.
      // The loop has no limit of its own; it also ends when the caller's timeout asks it to stop.
      while (true) {
        // Each poll is a full request that replaces LastRequestResult. A request failure returns
        // -1, which keeps the loop going instead of ending it.
        jobStatus = GetJobStatus(job.Id);
        // The status is read before the flag is tested, so a final status reached on the very poll
        // that sees the stop request is still used below.
        if (jobStatus >= 200 || m_bStopPolling) {
          break;
        }

        // With 100 ms between polls, the default 30000 ms timeout allows at most 300 sleeps, and
        // fewer when the status requests themselves take time.
        Thread.Sleep(100);
      }

      //Retrieve the result payload
      string json = string.Empty;
      // Result items are fetched only for status 200. Any other final status, or a poll stopped
      // early, leaves json empty.
      if (jobStatus == 200) {
        // A failed count request returns -1, and the item loop below then runs zero times.
        int resultItemCount = GetJobResultItemCount(job.Id);

        // Each item costs two requests, first its type and then its bytes. When several items
        // match the type, the last one read wins because json is overwritten each time.
        for (int i = 0; i < resultItemCount; i++) {
          string itemType = GetJobResultItemType(job.Id, i);
          byte[] arrayItem = GetJobResultItemBlob(job.Id, i);

          // The server's type text is lower-cased before the comparison, so its case does not
          // matter. A null blob from a failed download is skipped.
          if (arrayItem != null && itemType.ToLower() == StringEncryptor.ᐁ("ᓊᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒘᓓᓜᓘᓗ")) {
            json = Encoding.UTF8.GetString(arrayItem);
          }
        }
      }

      // The final status and the raw JSON go to JobResultParser. The high-level methods test its
      // return with is before reading their typed fields.
      JobResult jr = new JobResult { ResultCode = jobStatus, ResultJson = json };
      return JobResultParser.GenerateTypedJobResult(jr);
    }

    #endregion

    /// <summary>
    /// Execute a job
    /// </summary>
    /// <param name="jobId">Job Id of the job to execute.</param>
    /// <returns>Zero on success; errorCode on Failure.</returns>
    public int ExecuteJob(int jobId) {
      // Returns the reply's error code, or -1 when any step throws; in that case LastRequestResult
      // holds 800, not -1.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.ExecuteJob };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;
      int iErrorCode = -1;

      try {
        HttpResponseMessage oResponse =
                m_oHttpClient.PostAsync(this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId + StringEncryptor.ᐁ("ᒘᓎᓡᓎᓌᓞᓝᓎ"), null).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qExecuteJobResponse = Deserialize<QClientResponse>(serializedJson);
        iErrorCode = qExecuteJobResponse.ErrorCode;
        LastRequestResult.ErrorCode = qExecuteJobResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qExecuteJobResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iErrorCode;
    }

    /// <summary>
    /// Cancel a job
    /// </summary>
    /// <param name="jobId">Job Id of the job to cancel.</param>
    /// <returns>Zero on success; errorCode on Failure.</returns>
    public int CancelJob(int jobId) {
      // Same pattern as ExecuteJob(int): the reply's code, or -1 with 800 recorded.
      // ExecuteJob(Job) calls this after a WillNotOverwriteFileException and does not check the
      // return.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.CancelJob };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;
      int iErrorCode = -1;

      try {
        HttpResponseMessage oResponse =
              m_oHttpClient.PostAsync(m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId + StringEncryptor.ᐁ("ᒘᓌᓊᓗᓌᓎᓕ"), null).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qCancelJobResponse = Deserialize<QClientResponse>(serializedJson);
        iErrorCode = qCancelJobResponse.ErrorCode;
        LastRequestResult.ErrorCode = qCancelJobResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qCancelJobResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iErrorCode;
    }

    /// <summary>
    /// Get the number of result items.
    /// </summary>
    /// <param name="jobId">Job Id of the job to retrive the result item count for.</param>
    /// <returns>Count of result items if successful; -1 on failure</returns>
    public int GetJobResultItemCount(int jobId) {
      // Returns the item count from the reply, or -1 on any failure. ExecuteJobInternal relies on
      // -1 making its item loop run zero times.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.GetJobResultItemCount };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;
      int iCount = -1;

      try {
        HttpResponseMessage oResponse =
              m_oHttpClient.GetAsync(m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId + StringEncryptor.ᐁ("ᒘᓛᓎᓜᓞᓕᓝᓒᓝᓎᓖᓌᓘᓞᓗᓝ")).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qGetJobResultItemCountResponse = Deserialize<QGetJobResultItemCountResponse>(serializedJson);
        iCount = qGetJobResultItemCountResponse.ResultItemCount;
        LastRequestResult.ErrorCode = qGetJobResultItemCountResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qGetJobResultItemCountResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iCount;
    }

    /// <summary>
    /// Get the result item type by index.
    /// </summary>
    /// <param name="jobId">Job Id of the job to retrive the result item type for.</param>
    /// <param name="resultItemIndex">The index of the result item.</param>
    /// <returns>Result item type string</returns>
    public string GetJobResultItemType(int jobId, int resultItemIndex) {
      // Returns the type text from the reply, or an empty string when any step throws.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.GetJobResultItemType };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var serializedJson = string.Empty;
      var resultType = string.Empty;

      try {
        HttpResponseMessage oResponse =
              m_oHttpClient.GetAsync(m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId +
                                       StringEncryptor.ᐁ("ᒘᓛᓎᓜᓞᓕᓝᓒᓝᓎᓖᓝᓢᓙᓎᒘᒨᓒᓗᓍᓎᓡᒦ") + resultItemIndex).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qGetJobResultItemTypeResponse = Deserialize<QGetJobResultItemTypeResponse>(serializedJson);
        resultType = qGetJobResultItemTypeResponse.ResultItemType;
        LastRequestResult.ErrorCode = qGetJobResultItemTypeResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qGetJobResultItemTypeResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return resultType;
    }

    /// <summary>
    /// Pull a result item by index.
    /// </summary>
    /// <param name="jobId">Job Id of the job to retrive the result item for.</param>
    /// <param name="resultItemIndex">The index of the result item.</param>
    /// <returns>Byte array of requested result. Null on failure</returns>
    public byte[] GetJobResultItemBlob(int jobId, int resultItemIndex) {
      // The body is read as raw bytes with no JSON parsing. On success, LastRequestResult
      // therefore keeps only its request name and default code; when any step throws, null is
      // returned and 800 is recorded.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.GetJobResultItemBlob };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      byte[] arrayData = null;

      try {
        HttpResponseMessage oResponse =
              m_oHttpClient.GetAsync(m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId +
                                       StringEncryptor.ᐁ("ᒘᓛᓎᓜᓞᓕᓝᓒᓝᓎᓖᓋᓕᓘᓋᒘᒨᓒᓗᓍᓎᓡᒦ") + resultItemIndex).Result;
        oResponse.EnsureSuccessStatusCode();

        arrayData = oResponse.Content.ReadAsByteArrayAsync().Result;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return arrayData;
    }

    /// <summary>
    /// Pull a result item by index as a stream.
    /// </summary>
    /// <param name="jobId">Job Id of the job to retrive the result item for.</param>
    /// <param name="resultItemIndex">The index of the result item.</param>
    /// <returns>Stream of requested result. Null on failure</returns>
    public Stream GetJobResultItemStream(int jobId, int resultItemIndex) {
      // The response body stream is handed to the caller, who reads it and disposes it. When any
      // step throws, null is returned and 800 is recorded.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.GetJobResultItemStream };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      Stream arrayData = null;

      try {
        HttpResponseMessage oResponse =
              m_oHttpClient.GetAsync(m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId +
                                       StringEncryptor.ᐁ("ᒘᓛᓎᓜᓞᓕᓝᓒᓝᓎᓖᓜᓝᓛᓎᓊᓖᒘᒨᓒᓗᓍᓎᓡᒦ") + resultItemIndex).Result;
        oResponse.EnsureSuccessStatusCode();

        arrayData = oResponse.Content.ReadAsStreamAsync().Result;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return arrayData;
    }

    /// <summary>
    /// Set the workflow on a job
    /// </summary>
    /// <param name="jobId">Job Id.</param>
    /// <param name="jobWorkflow">Workflow to be assigned to the job.</param>
    /// <returns>Zero on success; errorCode on Failure.</returns>
    public int SetJobWorkflow(int jobId, Workflow jobWorkflow) {
      // JavaScriptSerializer writes the whole Workflow, so the JSON uses the public property names
      // of Workflow and its activities. A serialization error falls into the same 800 path as a
      // network error, and -1 is returned.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.SetJobWorkflow };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      int iErrorCode = -1;

      try {
        var serializer = new JavaScriptSerializer();
        var strSerializedWorkflow = serializer.Serialize(jobWorkflow);

        var serializedJson = string.Empty;

        var content = new StringContent(strSerializedWorkflow);
        // The content type is set from the StringEncryptor.ᐁ value, replacing the text/plain type
        // that StringContent gives by default.
        content.Headers.ContentType = new MediaTypeHeaderValue(StringEncryptor.ᐁ("ᓊᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒘᓓᓜᓘᓗ"));

        string strSetJobWorkflowRequest = this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId +
                                          StringEncryptor.ᐁ("ᒘᓠᓘᓛᓔᓏᓕᓘᓠ");
        var oResponse = m_oHttpClient.PostAsync(strSetJobWorkflowRequest, content).Result;
        oResponse.EnsureSuccessStatusCode();

        serializedJson = oResponse.Content.ReadAsStringAsync().Result;
        var qSetJobWorkflowResponse = Deserialize<QClientResponse>(serializedJson);
        iErrorCode = qSetJobWorkflowResponse.ErrorCode;
        LastRequestResult.ErrorCode = qSetJobWorkflowResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qSetJobWorkflowResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iErrorCode;
    }

    /// <summary>
    /// Upload an input file to a job
    /// </summary>
    /// <param name="jobId">Job Id.</param>
    /// <param name="name">Name of the file to upload.</param>
    /// <param name="mimeType">Mime type of the file to upload.</param>
    /// <param name="inputStream">Stream of the file contents.</param>
    /// <returns>Zero on success; errorCode on Failure.</returns>
    public int UploadJobInput(int jobId, string name, string mimeType, Stream inputStream) {
      // Returns the reply's error code, or -1 with 800 recorded when any step throws.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.UploadJobInput };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var strRetValue = string.Empty;
      int iErrorCode = -1;

      try {
        // Name and MIME type travel inside the request path, so both are URL-encoded first;
        // HttpUtility.UrlEncode turns a space into +. Reassigning the parameters keeps the encoded
        // values local to this call.
        name = HttpUtility.UrlEncode(name);
        mimeType = HttpUtility.UrlEncode(mimeType);

        // StreamContent sends the stream from its current position, and this method does not
        // rewind it.
        HttpContent content = new StreamContent(inputStream);
        string strUploadJobInputRequest = this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId +
                                          StringEncryptor.ᐁ("ᒘᓒᓗᓙᓞᓝᒘᒨᓗᓊᓖᓎᒦ") + name + StringEncryptor.ᐁ("ᒏᓖᓒᓖᓎᓝᓢᓙᓎᒦ") + mimeType;
        var oResponse = m_oHttpClient.PostAsync(strUploadJobInputRequest, content).Result;
        oResponse.EnsureSuccessStatusCode();

        strRetValue = oResponse.Content.ReadAsStringAsync().Result;
        var qUploadJobResponse = Deserialize<QClientResponse>(strRetValue);
        iErrorCode = qUploadJobResponse.ErrorCode;
        LastRequestResult.ErrorCode = qUploadJobResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qUploadJobResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iErrorCode;
    }

    /// <summary>
    /// Upload a resource input to a job.
    /// </summary>
    /// <param name="jobId">Job Id of job being uploaded too.</param>
    /// <param name="name">Name of the resource.</param>
    /// <param name="mimeType">Mime type.</param>
    /// <param name="inputStream">The file contents stream</param>
    /// <returns>Zero on success; errorCode on Failure.</returns>
    public int UploadJobResource(int jobId, string name, string mimeType, Stream inputStream) {
      // Builds the same request as UploadJobInput except for the path segment, so it has the same
      // encoding rules, return values and 800 handling.
      this.LastRequestResult = new RequestResult { RequestName = RequestName.UploadJobResource };

      m_oHttpClient.DefaultRequestHeaders.Add(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"), m_oAuthToken);

      var strRetValue = string.Empty;
      int iErrorCode = -1;

      try {
        name = HttpUtility.UrlEncode(name);
        mimeType = HttpUtility.UrlEncode(mimeType);

        HttpContent content = new StreamContent(inputStream);
        string strUploadJobResourceRequest = this.m_oApiPath + StringEncryptor.ᐁ("ᒘᓓᓘᓋᒘ") + jobId +
                                          StringEncryptor.ᐁ("ᒘᓛᓎᓜᓘᓞᓛᓌᓎᒘᒨᓗᓊᓖᓎᒦ") + name + StringEncryptor.ᐁ("ᒏᓖᓒᓖᓎᓝᓢᓙᓎᒦ") + mimeType;
        var oResponse = m_oHttpClient.PostAsync(strUploadJobResourceRequest, content).Result;
        oResponse.EnsureSuccessStatusCode();

        strRetValue = oResponse.Content.ReadAsStringAsync().Result;
        var qUploadJobResourceResponse = Deserialize<QClientResponse>(strRetValue);
        iErrorCode = qUploadJobResourceResponse.ErrorCode;
        LastRequestResult.ErrorCode = qUploadJobResourceResponse.ErrorCode;
        LastRequestResult.ErrorMessage = qUploadJobResourceResponse.ErrorMsg;
      }
      catch (Exception e) {
        LastRequestResult.ErrorCode = 800;
        LastRequestResult.ErrorMessage = StringEncryptor.ᐁ("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓠᓑᓒᓕᓎᒉᓒᓗᓟᓘᓔᓒᓗᓐᒉᓝᓑᓎᒉᒻᒮᒼᒽᒉᒪᓙᓒᒣᒉ") + e;
      }
      finally {
        m_oHttpClient.DefaultRequestHeaders.Remove(StringEncryptor.ᐁ("ᒺᒪᓞᓝᓑ"));
      }

      return iErrorCode;
    }

    /// <summary>
    /// Deserializes a JSON string to a typed object
    /// </summary>
    /// <param name="serializedJson">JSON string to deserialize</param>
    /// <returns>Typed object</returns>
    public static TResult Deserialize<TResult>(string serializedJson) {
      // Uses a new JavaScriptSerializer for each call. Invalid JSON throws, and each caller in
      // this class runs it inside its try, so the error becomes code 800.
      var serializer = new JavaScriptSerializer();
      return serializer.Deserialize<TResult>(serializedJson);
    }

    #endregion

    #region User API Methods

    /// <summary>
    /// Only PageIndex is filled. Every other option, TimeoutSeconds included, keeps its default and
    /// is passed on to ExecuteJob.
    /// </summary>
    public List<Markup> GetMarkupList(string fileName, int pageIndex) {
      var getMarkupListOptions = new GetMarkupListOptions() {
        PageIndex = pageIndex
      };
      return GetMarkupList(fileName, getMarkupListOptions);
    }

    /// <summary>
    /// Runs a job of two tasks, open and then the extended list. The result must be a
    /// GetMarkupListExResult with code 200; otherwise QException is thrown with the result's code.
    /// </summary>
    public List<Markup> GetMarkupList(string fileName, GetMarkupListOptions getMarkupListOptions) {
      var markupsList = new List<Markup>();

      // Throws before any task is built if the server hands out no job Id.
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓕᓒᓜᓝ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, getMarkupListOptions));
      QTask GetMarkupListTask = Operations.Script.GetMarkupListExtended(getMarkupListOptions);

      job.AddTask(openTask);
      job.AddTask(GetMarkupListTask);

      // Passing true blocks this call until polling ends, and the options' TimeoutSeconds value is
      // what ExecuteJob receives as its timeout argument.
      JobResult jobResult = ExecuteJob(job, getMarkupListOptions.TimeoutSeconds, true);

      if (jobResult is GetMarkupListExResult) {
        GetMarkupListExResult result = (GetMarkupListExResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(result.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓕᓒᓜᓝ"));
        }

        // Each entry becomes a Markup carrying its own MarkupId and the requested page index, in
        // the order the result lists them.
        foreach (GetMarkupResult gmr in result.GetMarkupResults) {
          markupsList.Add(new Markup(gmr, gmr.MarkupId, getMarkupListOptions.PageIndex));
        }

        return markupsList;
      }

      // Reached when the parser returned another JobResult type, so the code thrown is whatever
      // that result carries.
      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓕᓒᓜᓝ"));
    }

    /// <summary>
    /// Only PageIndex is filled before the options overload runs.
    /// </summary>
    public List<string> GetMarkupIdList(string fileName, int pageIndex) {
      var getMarkupListOptions = new GetMarkupListOptions() {
        PageIndex = pageIndex
      };
      return GetMarkupIdList(fileName, getMarkupListOptions);
    }

    /// <summary>
    /// Runs the same two-step job as GetMarkupList, but with the plain list task, and returns only
    /// the Id strings of a GetMarkupListResult with code 200.
    /// </summary>
    public List<string> GetMarkupIdList(string fileName, GetMarkupListOptions getMarkupListOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓕᓒᓜᓝ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, getMarkupListOptions));
      QTask GetMarkupListTask = Operations.Script.GetMarkupList(getMarkupListOptions);

      job.AddTask(openTask);
      job.AddTask(GetMarkupListTask);

      JobResult jobResult = ExecuteJob(job, getMarkupListOptions.TimeoutSeconds, true);

      if (jobResult is GetMarkupListResult) {
        GetMarkupListResult result = (GetMarkupListResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(result.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓕᓒᓜᓝ"));
        }
        return result.MarkupIds;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓕᓒᓜᓝ"));
    }

    /// <summary>
    /// getExtended defaults to true, which picks the extended markup task in the options overload.
    /// </summary>
    public Markup GetMarkup(string fileName, int pageIndex, string markupId, bool getExtended = true) {
      var getMarkupOptions = new GetMarkupOptions() {
        PageIndex = pageIndex,
        MarkupId = markupId,
        GetExtended = getExtended
      };
      return GetMarkup(fileName, getMarkupOptions);
    }

    /// <summary>
    /// Both branches build open plus one markup task and expect a GetMarkupResult with code 200.
    /// They differ only in whether GetMarkupEx or GetMarkup is added.
    /// </summary>
    public Markup GetMarkup(string fileName, GetMarkupOptions getMarkupOptions) {
      Markup markup = null;

      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᒐ") + getMarkupOptions.MarkupId + StringEncryptor.ᐁ("ᒐ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, getMarkupOptions));
      job.AddTask(openTask);

      // The task choice is the only difference between the branches.
      if (getMarkupOptions.GetExtended) {
        QTask GetMarkupExTask = Operations.Script.GetMarkupEx(getMarkupOptions);
        job.AddTask(GetMarkupExTask);

        JobResult jobResult = ExecuteJob(job, getMarkupOptions.TimeoutSeconds, true);

        if (jobResult is GetMarkupResult) {
          GetMarkupResult result = (GetMarkupResult)jobResult;
          if (result.ResultCode != 200) {
            throw new QException(result.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᒐ") + getMarkupOptions.MarkupId + StringEncryptor.ᐁ("ᒐ"));
          }

          // The Markup takes its Id and page index from the options, not from the result.
          markup = new Markup(result, getMarkupOptions.MarkupId, getMarkupOptions.PageIndex);
        } else {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᒐ") + getMarkupOptions.MarkupId + StringEncryptor.ᐁ("ᒐ"));
        }
      } else {
        QTask GetMarkupTask = Operations.Script.GetMarkup(getMarkupOptions);
        job.AddTask(GetMarkupTask);

        JobResult jobResult = ExecuteJob(job, getMarkupOptions.TimeoutSeconds, true);

        if (jobResult is GetMarkupResult) {
          GetMarkupResult result = (GetMarkupResult)jobResult;
          if (result.ResultCode != 200) {
            throw new QException(result.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᒐ") + getMarkupOptions.MarkupId + StringEncryptor.ᐁ("ᒐ"));
          }

          markup = new Markup(result, getMarkupOptions.MarkupId, getMarkupOptions.PageIndex);
        } else {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓝᓛᓒᓎᓟᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᒐ") + getMarkupOptions.MarkupId + StringEncryptor.ᐁ("ᒐ"));
        }
      }

      return markup;
    }

    /// <summary>
    /// The options overload reads the page, the Id and the two property strings from this
    /// SetMarkupOptions.
    /// </summary>
    public void SetMarkup(string fileName, Markup markup) {
      var setMarkupOptions = new SetMarkupOptions(markup);
      SetMarkup(fileName, setMarkupOptions);
    }

    public void SetMarkup(string fileName, SetMarkupOptions setMarkupOptions) {
      // The request is split into two command options: the normal-property text goes with the
      // SetMarkup task, the extended-property text with the SetColumnData task, both for the same
      // page and markup.
      var setMarkupCommandOptions = new SetMarkupCommandOptions() {
        NormalPropertiesToChange = setMarkupOptions.NormalPropertiesToChange,
        PageIndex = setMarkupOptions.PageIndex,
        MarkupId = setMarkupOptions.MarkupId
      };

      var setColumnDataOptions = new SetColumnDataOptions() {
        ExtendedPropertiesToChange = setMarkupOptions.ExtendedPropertiesToChange,
        PageIndex = setMarkupOptions.PageIndex,
        MarkupId = setMarkupOptions.MarkupId
      };

      Job job;

      // A job is created only when at least one property string differs from the StringEncryptor.ᐁ
      // value; when both equal it, the method returns without any request. Equals is called on the
      // ᐁ value, so a null property counts as differing.
      if (!(StringEncryptor.ᐁ("ᓤᓦ").Equals(setMarkupCommandOptions.NormalPropertiesToChange)) || !(StringEncryptor.ᐁ("ᓤᓦ").Equals(setColumnDataOptions.ExtendedPropertiesToChange))) {
        job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓘᓗᒉᓙᓊᓐᓎᒉ") + setColumnDataOptions.PageIndex);
        job.InputFilePath = fileName;
      } else {
        return;
      }

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, setMarkupOptions));
      job.AddTask(openTask);

      // Each command task is added only when its own string differs, so a job holds open, then one
      // or both commands, then close.
      if (!(StringEncryptor.ᐁ("ᓤᓦ").Equals(setMarkupCommandOptions.NormalPropertiesToChange))) {
        QTask SetMarkupTask = Operations.Script.SetMarkup(setMarkupCommandOptions);
        job.AddTask(SetMarkupTask);
      }

      if (!(StringEncryptor.ᐁ("ᓤᓦ").Equals(setColumnDataOptions.ExtendedPropertiesToChange))) {
        QTask SetColumnDataTask = Operations.Script.SetColumnData(setColumnDataOptions);
        job.AddTask(SetColumnDataTask);
      }

      // Close with Save set follows every change. The other methods here that change the file end
      // with the same step.
      QTask CloseTask = Operations.Script.Close(new CloseOptions() {
        Save = true
      });
      job.AddTask(CloseTask);
      // The timeout comes from setMarkupOptions, as given by the caller.
      JobResult jobResult = ExecuteJob(job, setMarkupOptions.TimeoutSeconds, true);

      // Only the code is checked, not the result type, since nothing is read back.
      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓘᓗᒉᓙᓊᓐᓎᒉ") + setColumnDataOptions.PageIndex);
      }
    }

    public void DeletePage(string fileName, int pageIndex) {
      // The index becomes a one-page range string; for example, 3 gives PageRange 3.
      var deletePageOptions = new DeletePageOptions() {
        PageRange = pageIndex.ToString()
      };
      DeletePage(fileName, deletePageOptions);
    }

    /// <summary>
    /// Runs open, delete and close with Save; the failure message includes the page range.
    /// </summary>
    public void DeletePage(string fileName, DeletePageOptions deletePageOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓍᓎᓕᓎᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒣᒉ") + deletePageOptions.PageRange);
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, deletePageOptions));
      job.AddTask(openTask);

      QTask DeletePageTask = Operations.Script.DeletePage(deletePageOptions);
      job.AddTask(DeletePageTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, deletePageOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓍᓎᓕᓎᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒣᒉ") + deletePageOptions.PageRange);
      }
    }

    /// <summary>
    /// Width and height are passed as floats, unchanged, into the options.
    /// </summary>
    public void InsertBlankPages(string fileName, int pageIndex, float width, float height) {
      var insertBlankPagesOptions = new InsertBlankPagesOptions() {
        PageIndex = pageIndex,
        Width = width,
        Height = height
      };
      InsertBlankPages(fileName, insertBlankPagesOptions);
    }

    /// <summary>
    /// Runs open, insert and close with Save; the page index appears in both failure messages.
    /// </summary>
    public void InsertBlankPages(string fileName, InsertBlankPagesOptions insertBlankPagesOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓗᓜᓎᓛᓝᓒᓗᓐᒉᓋᓕᓊᓗᓔᒉᓙᓊᓐᓎᓜᒉᓊᓝᒉᓙᓊᓐᓎᒉᓒᓗᓍᓎᓡᒣᒉ") + insertBlankPagesOptions.PageIndex);
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, insertBlankPagesOptions));
      job.AddTask(openTask);

      QTask InsertBlankPagesTask = Operations.Script.InsertBlankPages(insertBlankPagesOptions);
      job.AddTask(InsertBlankPagesTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions() {
        Save = true
      });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, insertBlankPagesOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓗᓜᓎᓛᓝᓒᓗᓐᒉᓋᓕᓊᓗᓔᒉᓙᓊᓐᓎᓜᒉᓊᓝᒉᓙᓊᓐᓎᒉᓒᓗᓍᓎᓡᒣᒉ") + insertBlankPagesOptions.PageIndex);
      }
    }

    /// <summary>
    /// Uses default OperationOptions, so the default TimeoutSeconds applies.
    /// </summary>
    public int PageCount(string fileName) {
      var options = new OperationOptions();
      return PageCount(fileName, options);
    }

    /// <summary>
    /// Runs open and then count, with no close task. The count comes from a PageCountResult with
    /// code 200; another result type or code throws.
    /// </summary>
    public int PageCount(string fileName, OperationOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓙᓊᓐᓎᓌᓘᓞᓗᓝᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      QTask PageCountTask = Operations.Script.PageCount();

      job.AddTask(openTask);
      job.AddTask(PageCountTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult is PageCountResult) {
        PageCountResult result = (PageCountResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓙᓊᓐᓎᓌᓘᓞᓗᓝᒗ"));
        }

        return result.PageCount;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓙᓊᓐᓎᓌᓘᓞᓗᓝᒗ"));
    }

    /// <summary>
    /// Page index 1 is used when no page is given.
    /// </summary>
    public PageSize PageSize(string fileName) {
      var pageSizeOptions = new PageSizeOptions() {
        PageIndex = 1
      };
      return PageSize(fileName, pageSizeOptions);
    }

    /// <summary>
    /// Returns the PageSize object of a PageSizeResult with code 200; any other result type or code
    /// throws QException.
    /// </summary>
    public PageSize PageSize(string fileName, PageSizeOptions pageSizeOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓙᓊᓐᓎᒉᓜᓒᓣᓎᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, pageSizeOptions));
      QTask PageSizeTask = Operations.Script.PageSize(pageSizeOptions);

      job.AddTask(openTask);
      job.AddTask(PageSizeTask);

      JobResult jobResult = ExecuteJob(job, pageSizeOptions.TimeoutSeconds, true);

      if (jobResult is PageSizeResult) {
        PageSizeResult result = (PageSizeResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓙᓊᓐᓎᒉᓜᓒᓣᓎᒗ"));
        }

        return result.PageSize;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓙᓊᓐᓎᒉᓜᓒᓣᓎᒗ"));
    }

    public string GetUserName(string fileName) {
      var options = new OperationOptions();
      return GetUserName(fileName, options);
    }

    /// <summary>
    /// Runs open and then the user-name task, with no close task, and reads the name back from a
    /// GetUserNameResult with code 200.
    /// </summary>
    public string GetUserName(string fileName, OperationOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      QTask GetUseNameTask = Operations.Script.GetUseName();

      job.AddTask(openTask);
      job.AddTask(GetUseNameTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult is GetUserNameResult) {
        GetUserNameResult result = (GetUserNameResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
        }

        return result.UserName;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
    }

    public void SetUserName(string fileName, string userName) {
      var setUserNameOptions = new SetUserNameOptions() {
        UserName = userName
      };

      SetUserName(fileName, setUserNameOptions);
    }

    /// <summary>
    /// Runs open, set and close with Save, checking only the final code since nothing is read back.
    /// </summary>
    public void SetUserName(string fileName, SetUserNameOptions setUserNameOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, setUserNameOptions));
      job.AddTask(openTask);

      QTask SetUserNameTask = Operations.Script.SetUserName(setUserNameOptions);
      job.AddTask(SetUserNameTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = this.ExecuteJob(job, setUserNameOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
      }
    }

    public void Unflatten(string fileName) {
      var unflattenOptions = new UnflattenOptions();
      Unflatten(fileName, unflattenOptions);
    }

    /// <summary>
    /// Runs open, unflatten and close with Save; any final code other than 200 throws.
    /// </summary>
    public void Unflatten(string fileName, UnflattenOptions unflattenOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓞᓗᓏᓕᓊᓝᓝᓎᓗᓒᓗᓐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, unflattenOptions));
      job.AddTask(openTask);

      QTask UnflattenTask = Operations.Script.Unflatten(unflattenOptions);
      job.AddTask(UnflattenTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = this.ExecuteJob(job, unflattenOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓞᓗᓏᓕᓊᓝᓝᓎᓗᓒᓗᓐᒗ"));
      }
    }

    public void Flatten(string fileName) {
      var flattenOptions = new FlattenOptions();
      Flatten(fileName, flattenOptions);
    }

    /// <summary>
    /// Runs open, flatten and close with Save; any final code other than 200 throws.
    /// </summary>
    public void Flatten(string fileName, FlattenOptions flattenOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓏᓕᓊᓝᓝᓎᓗᓒᓗᓐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, flattenOptions));
      job.AddTask(openTask);

      QTask FlattenTask = Operations.Script.Flatten(flattenOptions);
      job.AddTask(FlattenTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, flattenOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓏᓕᓊᓝᓝᓎᓗᓒᓗᓐᒗ"));
      }
    }

    /// <summary>
    /// Only the output name or folder is filled; the other options keep their defaults.
    /// </summary>
    public void PageExtract(string fileName, string outputFileNameOrFolder) {
      var pageExtractOptions = new PageExtractOptions() {
        OutputFileNameOrFolder = outputFileNameOrFolder
      };

      PageExtract(fileName, pageExtractOptions);
    }

    /// <summary>
    /// No close task follows the extract, unlike the methods here that change the file; the output
    /// target comes from the options.
    /// </summary>
    public void PageExtract(string fileName, PageExtractOptions pageExtractOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓏᓕᓊᓝᓝᓎᓗᓒᓗᓐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, pageExtractOptions));
      job.AddTask(openTask);

      QTask PageExtractTask = Operations.Script.PageExtract(pageExtractOptions);
      job.AddTask(PageExtractTask);

      JobResult jobResult = ExecuteJob(job, pageExtractOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓏᓕᓊᓝᓝᓎᓗᓒᓗᓐᒗ"));
      }
    }

    public void Repair(string fileName) {
      var repairOptions = new RepairOptions();
      Repair(fileName, repairOptions);
    }

    /// <summary>
    /// Runs open, repair and close with Save; any final code other than 200 throws.
    /// </summary>
    public void Repair(string fileName, RepairOptions repairOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓙᓊᓒᓛᓒᓗᓐᒉᓙᓍᓏᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, repairOptions));
      job.AddTask(openTask);

      QTask RepairTask = Operations.Script.Repair(repairOptions);
      job.AddTask(RepairTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, repairOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓙᓊᓒᓛᓒᓗᓐᒉᓙᓍᓏᒗ"));
      }
    }

    /// <summary>
    /// Uses default RotatePageOptions, so the pages and rotation come from that type's defaults.
    /// </summary>
    public void RotatePage(string fileName) {
      var rotatePageOptions = new RotatePageOptions();
      RotatePage(fileName, rotatePageOptions);
    }

    /// <summary>
    /// Runs open, rotate and close with Save; any final code other than 200 throws.
    /// </summary>
    public void RotatePage(string fileName, RotatePageOptions rotatePageOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓘᓝᓊᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, rotatePageOptions));
      job.AddTask(openTask);

      QTask RotatePageTask = Operations.Script.RotatePage(rotatePageOptions);
      job.AddTask(RotatePageTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, rotatePageOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓘᓝᓊᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒗ"));
      }
    }

    public void ReversePages(string fileName) {
      var options = new OperationOptions();
      ReversePages(fileName, options);
    }

    /// <summary>
    /// The reverse task takes no options. In this method the OperationOptions are read only for
    /// TimeoutSeconds.
    /// </summary>
    public void ReversePages(string fileName, OperationOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓟᓎᓛᓜᓒᓗᓐᒉᓙᓊᓐᓎᓜᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      job.AddTask(openTask);

      QTask ReversePagesTask = Operations.Script.ReversePages();
      job.AddTask(ReversePagesTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓟᓎᓛᓜᓒᓗᓐᒉᓙᓊᓐᓎᓜᒗ"));
      }
    }

    /// <summary>
    /// Only PageIndex is filled before the options overload runs.
    /// </summary>
    public int GetPageRotation(string fileName, int pageIndex) {
      var getPageRotationOptions = new GetPageRotationOptions() {
        PageIndex = pageIndex
      };
      return GetPageRotation(fileName, getPageRotationOptions);
    }

    /// <summary>
    /// Runs open and then the rotation query, with no close task. It returns PageRotation from a
    /// GetPageRotationResult with code 200.
    /// </summary>
    public int GetPageRotation(string fileName, GetPageRotationOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      QTask GetPageRotationTask = Operations.Script.GetPageRotation(options);

      job.AddTask(openTask);
      job.AddTask(GetPageRotationTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult is GetPageRotationResult) {
        GetPageRotationResult result = (GetPageRotationResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓙᓊᓐᓎᒉᓛᓘᓝᓊᓝᓒᓘᓗᒉᓏᓘᓛᒉᓙᓊᓐᓎᒉ") + options.PageIndex);
        }
        return result.PageRotation;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓞᓜᓎᓛᒉᓗᓊᓖᓎᒗ"));
    }

    public string GetFileProperty(string fileName, string filePropertyName) {
      var getFilePropertyOptions = new GetFilePropertyOptions() {
        FilePropertyName = filePropertyName
      };
      return GetFileProperty(fileName, getFilePropertyOptions);
    }

    /// <summary>
    /// Runs open and then the property query, with no close task. It returns FilePropertyValue from
    /// a GetFilePropertyResult with code 200; the property name appears in the messages.
    /// </summary>
    public string GetFileProperty(string fileName, GetFilePropertyOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓟᓊᓕᓞᓎᒉᓏᓘᓛᒉᓝᓑᓎᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒐ") + options.FilePropertyName + StringEncryptor.ᐁ("ᒐ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      QTask GetFilePropertyTask = Operations.Script.GetFileProperty(options);

      job.AddTask(openTask);
      job.AddTask(GetFilePropertyTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult is GetFilePropertyResult) {
        GetFilePropertyResult result = (GetFilePropertyResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓟᓊᓕᓞᓎᒉᓏᓘᓛᒉᓝᓑᓎᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒐ") + options.FilePropertyName + StringEncryptor.ᐁ("ᒐ"));
        }

        return result.FilePropertyValue;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓟᓊᓕᓞᓎᒉᓏᓘᓛᒉᓝᓑᓎᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒐ") + options.FilePropertyName + StringEncryptor.ᐁ("ᒐ"));
    }

    public void SetFileProperty(string fileName, string filePropertyName, string filePropertyValue) {
      var setFilePropertyOptions = new SetFilePropertyOptions() {
        FilePropertyName = filePropertyName,
        FilePropertyValue = filePropertyValue
      };
      SetFileProperty(fileName, setFilePropertyOptions);
    }

    /// <summary>
    /// Runs open, set and close with Save. The failure message names both the property and the
    /// value.
    /// </summary>
    public void SetFileProperty(string fileName, SetFilePropertyOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒐ") + options.FilePropertyName + StringEncryptor.ᐁ("ᒐᒉᓝᓘᒉᓟᓊᓕᓞᓎᒉᒐ") + options.FilePropertyValue + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      QTask SetFilePropertyTask = Operations.Script.SetFileProperty(options);

      job.AddTask(openTask);
      job.AddTask(SetFilePropertyTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒐ") + options.FilePropertyName + StringEncryptor.ᐁ("ᒐᒉᓝᓘᒉᓟᓊᓕᓞᓎᒉᒐ") + options.FilePropertyValue + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public List<string> GetFilePropertyList(string fileName) {
      var options = new OperationOptions();
      return GetFilePropertyList(fileName, options);
    }

    /// <summary>
    /// Runs open and then the list task, with no close task. It returns the FileProperties list of
    /// a GetFilePropertyListResult with code 200.
    /// </summary>
    public List<string> GetFilePropertyList(string fileName, OperationOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓒᓎᓜ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      QTask GetFilePropertyListTask = Operations.Script.GetFilePropertyList();

      job.AddTask(openTask);
      job.AddTask(GetFilePropertyListTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult is GetFilePropertyListResult) {
        GetFilePropertyListResult result = (GetFilePropertyListResult)jobResult;
        if (result.ResultCode != 200) {
          throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓒᓎᓜ"));
        }

        return result.FileProperties;
      }

      throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓐᓎᓝᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᓙᓛᓘᓙᓎᓛᓝᓒᓎᓜ"));
    }

    public void SplitPages(string fileName, string outputFolder) {
      var splitPagesOptions = new SplitPagesOptions() {
        OutputFolder = outputFolder
      };
      SplitPages(fileName, splitPagesOptions);
    }

    /// <summary>
    /// Runs open and split with no close task; the output folder appears in the failure message.
    /// </summary>
    public void SplitPages(string fileName, SplitPagesOptions splitPagesOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓙᓕᓒᓝᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓝᓘᒉᓝᓑᓎᒉᓏᓘᓕᓍᓎᓛᒉᒐ") + splitPagesOptions.OutputFolder + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, splitPagesOptions));
      QTask SplitPagesTask = Operations.Script.SplitPages(splitPagesOptions);

      job.AddTask(openTask);
      job.AddTask(SplitPagesTask);

      JobResult jobResult = ExecuteJob(job, splitPagesOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓙᓕᓒᓝᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓝᓘᒉᓝᓑᓎᒉᓏᓘᓕᓍᓎᓛᒉᒐ") + splitPagesOptions.OutputFolder + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void InsertPages(string fileName, string fileNameToInsert) {
      var insertPagesOptions = new InsertPagesOptions() {
        FileNameToInsert = fileNameToInsert
      };
      InsertPages(fileName, insertPagesOptions);
    }

    /// <summary>
    /// Runs open, insert and close with Save. The file named by FileNameToInsert is passed to the
    /// task through the options.
    /// </summary>
    public void InsertPages(string fileName, InsertPagesOptions insertPagesOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓗᓜᓎᓛᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + insertPagesOptions.FileNameToInsert + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, insertPagesOptions));
      job.AddTask(openTask);

      QTask InsertPagesTask = Operations.Script.InsertPages(insertPagesOptions);
      job.AddTask(InsertPagesTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, insertPagesOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓗᓜᓎᓛᓝᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + insertPagesOptions.FileNameToInsert + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Sets width, height and output name on default options, leaving everything else at its
    /// default.
    /// </summary>
    public void CreateThumbnails(string fileName, float width, float height, string outputFileName) {
      var createThumbnailOptions = new CreateThumbnailOptions();
      createThumbnailOptions.Width = width;
      createThumbnailOptions.Height = height;
      createThumbnailOptions.OutputFileName = outputFileName;

      CreateThumbnails(fileName, createThumbnailOptions);
    }

    /// <summary>
    /// Runs open and thumbnail creation with no close task, so only the output named in the options
    /// is produced.
    /// </summary>
    public void CreateThumbnails(string fileName, CreateThumbnailOptions createThumbnailOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓝᓑᓞᓖᓋᓗᓊᓒᓕᓜᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, createThumbnailOptions));
      job.AddTask(openTask);

      QTask CreateThumbnailsTask = Operations.Script.CreateThumbnails(createThumbnailOptions);
      job.AddTask(CreateThumbnailsTask);

      JobResult jobResult = ExecuteJob(job, createThumbnailOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓝᓑᓞᓖᓋᓗᓊᓒᓕᓜᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Copies all five arguments into the options, which pick out one markup on one page.
    /// </summary>
    public void CreateMarkupThumbnails(string fileName, int pageIndex, string markupId, float width, float height, string outputFileName) {
      var createMarkupThumbnailOptions = new CreateMarkupThumbnailOptions() {
        PageIndex = pageIndex,
        MarkupId = markupId,
        Width = width,
        Height = height,
        OutputFileName = outputFileName
      };
      CreateMarkupThumbnails(fileName, createMarkupThumbnailOptions);
    }

    /// <summary>
    /// Runs open and markup thumbnail creation with no close task; the failure message names the
    /// input file.
    /// </summary>
    public void CreateMarkupThumbnails(string fileName, CreateMarkupThumbnailOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓝᓑᓞᓖᓋᓗᓊᓒᓕᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      job.AddTask(openTask);

      QTask CreateMarkupThumbnailsTask = Operations.Script.CreateMarkupThumbnails(options);
      job.AddTask(CreateMarkupThumbnailsTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᒉᓝᓑᓞᓖᓋᓗᓊᓒᓕᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Passes an empty output name through unchanged; the SaveAsPDFA task receives it as given.
    /// </summary>
    public void SaveAsPDFA(string fileName) {
      SaveAsPDFA(fileName, string.Empty);
    }

    public void SaveAsPDFA(string fileName, string outputFileName) {
      var saveAsPDFAOptions = new SaveAsPDFAOptions() {
        OutputFileName = outputFileName
      };
      SaveAsPDFA(fileName, saveAsPDFAOptions);
    }

    /// <summary>
    /// Runs open and the save task with no close task, so no save-on-close step follows.
    /// </summary>
    public void SaveAsPDFA(string fileName, SaveAsPDFAOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓊᓟᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᓊᓜᒉᒹᒭᒯᒪᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      job.AddTask(openTask);

      QTask SaveAsPDFATask = Operations.Script.SaveAsPDFA(options);
      job.AddTask(SaveAsPDFATask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓊᓟᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᓊᓜᒉᒹᒭᒯᒪᒗ"));
      }
    }

    public void SetOpenPassword(string fileName, string password) {
      var setOpenPasswordOptions = new SetOpenPasswordOptions {
        Password = password
      };
      SetOpenPassword(fileName, setOpenPasswordOptions);
    }

    /// <summary>
    /// Runs open, set password and close with Save. The failure messages carry the file name, not
    /// the password.
    /// </summary>
    public void SetOpenPassword(string fileName, SetOpenPasswordOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓊᓟᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᓊᓜᒉᒹᒭᒯᒪᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, options));
      job.AddTask(openTask);

      QTask SetOpenPasswordTask = Operations.Script.SetOpenPassword(options);
      job.AddTask(SetOpenPasswordTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓊᓟᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᓊᓜᒉᒹᒭᒯᒪᒗ"));
      }
    }

    /// <summary>
    /// Builds its options inside from reportFileName, so TimeoutSeconds keeps its default and
    /// cannot be changed by the caller.
    /// </summary>
    public void CreatePDFAReport(string inputFileName, string reportFileName) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᒹᒭᒯᒪᒉᓛᓎᓙᓘᓛᓝᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      var createPDFAReportOptions = new CreatePDFAReportOptions() {
        FileName = reportFileName
      };

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, createPDFAReportOptions));
      job.AddTask(openTask);

      QTask CreatePDFAReportTask = Operations.Script.CreatePDFAReport(createPDFAReportOptions);
      job.AddTask(CreatePDFAReportTask);

      JobResult jobResult = ExecuteJob(job, createPDFAReportOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᒹᒭᒯᒪᒉᓛᓎᓙᓘᓛᓝᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ProcessColors(string inputFileName, string startColor, string endColor) {
      var processColorsOptions = new ProcessColorsOptions() {
        StartColor = startColor,
        EndColor = endColor
      };
      ProcessColors(inputFileName, processColorsOptions);
    }

    /// <summary>
    /// Runs open, the color task with its start and end colors, and close with Save.
    /// </summary>
    public void ProcessColors(string inputFileName, ProcessColorsOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓙᓛᓘᓌᓎᓜᓜᓒᓗᓐᒉᓌᓘᓕᓘᓛᓜᒉᓒᓗᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ProcessColorsTask = Operations.Script.ProcessColors(options);
      job.AddTask(ProcessColorsTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓙᓛᓘᓌᓎᓜᓜᓒᓗᓐᒉᓌᓘᓕᓘᓛᓜᒉᓒᓗᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ColumnsExport(string inputFileName, string outputFileName) {
      var columnsExportOptions = new ColumnsExportOptions() {
        OutputFileName = outputFileName
      };
      ColumnsExport(inputFileName, columnsExportOptions);
    }

    /// <summary>
    /// Runs open and export with no close task; the output file comes from the options.
    /// </summary>
    public void ColumnsExport(string inputFileName, ColumnsExportOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓌᓘᓕᓞᓖᓗᓜᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ColumnsExportTask = Operations.Script.ColumnsExport(options);
      job.AddTask(ColumnsExportTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓌᓘᓕᓞᓖᓗᓜᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ColumnsImport(string inputFileName, string columnsFileName) {
      var columnsImportOptions = new ColumnsImportOptions() {
        ColumnsFileName = columnsFileName
      };
      ColumnsImport(inputFileName, columnsImportOptions);
    }

    /// <summary>
    /// Runs open, import and close with Save, reading the columns from the file named in the
    /// options.
    /// </summary>
    public void ColumnsImport(string inputFileName, ColumnsImportOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓖᓙᓘᓛᓝᓒᓗᓐᒉᓌᓘᓕᓞᓖᓗᓜᒉᓒᓗᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ColumnsImportTask = Operations.Script.ColumnsImport(options);
      job.AddTask(ColumnsImportTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓖᓙᓘᓛᓝᓒᓗᓐᒉᓌᓘᓕᓞᓖᓗᓜᒉᓒᓗᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// A single delete task with no open step. Because InputFilePath is set, ExecuteJob still fills
    /// Input and InputPath on that one activity when they are null.
    /// </summary>
    public void DeleteFile(string fileName) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓍᓎᓕᓎᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      var deleteFileOptions = new DeleteFileOptions() {
        FileName = fileName
      };
      QTask DeleteFileTask = Operations.Script.DeleteFile(deleteFileOptions);
      job.AddTask(DeleteFileTask);

      JobResult jobResult = ExecuteJob(job, deleteFileOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓍᓎᓕᓎᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ExportFormData(string inputFileName, string formDataFileName) {
      var exportFormDataOptions = new ExportFormDataOptions() {
        FormDataFileName = formDataFileName
      };
      ExportFormData(inputFileName, exportFormDataOptions);
    }

    /// <summary>
    /// Runs open and export with no close task; the form data file comes from the options.
    /// </summary>
    public void ExportFormData(string inputFileName, ExportFormDataOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓏᓘᓛᓖᒉᓍᓊᓝᓊᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ExportFormDataTask = Operations.Script.ExportFormData(options);
      job.AddTask(ExportFormDataTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓏᓘᓛᓖᒉᓍᓊᓝᓊᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ImportFormData(string inputFileName, string formDataFileName) {
      var importFormDataOptions = new ImportFormDataOptions() {
        FormDataFileName = formDataFileName
      };
      ImportFormData(inputFileName, importFormDataOptions);
    }

    /// <summary>
    /// Runs open, import and close with Save, taking the form data from the file named in the
    /// options.
    /// </summary>
    public void ImportFormData(string inputFileName, ImportFormDataOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓖᓙᓘᓛᓝᓒᓗᓐᒉᓏᓘᓛᓖᒉᓍᓊᓝᓊᒉᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ImportFormDataTask = Operations.Script.ImportFormData(options);
      job.AddTask(ImportFormDataTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓖᓙᓘᓛᓝᓒᓗᓐᒉᓏᓘᓛᓖᒉᓍᓊᓝᓊᒉᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ExportMarkups(string inputFileName, string baxFileName) {
      var exportMarkupsOptions = new ExportMarkupsOptions() {
        OutputBAXFileName = baxFileName
      };
      ExportMarkups(inputFileName, exportMarkupsOptions);
    }

    /// <summary>
    /// Runs open and export with no close task, writing to the file named in OutputBAXFileName.
    /// </summary>
    public void ExportMarkups(string inputFileName, ExportMarkupsOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᓜᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ExportMarkupsTask = Operations.Script.ExportMarkups(options);
      job.AddTask(ExportMarkupsTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᓜᒉᓏᓛᓘᓖᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Wraps the one name in a list so the list overload handles both cases.
    /// </summary>
    public void ImportMarkups(string inputFileName, string markupFileName) {
      var markupFileNames = new List<string>();
      markupFileNames.Add(markupFileName);
      ImportMarkups(inputFileName, markupFileNames);
    }

    public void ImportMarkups(string inputFileName, List<string> markupFileNames) {
      var importMarkupsOptions = new ImportMarkupsOptions() {
        MarkupFileNames = markupFileNames
      };
      ImportMarkups(inputFileName, importMarkupsOptions);
    }

    /// <summary>
    /// Runs open, import and close with Save; all files in MarkupFileNames go to the one import
    /// task.
    /// </summary>
    public void ImportMarkups(string inputFileName, ImportMarkupsOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓖᓙᓘᓛᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᓜᒉᓒᓗᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ImportMarkupsTask = Operations.Script.ImportMarkups(options);
      job.AddTask(ImportMarkupsTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓒᓖᓙᓘᓛᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᓜᒉᓒᓗᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// X and Y become the paste coordinates on the destination page.
    /// </summary>
    public void PasteMarkups(string inputFileName, string markupDataXmlFileName, int destinationPageIndex, float X, float Y) {
      var pasteMarkupsOptions = new PasteMarkupsOptions() {
        MarkupDataXmlFileName = markupDataXmlFileName,
        DestinationPageIndex = destinationPageIndex,
        XCoordinate = X,
        YCoordinate = Y
      };
      PasteMarkups(inputFileName, pasteMarkupsOptions);
    }

    public void PasteMarkups(string inputFileName, PasteMarkupsOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓙᓊᓜᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᓜᒉᓒᓗᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask PasteMarkupsTask = Operations.Script.PasteMarkups(options);
      job.AddTask(PasteMarkupsTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓙᓊᓜᓝᓒᓗᓐᒉᓖᓊᓛᓔᓞᓙᓜᒉᓒᓗᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void New(string fileName, float width, float height) {
      var options = new NewOptions() {
        Width = width,
        Height = height
      };
      New(fileName, options);
    }

    /// <summary>
    /// The New task creates the document and a Save task writes it to fileName. InputFilePath stays
    /// unset, so ExecuteJob fills no input fields.
    /// </summary>
    public void New(string fileName, NewOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));

      QTask openTask = Operations.Script.New(options);
      job.AddTask(openTask);

      var saveOptions = new SaveOptions() {
        FileName = fileName
      };
      QTask saveTask = Operations.Script.Save(saveOptions);
      job.AddTask(saveTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void EmbedJavascript(string fileName, string javascriptCodeName, string javascriptFileName) {
      var embedJavascriptOptions = new EmbedJavascriptOptions() {
        JavascriptCodeName = javascriptCodeName,
        JavascriptFileName = javascriptFileName
      };
      EmbedJavascript(fileName, embedJavascriptOptions);
    }

    /// <summary>
    /// Runs open, embed and close with Save; the code name and script file name travel in the
    /// options.
    /// </summary>
    public void EmbedJavascript(string fileName, EmbedJavascriptOptions embedJavascriptOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓖᓋᓎᓍᓒᓗᓐᒉᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒉᓒᓗᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, embedJavascriptOptions));
      job.AddTask(openTask);

      QTask EmbedJavascriptTask = Operations.Script.EmbedJavascript(embedJavascriptOptions);
      job.AddTask(EmbedJavascriptTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, embedJavascriptOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓎᓖᓋᓎᓍᓒᓗᓐᒉᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒉᓒᓗᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ReduceFileSize(string fileName) {
      var reduceFileSizeOptions = new ReduceFileSizeOptions();
      ReduceFileSize(fileName, reduceFileSizeOptions);
    }

    /// <summary>
    /// Runs open, reduce and close with Save; any final code other than 200 throws.
    /// </summary>
    public void ReduceFileSize(string fileName, ReduceFileSizeOptions reduceFileSizeOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓍᓞᓌᓒᓗᓐᒉᓏᓒᓕᓎᒉᓜᓒᓣᓎᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, reduceFileSizeOptions));
      job.AddTask(openTask);

      QTask ReduceFileSizeTask = Operations.Script.ReduceFileSize(reduceFileSizeOptions);
      job.AddTask(ReduceFileSizeTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = this.ExecuteJob(job, reduceFileSizeOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓍᓞᓌᓒᓗᓐᒉᓏᓒᓕᓎᒉᓜᓒᓣᓎᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void SetPDFSecurity(string fileName, string permissionPassword, PermissionFlags permissionFlags) {
      var setPDFSecurityOptions = new SetPDFSecurityOptions {
        PermissionPassword = permissionPassword,
        PermissionFlags = permissionFlags
      };
      SetPDFSecurity(fileName, setPDFSecurityOptions);
    }

    /// <summary>
    /// Runs open, apply security and close with Save; the permission password and flags travel in
    /// the options.
    /// </summary>
    public void SetPDFSecurity(string fileName, SetPDFSecurityOptions setPDFSecurityOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᒹᒭᒯᒉᓜᓎᓌᓞᓛᓒᓝᓢᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = fileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(fileName, setPDFSecurityOptions));
      job.AddTask(openTask);

      QTask SetPDFSecurityTask = Operations.Script.SetPDFSecurity(setPDFSecurityOptions);
      job.AddTask(SetPDFSecurityTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, setPDFSecurityOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓎᓝᓝᓒᓗᓐᒉᓝᓑᓎᒉᒹᒭᒯᒉᓜᓎᓌᓞᓛᓒᓝᓢᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒐ") + fileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void RunScriptFile(string pdfFileName, string scriptFileName) {
      var runScriptFileOptions = new RunScriptFileOptions() {
        ScriptFileName = scriptFileName
      };
      RunScriptFile(pdfFileName, runScriptFileOptions);
    }

    /// <summary>
    /// Runs the script task alone, with no open or close step. InputFilePath still lets ExecuteJob
    /// fill that activity's input fields when null.
    /// </summary>
    public void RunScriptFile(string pdfFileName, RunScriptFileOptions runScriptFileOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓞᓗᓗᓒᓗᓐᒉᓜᓌᓛᓒᓙᓝᒉᓏᓒᓕᓎᒉᒐ") + runScriptFileOptions.ScriptFileName + StringEncryptor.ᐁ("ᒐᒉᓘᓗᒉᓏᓒᓕᓎᒉᒐ") + pdfFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = pdfFileName;

      QTask RunScriptFileTask = Operations.Script.RunScriptFile(runScriptFileOptions);
      job.AddTask(RunScriptFileTask);

      JobResult jobResult = this.ExecuteJob(job, runScriptFileOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓞᓗᓗᓒᓗᓐᒉᓜᓌᓛᓒᓙᓝᒉᓏᓒᓕᓎᒉᒐ") + runScriptFileOptions.ScriptFileName + StringEncryptor.ᐁ("ᒐᒉᓘᓗᒉᓏᓒᓕᓎᒉᒐ") + pdfFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ReplacePages(string inputFileName, string sourceFileName, string sourcePages, string pagesToReplace) {
      var replacePagesOptions = new ReplacePagesOptions() {
        SourceFileName = sourceFileName,
        SourcePages = sourcePages,
        PagesToReplace = pagesToReplace
      };
      ReplacePages(inputFileName, replacePagesOptions);
    }

    /// <summary>
    /// Runs open, replace and close with Save; source file, source pages and target pages all
    /// travel in the options.
    /// </summary>
    public void ReplacePages(string inputFileName, ReplacePagesOptions replacePagesOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓙᓕᓊᓌᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓒᓗᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, replacePagesOptions));
      job.AddTask(openTask);

      QTask ReplacePagesTask = Operations.Script.ReplacePages(replacePagesOptions);
      job.AddTask(ReplacePagesTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, replacePagesOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓛᓎᓙᓕᓊᓌᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓒᓗᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void CombineFiles(List<string> inputFileNames, string outputFileName) {
      var combineFilesOptions = new CombineFilesOptions() {
        InputFileNames = inputFileNames,
        OutputFileName = outputFileName
      };
      CombineFiles(combineFilesOptions);
    }

    /// <summary>
    /// Runs combine and then Save to the output name, with no open step and no InputFilePath, so
    /// ExecuteJob fills no input or output defaults.
    /// </summary>
    public void CombineFiles(CombineFilesOptions combineFilesOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓖᓋᓒᓗᓒᓗᓐᒉᓏᓒᓕᓎᓜᒉᓒᓗᓝᓘᒉᒉᒐ") + combineFilesOptions.OutputFileName + StringEncryptor.ᐁ("ᒐᒗ"));

      var saveOptions = new SaveOptions() {
        FileName = combineFilesOptions.OutputFileName
      };

      QTask CombineFilesTask = Operations.Script.CombineFiles(combineFilesOptions);
      job.AddTask(CombineFilesTask);

      QTask saveTask = Operations.Script.Save(saveOptions);
      job.AddTask(saveTask);

      JobResult jobResult = ExecuteJob(job, combineFilesOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓖᓋᓒᓗᓒᓗᓐᒉᓏᓒᓕᓎᓜᒉᓒᓗᓝᓘᒉᒉᒐ") + combineFilesOptions.OutputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Runs open, apply headers and footers, and close with Save.
    /// </summary>
    public void ApplyHeaderAndFooter(string inputFileName, ApplyHeaderAndFooterOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓊᓙᓙᓕᓢᓒᓗᓐᒉᓑᓎᓊᓍᓎᓛᒉᓊᓗᓍᒉᓏᓘᓘᓝᓎᓛᒉᓒᓗᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask ApplyHeadersAndFootersTask = Operations.Script.ApplyHeadersAndFooters(options);
      job.AddTask(ApplyHeadersAndFootersTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓊᓙᓙᓕᓢᓒᓗᓐᒉᓑᓎᓊᓍᓎᓛᒉᓊᓗᓍᒉᓏᓘᓘᓝᓎᓛᒉᓒᓗᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Uses a fixed StringEncryptor.ᐁ value as Type.
    /// </summary>
    public void BalancePagesEven(string inputFileName) {
      var balancePagesOptions = new BalancePagesOptions() {
        Type = StringEncryptor.ᐁ("ᓎᓟᓎᓗ")
      };
      BalancePages(inputFileName, balancePagesOptions);
    }

    /// <summary>
    /// Same as the even variant, with a different fixed Type value.
    /// </summary>
    public void BalancePagesOdd(string inputFileName) {
      var balancePagesOptions = new BalancePagesOptions() {
        Type = StringEncryptor.ᐁ("ᓘᓍᓍ")
      };
      BalancePages(inputFileName, balancePagesOptions);
    }

    /// <summary>
    /// The divisor becomes its decimal text; for example, 4 gives Type 4.
    /// </summary>
    public void BalancePagesDivisibleBy(string inputFileName, int divisibleBy) {
      var balancePagesOptions = new BalancePagesOptions() {
        Type = divisibleBy.ToString()
      };
      BalancePages(inputFileName, balancePagesOptions);
    }

    /// <summary>
    /// Runs open, balance and close with Save; Type from the options selects the balancing rule
    /// passed to the task.
    /// </summary>
    public void BalancePages(string inputFileName, BalancePagesOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓋᓊᓕᓊᓗᓌᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      job.InputFilePath = inputFileName;

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, options));
      job.AddTask(openTask);

      QTask BalancePagesTask = Operations.Script.BalancePages(options);
      job.AddTask(BalancePagesTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓋᓊᓕᓊᓗᓌᓒᓗᓐᒉᓙᓊᓐᓎᓜᒉᓏᓘᓛᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    public void ConvertImagesToPDF(List<string> imageFileNames, string outputFileName) {
      var convertImagesToPDFOptions = new ConvertImagesToPDFOptions() {
        ImageFileNames = imageFileNames
      };
      ConvertImagesToPDF(convertImagesToPDFOptions, outputFileName);
    }

    /// <summary>
    /// Only OutputFilePath is set, so ExecuteJob fills Output and OutputPath on the single convert
    /// activity when they are null; no input defaults apply.
    /// </summary>
    public void ConvertImagesToPDF(ConvertImagesToPDFOptions options, string outputFileName) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓗᓟᓎᓛᓝᓒᓗᓐᒉᓒᓖᓊᓐᓎᓜᒉᓝᓘᒉᒹᒭᒯᒗ"));
      job.OutputFilePath = outputFileName;

      QTask ConvertImagesToPDFTask = Operations.Script.ConvertImagesToPDF(options);
      job.AddTask(ConvertImagesToPDFTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓗᓟᓎᓛᓝᓒᓗᓐᒉᓒᓖᓊᓐᓎᓜᒉᓝᓘᒉᒹᒭᒯᒗ"));
      }
    }

    /// <summary>
    /// Runs one task with no open step and no file paths on the job; the output name appears only
    /// in the failure message.
    /// </summary>
    public void MergeFormDataToFile(MergeFormDataToFileOptions options) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓖᓎᓛᓐᓒᓗᓐᒉᓏᓘᓛᓖᒉᓍᓊᓝᓊᒉᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + options.OutputFileName + StringEncryptor.ᐁ("ᒐᒗ"));

      QTask MergeFormDataToFileTask = Operations.Script.MergeFormDataToFile(options);
      job.AddTask(MergeFormDataToFileTask);

      JobResult jobResult = ExecuteJob(job, options.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓖᓎᓛᓐᓒᓗᓐᒉᓏᓘᓛᓖᒉᓍᓊᓝᓊᒉᓝᓘᒉᓏᓒᓕᓎᒉᒐ") + options.OutputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// InputFilePath is not set here, so ExecuteJob fills no input fields; the file name reaches
    /// the server only through the open task.
    /// </summary>
    public void Stamp(string inputFileName, StampOptions stampOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓝᓊᓖᓙᓒᓗᓐᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));

      QTask openTask = Operations.Script.Open(GenerateOpenOptions(inputFileName, stampOptions));
      job.AddTask(openTask);

      QTask StampTask = Operations.Script.Stamp(stampOptions);
      job.AddTask(StampTask);

      QTask CloseTask = Operations.Script.Close(new CloseOptions { Save = true });
      job.AddTask(CloseTask);
      JobResult jobResult = ExecuteJob(job, stampOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓜᓝᓊᓖᓙᓒᓗᓐᒉᓏᓒᓕᓎᒉᒉᒐ") + inputFileName + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Builds open options from the file name alone; the operation options passed in do not affect
    /// the result.
    /// </summary>
    protected OpenOptions GenerateOpenOptions(string inputFileName, OperationOptions operationOptions) {
      return new OpenOptions() {
        FileName = inputFileName,
      };
    }

    #endregion

    #region Conversion

    /// <summary>
    /// Uses default Ps2PdfOptions, including the default TimeoutSeconds.
    /// </summary>
    public void ConvertPs2Pdf(string inputFile, string outputFile) {
      var ps2PdfOptions = new Ps2PdfOptions();

      ConvertPs2Pdf(inputFile, outputFile, ps2PdfOptions);
    }

    /// <summary>
    /// Both file names go straight to the conversion task. OutputFilePath is also set, so
    /// ExecuteJob fills Output and OutputPath only if the task left them null.
    /// </summary>
    public void ConvertPs2Pdf(string inputFile, string outputFile, Ps2PdfOptions ps2PdfOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓗᓟᓎᓛᓝᓒᓗᓐᒉᒐ") + inputFile + StringEncryptor.ᐁ("ᒐᒉᒐ") + outputFile + StringEncryptor.ᐁ("ᒐᒗ"));
      job.OutputFilePath = outputFile;
      QTask ps2PdfTask = Operations.Conversion.Ps2Pdf(inputFile, outputFile, ps2PdfOptions);
      job.AddTask(ps2PdfTask);

      JobResult jobResult = ExecuteJob(job, ps2PdfOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓗᓟᓎᓛᓝᓒᓗᓐᒉᒐ") + inputFile + StringEncryptor.ᐁ("ᒐᒉᒐ") + outputFile + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    /// <summary>
    /// Uses default Dwg2PdfOptions, including the default TimeoutSeconds.
    /// </summary>
    public void ConvertDwg2Pdf(string inputFile, string outputFile) {
      var dwg2PdfOptions = new Dwg2PdfOptions();

      ConvertDwg2Pdf(inputFile, outputFile, dwg2PdfOptions);
    }

    /// <summary>
    /// Same shape as ConvertPs2Pdf: one conversion task, with OutputFilePath filling the output
    /// fields the task left null.
    /// </summary>
    public void ConvertDwg2Pdf(string inputFile, string outputFile, Dwg2PdfOptions dwg2PdfOptions) {
      Job job = NewJobOrThrow(() => StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓗᓟᓎᓛᓝᓒᓗᓐᒉᒐ") + inputFile + StringEncryptor.ᐁ("ᒐᒉᒐ") + outputFile + StringEncryptor.ᐁ("ᒐᒗ"));
      job.OutputFilePath = outputFile;
      QTask dwg2PdfTask = Operations.Conversion.Dwg2Pdf(inputFile, outputFile, dwg2PdfOptions);
      job.AddTask(dwg2PdfTask);

      JobResult jobResult = ExecuteJob(job, dwg2PdfOptions.TimeoutSeconds, true);

      if (jobResult.ResultCode != 200) {
        throw new QException(jobResult.ResultCode, StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒉᓌᓘᓗᓟᓎᓛᓝᓒᓗᓐᒉᒐ") + inputFile + StringEncryptor.ᐁ("ᒐᒉᒐ") + outputFile + StringEncryptor.ᐁ("ᒐᒗ"));
      }
    }

    #endregion
  }
}
