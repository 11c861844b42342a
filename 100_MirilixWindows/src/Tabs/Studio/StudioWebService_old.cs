/*
 * Wraps a SOAP service whose client proxy is built at run time from the service address, and
 * exposes its operations as typed methods for sessions, documents, markups, markup resources and
 * sequences. Each wrapper takes the static lock and goes through CallChecked or CallRaw; most pass
 * the user token, fetched lazily through UserToken, as the first argument. Both helpers store the
 * argument array in lastArguments so that output slots the call writes back can be read
 * afterwards. CallChecked treats the last argument as an error-code slot and returns the result
 * only when that code is 0, while CallRaw returns the result as is and callers store the returned
 * int in lastErrorCode. Large transfers run as a Start call, repeated Chunk calls, then Finalize
 * or Cancel, tied together by a key string.
 */
using DradeZa;
using DradeZa.Util;
using Mirilix.SoapSupport;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Mirilix.Windows.Tabs.Studio
{
  internal class StudioWebService_old
  {
    private readonly string serviceUrl;
    private StudioClient client;
    private DynamicProxyFactory proxyFactory;
    /// <summary>
    /// Stays null if construction failed; CallChecked and CallRaw then skip the call and return
    /// null.
    /// </summary>
    private DynamicProxy proxy;
    /// <summary>
    /// Code of the most recent call: 0 for success, the server's code otherwise, or -1 after an
    /// exception in CallChecked or a failed cancel. The Start and Chunk wrappers copy it into their
    /// pErrCode outputs.
    /// </summary>
    private int lastErrorCode;
    /// <summary>
    /// Argument array of the last call, kept so that out and ref values written back into it (error
    /// codes, sort keys, chunk positions) can be read once the call returns.
    /// </summary>
    private object[] lastArguments;
    private string userToken;
    /// <summary>
    /// Static, so the lock serialises calls across every instance, not just one. Monitor locks are
    /// re-entrant, which lets a wrapper that already holds the lock read UserToken, whose
    /// GetUserToken takes the same lock again.
    /// </summary>
    private static object syncRoot = new object();

    internal StudioWebService_old()
    {
      // serviceUrl is readonly and set only here, so a later change to PreferenceKeg.StudioURL
      // needs a new instance.
      this.serviceUrl = "https://" + PreferenceKeg.StudioURL + "/revudbconnector/service.asmx";
      try
      {
        this.lastErrorCode = 0;
        if (this.proxy != null)
        {
          this.proxy.CallMethod("Close", (object[]) null);
          this.proxy = (DynamicProxy) null;
        }
        this.proxyFactory = new DynamicProxyFactory(this.serviceUrl);
        // The binding limits below are raised before the proxy is created from the same factory,
        // contract name and namespace.
        ServiceEndpoint endpoint = this.proxyFactory.GetEndpoint("ServiceSoap", "http://revudbconnector.com/");
        BasicHttpBinding binding = endpoint.Binding as BasicHttpBinding;
        // Only a BasicHttpBinding gets the raised limits; any other binding keeps its defaults. At
        // 10,000,000 each, a single received message, and so a whole DownloadFile or a single
        // chunk, is capped at about 10 MB.
        if (binding != null)
        {
          binding.MaxReceivedMessageSize = 10000000L;
          binding.MaxBufferSize = 10000000;
          binding.ReaderQuotas.MaxBytesPerRead = 10000000;
          binding.ReaderQuotas.MaxStringContentLength = 10000000;
          binding.ReaderQuotas.MaxArrayLength = 10000000;
        }
        this.proxy = this.proxyFactory.CreateProxy("ServiceSoap", "http://revudbconnector.com/");
      }
      catch (Exception ex)
      {
        // Failure is only logged. The object still exists with proxy null, so every later call
        // returns null without reaching the service.
        PDFUtil.Report.Err(ex);
      }
    }

    internal void SetClient(StudioClient pClient)
    {
      this.client = pClient;
    }

    /// <summary>
    /// The caller must put the error-code slot last and pass it as null. After the call that slot
    /// holds the server's code, which is checked, and the result is returned only when the code is
    /// 0. If the proxy is null the slot stays null, so null is returned and lastErrorCode is left
    /// untouched. Example: GetUserSessions passes (token, null); if args[1] comes back as 5, the
    /// error is logged, lastErrorCode becomes 5 and the method yields null.
    /// </summary>
    private object CallChecked(string pMethod, params object[] pArgs)
    {
      try
      {
        this.lastArguments = pArgs;
        object obj = (object) null;
        if (this.proxy != null)
          obj = this.proxy.CallMethod(pMethod, pArgs);
        if (pArgs[pArgs.Length - 1] != null && this.CheckError(pMethod, (int) pArgs[pArgs.Length - 1]))
          return obj;
      }
      catch (Exception ex)
      {
        // -1 marks an exception, as opposed to a code sent by the server.
        this.lastErrorCode = -1;
        PDFUtil.Report.Err(ex);
      }
      return (object) null;
    }

    /// <summary>
    /// Used where the result is itself the status code or where the operation has no error slot.
    /// The result is neither checked nor logged here. On an exception it only logs and returns
    /// null, leaving lastErrorCode as it was.
    /// </summary>
    private object CallRaw(string pMethod, params object[] pArgs)
    {
      try
      {
        this.lastArguments = pArgs;
        if (this.proxy != null)
          return this.proxy.CallMethod(pMethod, pArgs);
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
      return (object) null;
    }

    /// <summary>
    /// Public so that CallRaw wrappers can log a non-zero code the same way. It always overwrites
    /// lastErrorCode, including with 0.
    /// </summary>
    public bool CheckError(string pMethod, int pErrorCode)
    {
      this.lastErrorCode = pErrorCode;
      if (pErrorCode == 0)
        return true;
      PDFUtil.Report.Err("Error StudioWebService." + pMethod + " error code: " + pErrorCode.ToString());
      return false;
    }

    /// <summary>
    /// Prefers the credentials of a logged-in client, otherwise the session values stored in
    /// preferences. If either value is missing, the service is not called and the cached token,
    /// possibly null, is returned. A failed call stores null, so the next UserToken read tries
    /// again.
    /// </summary>
    public string GetUserToken()
    {
      lock (StudioWebService_old.syncRoot)
      {
        string email = (string) null;
        string password = (string) null;
        if (this.client != null && this.client.LoggedIn)
        {
          email = this.client.GetUserEmail();
          password = this.client.GetUserPassword();
        }
        else
        {
          email = PreferenceKeg.SessionUserEmail;
          password = PreferenceKeg.SessionUserPassword;
        }
        if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
          this.userToken = (string) this.CallChecked("GetUserToken", (object) email, (object) password, (object) null);
        return this.userToken;
      }
    }

    public void ResetUserToken()
    {
      this.userToken = (string) null;
    }

    /// <summary>
    /// Fetched lazily: after ResetUserToken or a failed fetch, the next read calls the service
    /// again. It can still return null when no credentials exist.
    /// </summary>
    public string UserToken
    {
      get
      {
        if (string.IsNullOrEmpty(this.userToken))
          this.GetUserToken();
        return this.userToken;
      }
    }

    /// <summary>
    /// On any failure the result is an empty string rather than null, and the cause is left in
    /// lastErrorCode; the other string getters ending in ?? string.Empty behave the same way.
    /// </summary>
    internal string GetUserSessions()
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetUserSessions", (object) this.UserToken, (object) null) ?? string.Empty;
    }

    internal string GetSessionAttendees(string pSessionID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetSessionAttendees", (object) this.UserToken, (object) pSessionID, (object) null) ?? string.Empty;
    }

    internal string GetSessionDocuments(string pSessionID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetSessionDocuments", (object) this.UserToken, (object) pSessionID, (object) null) ?? string.Empty;
    }

    /// <summary>
    /// Single-call upload of the whole buffer. The size sent is pData.Length and the timestamp is
    /// UTC, so pData must not be null.
    /// </summary>
    internal string UploadFile(string pSessionID, byte[] pData, string pFileName, string pCRC)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("UploadFile", (object) this.UserToken, (object) pSessionID, (object) pData, (object) pFileName, (object) pData.Length, (object) pCRC, (object) DateTime.UtcNow, (object) null) ?? string.Empty;
    }

    internal string UploadFileStart(string pSessionID, string pFileName, string pFolder, int pSize, string pCRC, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        // On failure str is null and pErrCode holds the server code, or -1 after an exception or
        // when no code came back.
        this.lastErrorCode = -1;
        string str = (string) this.CallChecked("UploadFileStart", (object) this.UserToken, (object) pSessionID, (object) pFileName, (object) pFolder, (object) pSize, (object) pCRC, (object) DateTime.UtcNow, (object) null);
        pErrCode = this.lastErrorCode;
        return str;
      }
    }

    /// <summary>
    /// Returns the server's status code unchanged, without logging it.
    /// </summary>
    internal int UploadFileChunk(byte[] pData, string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("UploadFileChunk", (object) pData, (object) pKey);
        this.lastErrorCode = num;
        return num;
      }
    }

    internal int UploadFileFinalize(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("UploadFileFinalize", (object) pKey);
        this.lastErrorCode = num;
        return num;
      }
    }

    /// <summary>
    /// A null or empty key means nothing was started, so 0 is returned without a call. Any
    /// exception, including from unboxing a null result after a failed call, is logged and reported
    /// as -1.
    /// </summary>
    internal int UploadFileCancel(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        if (!string.IsNullOrEmpty(pKey))
        {
          try
          {
            int num = (int) this.CallRaw("UploadFileCancel", (object) pKey);
            this.lastErrorCode = num;
            return num;
          }
          catch (Exception ex)
          {
            this.lastErrorCode = -1;
            PDFUtil.Report.Err(ex);
            return -1;
          }
        }
        else
          return 0;
      }
    }

    /// <summary>
    /// Fetches the whole document in one message and writes it to pLocalPath, creating or
    /// truncating the file. The file is touched only when bytes came back; false means the call
    /// failed or the server returned a non-zero code.
    /// </summary>
    internal bool DownloadFile(string pSessionID, int pDocumentID, string pLocalPath)
    {
      lock (StudioWebService_old.syncRoot)
      {
        byte[] numArray = (byte[]) this.CallChecked("DownloadFile", (object) this.UserToken, (object) pDocumentID, (object) null);
        if (numArray != null)
        {
          using (FileStream fileStream = new FileStream(pLocalPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            fileStream.Write(numArray, 0, numArray.Length);
          return true;
        }
      }
      return false;
    }

    internal string DownloadFileStart(int pDocumentID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("DownloadFileStart", (object) this.UserToken, (object) pDocumentID, (object) null);
    }

    /// <summary>
    /// pPosition travels in slot 2 and is read back after the call, so the caller gets whatever
    /// value the call wrote there for the next chunk. If the call throws or no proxy exists, the
    /// slot still holds the value sent and pPosition is unchanged; pErrCode is then -1 or the
    /// previous code.
    /// </summary>
    internal byte[] DownloadFileChunk(string pKey, int pSize, ref int pPosition, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        byte[] numArray = (byte[]) this.CallChecked("DownloadFileChunk", (object) pKey, (object) pSize, (object) pPosition, (object) null);
        pPosition = (int) this.lastArguments[2];
        pErrCode = this.lastErrorCode;
        return numArray;
      }
    }

    internal int DownloadFileFinalize(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("DownloadFileFinalize", (object) pKey);
        this.lastErrorCode = num;
        return num;
      }
    }

    internal int DeleteFileByID(string pSessionID, int pDocumentID, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("DeleteFileByID", (object) this.UserToken, (object) pSessionID, (object) pDocumentID);
        this.lastErrorCode = num;
        return pErrCode = num;
      }
    }

    public string GetSessionChatHistory(string pSessionID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetSessionChatHistory", (object) this.UserToken, (object) pSessionID, (object) null) ?? string.Empty;
    }

    internal string GetSessionRestrictedUsers(string pSessionID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetSessionRestrictedUsers", (object) this.UserToken, (object) pSessionID, (object) null) ?? string.Empty;
    }

    public void DeleteSession(string pSessionID)
    {
      lock (StudioWebService_old.syncRoot)
        this.CallChecked("DeleteSession", (object) this.UserToken, (object) pSessionID, (object) null);
    }

    public string GetDocumentMarkups(int pDocumentID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetDocumentMarkups", (object) this.UserToken, (object) pDocumentID, (object) null);
    }

    /// <summary>
    /// There are two trailing output slots: index 9 receives the sort key and index 10 the error
    /// code that CallChecked checks.
    /// </summary>
    public int UploadMarkup(string pSessionID, int pDocumentID, byte[] pBlob, int pPageNumber, int pSize, string pCRC, string pType, int pMarkupID, out double pSortKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallChecked("UploadMarkup", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pBlob, (object) pPageNumber, (object) pSize, (object) pCRC, (object) pType, (object) pMarkupID, (object) null, (object) null);
        pSortKey = (double) this.lastArguments[9];
        return num;
      }
    }

    public string UploadMarkupStart(string pSessionID, int pDocumentID, int pPageNumber, int pSize, string pCRC, string pType, int pMarkupID, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        string str = (string) this.CallChecked("UploadMarkupStart", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pPageNumber, (object) pSize, (object) pCRC, (object) pType, (object) pMarkupID, (object) null);
        pErrCode = this.lastErrorCode;
        return str;
      }
    }

    public int UploadMarkupChunk(byte[] pData, string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("UploadMarkupChunk", (object) pData, (object) pKey);
        this.lastErrorCode = num;
        return num;
      }
    }

    /// <summary>
    /// Slot 1 carries the sort key out and slot 2 the error code.
    /// </summary>
    public int UploadMarkupFinalize(string pKey, out double pSortKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallChecked("UploadMarkupFinalize", (object) pKey, (object) null, (object) null);
        pSortKey = (double) this.lastArguments[1];
        return num;
      }
    }

    public int UploadMarkupCancel(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        if (!string.IsNullOrEmpty(pKey))
        {
          try
          {
            int num = (int) this.CallRaw("UploadMarkupCancel", (object) pKey);
            this.lastErrorCode = num;
            return num;
          }
          catch (Exception ex)
          {
            this.lastErrorCode = -1;
            PDFUtil.Report.Err(ex);
            return -1;
          }
        }
        else
          return 0;
      }
    }

    public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
    {
      lock (StudioWebService_old.syncRoot)
        return (byte[]) this.CallChecked("DownloadMarkup", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pMarkupID, (object) null);
    }

    public string DownloadMarkupStart(string pSessionID, int pDocumentID, int pMarkupID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("DownloadMarkupStart", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pMarkupID, (object) null);
    }

    /// <summary>
    /// Uses the same position round trip through slot 2 as DownloadFileChunk.
    /// </summary>
    public byte[] DownloadMarkupChunk(string pKey, int pSize, ref int pPosition, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        byte[] numArray = (byte[]) this.CallChecked("DownloadMarkupChunk", (object) pKey, (object) pSize, (object) pPosition, (object) null);
        pPosition = (int) this.lastArguments[2];
        pErrCode = this.lastErrorCode;
        return numArray;
      }
    }

    public int DownloadMarkupFinalize(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("DownloadMarkupFinalize", (object) pKey);
        this.lastErrorCode = num;
        return num;
      }
    }

    public int DeleteMarkup(int pMarkupID)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("DeleteMarkup", (object) this.UserToken, (object) pMarkupID);
        this.lastErrorCode = num;
        return num;
      }
    }

    public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID)
    {
      lock (StudioWebService_old.syncRoot)
        return (int) this.CallChecked("UploadMarkupResource", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pMarkupID, (object) pBlob, (object) pSize, (object) pCRC, (object) pAnnotationName, (object) pMarkupResourceID, (object) null);
    }

    public string UploadMarkupResourceStart(string pSessionID, int pDocumentID, int pMarkupID, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        string str = (string) this.CallChecked("UploadMarkupResourceStart", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pMarkupID, (object) pSize, (object) pCRC, (object) pAnnotationName, (object) pMarkupResourceID, (object) null);
        pErrCode = this.lastErrorCode;
        return str;
      }
    }

    public int UploadMarkupResourceChunk(byte[] pData, string pKey)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("UploadMarkupResourceChunk", (object) pData, (object) pKey);
        this.lastErrorCode = num;
        return num;
      }
    }

    public int UploadMarkupResourceFinalize(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
        return (int) this.CallChecked("UploadMarkupResourceFinalize", (object) pKey, (object) null);
    }

    public int UploadMarkupResourceCancel(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
        return (int) this.CallRaw("UploadMarkupResourceCancel", (object) pKey);
    }

    public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
    {
      lock (StudioWebService_old.syncRoot)
        return (byte[]) this.CallChecked("DownloadMarkupResource", (object) this.UserToken, (object) pSessionID, (object) pMarkupID, (object) pMarkupResourceID, (object) null);
    }

    public string DownloadMarkupResourceStart(string pSessionID, int pMarkupID, int pMarkupResourceID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("DownloadMarkupResourceStart", (object) this.UserToken, (object) pSessionID, (object) pMarkupID, (object) pMarkupResourceID, (object) null);
    }

    public byte[] DownloadMarkupResourceChunk(string pKey, int pChunkSize, ref int pPosition, out int pErrCode)
    {
      lock (StudioWebService_old.syncRoot)
      {
        byte[] numArray = (byte[]) this.CallChecked("DownloadMarkupResourceChunk", (object) pKey, (object) pChunkSize, (object) pPosition, (object) null);
        pPosition = (int) this.lastArguments[2];
        pErrCode = this.lastErrorCode;
        return numArray;
      }
    }

    public int DownloadMarkupResourceFinalize(string pKey)
    {
      lock (StudioWebService_old.syncRoot)
        return (int) this.CallRaw("DownloadMarkupResourceFinalize", (object) pKey);
    }

    /// <summary>
    /// Unlike the other CallRaw deletes, a non-zero code is also logged through CheckError.
    /// </summary>
    public int DeleteMarkupResource(int pMarkupResourceID)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("DeleteMarkupResource", (object) this.UserToken, (object) pMarkupResourceID);
        this.lastErrorCode = num;
        this.CheckError("DeleteMarkupResource", num);
        return num;
      }
    }

    public string GetMarkupResources(int pMarkupID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetMarkupResources", (object) this.UserToken, (object) pMarkupID, (object) null);
    }

    /// <summary>
    /// The service returns a number as text, which is parsed with PDFUtil.NFI instead of the
    /// current culture.
    /// </summary>
    public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
    {
      lock (StudioWebService_old.syncRoot)
        return double.Parse((string) this.CallChecked("MoveMarkup", (object) pMarkupID, (object) pAfterMarkupID, (object) null), PDFUtil.NFI);
    }

    /// <summary>
    /// CheckError both logs a non-zero code and stores it in lastErrorCode.
    /// </summary>
    public int UpdateMarkupPopup(int pMarkupID, string pMarkupPopup)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("UpdateMarkupPopup", (object) this.UserToken, (object) pMarkupID, (object) pMarkupPopup);
        this.CheckError("UpdateMarkupPopup", num);
        return num;
      }
    }

    public string GetStudioConfiguration()
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetStudioConfiguration", (object) this.UserToken, (object) null);
    }

    public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
    {
      lock (StudioWebService_old.syncRoot)
        return (int) this.CallChecked("UploadSequence", (object) this.UserToken, (object) pSessionID, (object) pDocumentID, (object) pSequenceData, (object) pSequenceID, (object) null);
    }

    public int DeleteSequence(int pSequenceID)
    {
      lock (StudioWebService_old.syncRoot)
      {
        int num = (int) this.CallRaw("DeleteMarkup", (object) this.UserToken, (object) pSequenceID);
        this.lastErrorCode = num;
        return num;
      }
    }

    public string GetDocumentSequences(int pDocumentID)
    {
      lock (StudioWebService_old.syncRoot)
        return (string) this.CallChecked("GetDocumentSequences", (object) this.UserToken, (object) pDocumentID, (object) null);
    }
  }
}
