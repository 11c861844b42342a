/*
 * Declares the callback signatures used for collaboration events: attendee position, chat, single
 * and batch markup notices, markup ordering, popups, sessions, session settings and session panel
 * alerts. Apart from CreateActionHandler, every delegate returns void, so subscribers only receive
 * data. Document IDs are strings in the position and chat callbacks but integers in the markup and
 * popup callbacks, so the same document can arrive typed two ways.
 */
using System;
using System.Collections.Generic;
using DradeZa.Actions;
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Windows.Tabs.Studio
{
    using PDF = DradeZa;

    /// <summary>
    /// The only delegate that returns a value: it builds an AAction from report options, a source
    /// PDF document, and a destination document ID and page position, both given as strings.
    /// </summary>
    public delegate AAction CreateActionHandler(SessionReportOptions pOptions, PDF.Document pSourceDoc, string pDestDocumentID, string pDestPagePosition);

    //Collaboration
    public delegate void HandlerAttendeePosition(int pUserID, string pDocumentID, string pPagePosition, string p3DPosition, string pCursorPosition);
    /// <summary>
    /// pMarkupIDs lets one chat message refer to several markups at once.
    /// </summary>
    public delegate void HandlerChat(CCommands.ChatTypeEnum pChatType, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition, Int32[] pMarkupIDs);
    public delegate void HandlerMarkup(CCommands.MarkupNotifyTypeEnum pNofityType, Int32 pMarkupID, int pDocumentID, Int32 pPageNumber, Int32 pMarkupSize, string pCRC, DateTime pModified, Int32 pUserID, string pType, Int32 pResCount, double pSortKey);
    public delegate void HandlerMarkupBatch(CCommands.MarkupNotifyBatchTypeEnum pNotifyType, Int32 pDocumentID, Int32 pUserID);
    /// <summary>
    /// The order cache maps markup IDs to doubles, the same type as the pSortKey that HandlerMarkup
    /// delivers for each markup.
    /// </summary>
    public delegate void HandlerMarkupOrder(Int32 pDocumentID, Int32 pPageIndex, Dictionary<Int32, double> pOrderCache);
    public delegate void HandlerPopup(Int32 pDocumentID, Int32 pMarkupID, Int32 pUserID, Int32 pPageIndex, string pPopup);
    public delegate void HandlerSession(Session pSession);
    public delegate void HandlerSessionData(String pSessionName, Int32 pPermissions, Boolean pRestrictAttendees, Boolean pEmailNotifications);
    public delegate void HandlerSessionPanelAlert(ASessionPanel pPanel, DateTime pAlertTime);
}
