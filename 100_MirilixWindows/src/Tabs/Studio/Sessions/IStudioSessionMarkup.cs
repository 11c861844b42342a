/*
 * Declares a session markup that belongs to one session document, wraps a StudioRemoteMarkup and
 * sorts against other markups through IComparable<IStudioSessionMarkup>. It converts to and from a
 * Markup response object, processes raw markup bytes, and downloads the markup and its resources,
 * either all of them or a given list.
 */
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Data;
using Mirilix.Windows.Controls;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  public interface IStudioSessionMarkup : IComparable<IStudioSessionMarkup>
  {
    bool IsPendingUpload { get; set; }
    int MarkupID {get;set;}
    StudioRemoteMarkup RemoteMarkup {get;}
    IStudioSessionDocument Document {get;}
    bool HasResources { get; }

    void UpdatePopup(string pPopup);
    void Update(Mirilix.Studio.Data.ResponseObjects.Markup pData);
    Mirilix.Studio.Data.ResponseObjects.Markup GetData();
    string GetPopupString();
    int GetSize();
    void Download();
    void Process(byte[] markupData);
    bool DownloadResources();
    bool DownloadResources(IEnumerable<Mirilix.Studio.Data.ResponseObjects.MarkupResource> rtn);
    bool DownloadRequired();
    StudioRemoteMarkupResource FindRemoteResource(string pID);
    /// <summary>
    /// The resource ID here is an int, while FindRemoteResource searches by a string ID.
    /// </summary>
    StudioRemoteMarkupResource AddMarkupResource(int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName);
  }
}
