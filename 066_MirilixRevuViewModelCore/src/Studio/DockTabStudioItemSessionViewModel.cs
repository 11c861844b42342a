/*
 * Wraps a studio session record as a dock tab item and passes its id, name, owner and archived
 * flags and last connection time straight through from the StudioSessionInfo given at
 * construction. The icon key comes from the session's expiration warning level combined with its
 * expired flag. The tooltip is built on demand from the hours left and the session end date, so it
 * reflects the current time whenever it is read. Setting the alert count updates a badge text and
 * raises change notifications.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Text;

namespace Mirilix.Revu.ViewModel.Core.Studio {
        public class DockTabStudioItemSessionViewModel : DockTabStudioItemBaseViewModel {
                private Int32 _alertCount;
                /// <summary>
                /// Both arguments are stored as given. Id and Name use null-conditional access,
                /// while the other properties read SessionInfo directly.
                /// </summary>
                public DockTabStudioItemSessionViewModel(StudioSessionInfo pSessionInfo, DockTabStudioViewModel pDockTabViewModel) {
                        SessionInfo = pSessionInfo;
                        DockTab = pDockTabViewModel;
                }
                #region Properties
                public override string Id {
                        get { return SessionInfo?.Id?.Value; }
                }
                public override string Name {
                        get { return SessionInfo?.Name; }
                }
                public override string Icon {
                        get {
                                // Medium picks the orange keys and High picks the red keys, and
                                // any other warning value falls to the default keys. Each branch
                                // then checks Expired to choose the expired variant.
                                switch ( SessionInfo.Warning ) {
                                    case StudioSessionInfo.ExpirationWarning.Medium:
                                            if ( SessionInfo.Expired ) { return "StudioSessionExpiredOrangeImage"; }
                                            return "StudioSessionOrangeImage";
                                    case StudioSessionInfo.ExpirationWarning.High:
                                            if ( SessionInfo.Expired ) { return "StudioSessionExpiredRedImage"; }
                                            return "StudioSessionRedImage";
                                    default:
                                            if ( SessionInfo.Expired ) { return "StudioSessionExpiredImage"; }
                                            return CoreLoc.Const.StrStudioSessionImage;
                                }
                        }
                }
                public String ToolTip {
                        get {
                                Int32 iDays, iHours, iHoursLeft;
                                // Hours left are split by integer division, so 50 hours gives 2
                                // days and 2 hours. Negative input gives negative parts.
                                iHoursLeft = SessionInfo.HoursLeft;
                                iDays = iHoursLeft / 24;
                                iHours = ( iHoursLeft % 24 );

                                StringBuilder sbTool = new StringBuilder();
                                sbTool.Append( Name + " (" + Id + ")" );

                                // An archived session shows an inactive line and its deletion
                                // countdown. Otherwise a countdown to becoming inactive appears
                                // only when 14 days or fewer remain. In both cases the days part
                                // is empty when it is zero and singular when it is exactly one.
                                if ( IsArchived ) {
                                        sbTool.Append( "\r\n" + CoreLoc.Translated.StrInactive )
                                                  .Append( "\r\n" + String.Format( CoreLoc.Translated.StrSessionWillBeDeleteIn, iDays == 0 ? "" : iDays + " " + ( iDays == 1 ? CoreLoc.Translated.StrDay : CoreLoc.Translated.StrDays ), iHours + " " + ( iHours == 1 ? CoreLoc.Translated.StrHour1 : CoreLoc.Translated.StrHours1 ) ) );
                                }
                                else if ( iDays <= 14 ) {
                                        sbTool.Append( "\r\n" + String.Format( CoreLoc.Translated.StrSessionWillBeMarkedInactiveIn, iDays == 0 ? "" : iDays + " " + ( iDays == 1 ? CoreLoc.Translated.StrDay : CoreLoc.Translated.StrDays ), iHours + " " + ( iHours == 1 ? CoreLoc.Translated.StrHour1 : CoreLoc.Translated.StrHours1 ) ) );
                                }

                                // The expiry line is added independently of the archive branch
                                // above, so an archived session can also show it.
                                if ( SessionInfo.Expired ) {
                                        sbTool.Append( "\r\n" + CoreLoc.Translated.StrExpired );
                                }
                                else if ( SessionInfo.SessionEndDate != null ) {
                                        Int32 iTotalHours, iMinutes, iDaysToEnd;
                                        // The time from now to the end date is rounded to whole
                                        // hours and then split. For example, 49.6 hours rounds to
                                        // 50, which gives 2 days and 2 hours. iMinutes holds the
                                        // remaining hours and is labelled with the hour unit
                                        // strings.
                                        iTotalHours = (Int32)Math.Round( ( SessionInfo.SessionEndDate.Value - DateTime.UtcNow ).TotalHours );
                                        iDaysToEnd = iTotalHours / 24;
                                        iMinutes = iTotalHours % 24;

                                        sbTool.Append( "\r\n" + CoreLoc.Translated.StrSessionWillExpireIn )
                                                  .Append( ( iDaysToEnd == 0 ? "" : " " + iDaysToEnd + " " + ( iDaysToEnd == 1 ? CoreLoc.Translated.StrDay : CoreLoc.Translated.StrDays ) ) + " " + iMinutes + " " + ( iMinutes == 1 ? CoreLoc.Translated.StrHour1 : CoreLoc.Translated.StrHours1 ) );
                                }
                                return sbTool.ToString();
                        }
                }
                public StudioSessionInfo SessionInfo { get; }
                public DockTabStudioViewModel DockTab { get; }
                public Boolean IsOwner {
                        get { return SessionInfo.Owner; }
                }
                public Boolean IsArchived {
                        get { return SessionInfo.Archived; }
                }
                public String AlertCountText {
                        // Counts up to 99 show in full. Larger counts show ".." followed by the
                        // last digit, so 123 becomes "..3".
                        get { return AlertCount <= 99 ? AlertCount.ToString() : ".." + ( AlertCount % 10 ).ToString(); }
                }
                public Int32 AlertCount {
                        get { return _alertCount; }
                        set {
                                if ( _alertCount != value ) {
                                        // The badge appears or disappears only when the count
                                        // moves to or from zero. AlertCountText is raised on every
                                        // change, but AlertCount is raised only on those
                                        // crossings. A change from 0 to 5 raises both
                                        // notifications, while a change from 5 to 6 raises only
                                        // the text notification.
                                        Boolean badgeVisibilityChanged = _alertCount == 0 || value == 0;
                                        _alertCount = value;
                                        RaisePropertyChanged( nameof( AlertCountText ) );
                                        if ( badgeVisibilityChanged ) {
                                                RaisePropertyChanged( nameof( AlertCount ) );
                                        }
                                }
                        }
                }
                public DateTime LastConnected {
                        get { return SessionInfo.LastConnected; }
                }
                #endregion
        }
}
