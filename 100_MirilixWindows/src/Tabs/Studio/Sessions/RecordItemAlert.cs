/*
 * Gives a session record row that is built from raw session values rather than a chat entry the
 * theme's studio notification image. All constructor arguments pass unchanged to the base
 * constructor.
 */
using System;
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  public class RecordItemAlert : ARecordItem
  {
    public RecordItemAlert(ISession pSession, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition)
      : base(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition)
    {
    }

    public override Bitmap Image => BBTheme.Theme.Images.StudioNotification;
  }
}
