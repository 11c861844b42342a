/*
 * System kind of session record row, built from raw session values that are passed unchanged to
 * the base constructor. Its icon is the theme's studio session image.
 */
using System;
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	public class RecordItemSystem : ARecordItem
	{
		public override Bitmap Image => BBTheme.Theme.Images.StudioSession;

    public RecordItemSystem(ISession pSession, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition)
      : base(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition)
		{
		}
	}
}
