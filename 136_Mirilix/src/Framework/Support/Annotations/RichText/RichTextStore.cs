/*
 * Connects a rich text editor to the Windows Text Services Framework as its ACP text store, so
 * input methods can read, select and replace the editor's characters by position. Init creates and
 * activates a thread manager; Load needs it, creates the helper managers, subscribes to language
 * changes and pushes a context whose store is this object; Finish releases them again. Text
 * services call the ITextStoreACP members under the lock rules in RequestLock, and SetText and
 * InsertTextAtSelection apply edits to the editor's RichText and cursor. Composition callbacks
 * track the active composition, and a short timer does the follow-up work after one ends. Nested
 * helpers turn reconversion candidates into menu items and composition display attributes into
 * plain values.
 */
using System;
using Mirilix.Core.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF;
using Mirilix.Framework.Support.Annotations.RichText.TSF;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities;
using Mirilix.Core.Utilities.Interop;
using IEnumTfRanges = Mirilix.Framework.Support.TSF.IEnumTfRanges;
using IEnumTfPropertyValue = Mirilix.Framework.Support.TSF.IEnumTfPropertyValue;
using TextStoreDeclarations = Mirilix.Framework.Support.TSF.TextStoreDeclarations;

namespace Mirilix.Framework.Support.Annotations.RichText
{
    public partial class RichTextStore : ITextStoreACP, ITfContextOwnerCompositionSink, ITfLanguageProfileNotifySink
    {
        /*
         *  Constructor/Descructor.
         */

        public RichTextStore()
        {
            // Every interop field starts empty, so Load, SetFocus, Cleanup and the other members
            // can tell by null or zero whether a step has already run.
            _threadMgr = null;
            _documentMgr = null;
            _context = null;
            _cookie = 0;
            _sinkCookie = 0;
            _adviseMask = 0;
            _adviseUnk = IntPtr.Zero;
            _sink = null;
            _connPoint = IntPtr.Zero;
            _source = null;
            _compositionStarted = false;
            _composition = null;
            _compositionRange = null;
            _lastLanguage = LanguageID.English;
            _editor = null;

            // A Windows Forms timer ticks on the UI thread's message loop. OnEndComposition starts
            // it, so the follow-up work in EventHandlerCompositionTimerTick runs after the
            // end-of-composition callback has returned rather than inside it.
            _compositionTimer = new Timer();
            _compositionTimer.Interval = 10;//0.01s
            _compositionTimer.Tick += EventHandlerCompositionTimerTick;
        }

        public void Init() //Initialize the text framework thread manager.
        {
            try
            {
                // On success this fills _threadMgr; every later member checks it for null before
                // touching the framework.
                TextFrameworkFunctions.TF_CreateThreadMgr(out _threadMgr);
            }
            catch (DllNotFoundException)
            {
                // No text services framework on this system (msctf): no thread manager, as when none is created.
                _threadMgr = null;
            }

            if (_threadMgr != null)
            {
                // Activate returns the client id kept in _cookie; Load passes it to CreateContext,
                // so Init must run before Load.
                _threadMgr.Activate(out _cookie);
            }
        }

        public ITfKeystrokeMgr KeystrokeMgr
        {
            get
            {
                // This is null when there is no thread manager, or when the thread manager object
                // does not implement ITfKeystrokeMgr, because the as cast gives null instead of
                // throwing.
                return _threadMgr as ITfKeystrokeMgr;
            }
        }

        public LanguageID Language
        {
            get
            {
                // This is English until Load reads the current input language; after that
                // OnLanguageChange keeps it up to date.
                return _lastLanguage;
            }
        }

        public delegate void HandlerDebug(string pString);
        public void DoDebug(string pString)
        {
        }

        /// <summary>
        /// Each manager is created from its COM class id. The order matters: the language sink
        /// needs the profiles object, and the context needs the document manager and the client id
        /// from Init. If Init found no thread manager, nothing is created and every later call that
        /// checks for null does nothing.
        /// </summary>
        public void Load()
        {
            Guid tGuid;
            Type tType;

            if (_threadMgr == null)
                return;

            tGuid = new Guid(DisplayAttributeManagerGuid);
            tType = Type.GetTypeFromCLSID(tGuid);
            _displayAttributeMgr = (ITfDisplayAttributeMgr)Activator.CreateInstance(tType);

            tGuid = new Guid(ProcessCategoryManagerGuid);
            tType = Type.GetTypeFromCLSID(tGuid);
            _categoryMgr = (ITfCategoryMgr)Activator.CreateInstance(tType);

            tGuid = new Guid(ProcessInputProcessorProfilesGuid);
            tType = Type.GetTypeFromCLSID(tGuid);
            ITfInputProcessorProfiles tInputProcessProfiles = (ITfInputProcessorProfiles)Activator.CreateInstance(tType);
            // Seeds _lastLanguage with the language that is active now, because OnLanguageChange
            // only reports later switches.
            tInputProcessProfiles.GetCurrentLanguage(out _lastLanguage);

            // The profiles object also acts as the event source for language notifications. The
            // cookie from AdviseSink is kept so Cleanup can unsubscribe before it releases
            // _source.
            _source = (ITfSource)tInputProcessProfiles;

            uint tID;
            Guid tGuid2 = typeof(ITfLanguageProfileNotifySink).GUID;
            _source.AdviseSink(ref tGuid2, this, out tID);
            _languageSinkCookie = tID;

            // _source holds the same COM object; the reference from CreateInstance is dropped only
            // if the cast produced a separate wrapper.
            if (!ReferenceEquals(tInputProcessProfiles, _source))
                Marshal.ReleaseComObject(tInputProcessProfiles);

            _threadMgr.CreateDocumentMgr(out _documentMgr);

            ITextStoreACP tTextStore = this;
            // Registers this object as the context's text store. The second out value is the edit
            // cookie kept in _sinkCookie, which GetReconverter and GetDisplayProperties pass when
            // they read selections and properties from the context.
            _documentMgr.CreateContext(_cookie, 0, tTextStore, out _context, out _sinkCookie);
            // Pushing makes this context the top of the document manager's stack, so it is the one
            // that receives input once SetFocus gives the document manager focus.
            _documentMgr.Push(_context);
        }

        private RichTextEditor _editor;
        /// <summary>
        /// Any running composition is ended first, so it cannot carry over to another editor; a
        /// repeat call with the same editor stops after that step. The editor's ID doubles as the
        /// view cookie that GetActiveView returns, which is why the old view is reported destroyed
        /// and the new one created. The status follows the same focus rule as GetStatus: writable
        /// only while the new editor's container has focus.
        /// </summary>
        public void SetEditor(RichTextEditor pEditor)
        {
            TerminateCompositions();
            if (_editor == pEditor)
                return;
            if (_editor != null && _sink != null)
                _sink.OnLayoutChange(TsLayoutCode.TS_LC_DESTROY, _editor.ID);
            _editor = pEditor;
            if (_sink != null)
            {
                uint tStatus;
                if (_editor != null && _editor.RichTextContainer.Focused)
                {
                    tStatus = 0;
                }
                else
                {
                    tStatus = 1/*TS_SD_READONLY*/;
                }
                _sink.OnStatusChange(tStatus);
                if (_editor != null)
                {
                    _sink.OnLayoutChange(TsLayoutCode.TS_LC_CREATE, _editor.ID);
                }
            }
        }

        public void SetFocus()
        {
            // Without a thread manager this does nothing; otherwise text services send their input
            // to the context that Load pushed.
            if (_threadMgr != null)
                _threadMgr.SetFocus(_documentMgr);
        }

        /// <summary>
        /// The editor calls this after it changes its own text, so the text service can update its
        /// view of the document. The three values are character positions (start, end before the
        /// change, end after it), and nothing is sent while no sink is advised.
        /// </summary>
        public void DoTextChanged(int pStart, int pOldEnd, int pNewEnd)
        {
            if (_sink != null)
            {
                TS_TEXTCHANGE tInfo;
                tInfo = new TS_TEXTCHANGE();
                tInfo.acpStart = pStart;
                tInfo.acpOldEnd = pOldEnd;
                tInfo.acpNewEnd = pNewEnd;
                _sink.OnTextChange(TS_ST.TS_ST_NONE, ref tInfo);
            }
        }

        public void DoSelectionChange()
        {
            // Tells the advised sink to fetch the selection again through GetSelection; nothing
            // happens without a sink.
            if (_sink != null)
            {
                _sink.OnSelectionChange();
            }
        }

        public ITextStoreACPSink Sink
        {
            get
            {
                return _sink;
            }
        }

        public void Finish()
        {
            Cleanup();
        }

        /// <summary>
        /// Release order matters. All contexts are popped before the document manager is released,
        /// and the language sink is unadvised while _source is still alive. The thread manager is
        /// deactivated only after everything it created is gone. FinalReleaseComObject drops every
        /// reference the runtime wrapper holds, whatever its count.
        /// </summary>
        private void Cleanup()
        {
            if (_documentMgr != null)
            {
                _documentMgr.Pop(TF_POPF.TF_POPF_ALL);
                Marshal.FinalReleaseComObject(_documentMgr);
                _documentMgr = null;
            }
            if (_displayAttributeMgr != null)
            {
                Marshal.FinalReleaseComObject(_displayAttributeMgr);
                _displayAttributeMgr = null;
            }
            if (_context != null)
            {
                Marshal.FinalReleaseComObject(_context);
                _context = null;
            }
            if (_categoryMgr != null)
            {
                Marshal.FinalReleaseComObject(_categoryMgr);
                _categoryMgr = null;
            }
            if (_connPoint != IntPtr.Zero)
            {
                Marshal.Release(_connPoint);
            }
            // This resets the advised-sink state, so a later AdviseSink accepts a new sink as the
            // first one.
            _adviseMask = 0;
            _adviseUnk = IntPtr.Zero;
            _sink = null;
            _connPoint = IntPtr.Zero;
            _sinkServices = null;
            if (_source != null)
            {
                _source.UnadviseSink(_languageSinkCookie);
                _languageSinkCookie = 0;
                Marshal.FinalReleaseComObject(_source);
                _source = null;
            }
            if (_threadMgr != null)
            {
                _threadMgr.Deactivate();
                Marshal.FinalReleaseComObject(_threadMgr);
                _threadMgr = null;
            }

            // A forced collection, followed by a wait for pending finalizers, lets objects whose
            // finalizers release COM references, such as an unclaimed Reconverter, run them before
            // Finish returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /*
         *  Vars.
         */

        // Class ids of the text services' display attribute manager, category manager and input
        // processor profiles (msctf.h).
        private const string DisplayAttributeManagerGuid = "3CE74DE4-53D3-4D74-8B83-431B3828BA53";
        private const string ProcessCategoryManagerGuid = "A4B544A1-438D-4B41-9325-869523E2D6C7";
        private const string ProcessInputProcessorProfilesGuid = "33C53A50-F456-4884-B049-85FD643ECFED";

        private ITfThreadMgr _threadMgr;
        private ITfDocumentMgr _documentMgr;
        private ITfContext _context;
        private ITfDisplayAttributeMgr _displayAttributeMgr;
        private ITfCategoryMgr _categoryMgr;
        /// <summary>
        /// Client id from ITfThreadMgr.Activate, passed to CreateContext.
        /// </summary>
        private uint _cookie;
        /// <summary>
        /// Edit cookie returned by CreateContext, used for context reads in GetReconverter and
        /// GetDisplayProperties.
        /// </summary>
        private uint _sinkCookie;
        private uint _adviseMask;
        /// <summary>
        /// IUnknown pointer of the advised sink. Its reference is released right after it is taken,
        /// so it serves only to tell whether a later AdviseSink or UnadviseSink call names the same
        /// object.
        /// </summary>
        private IntPtr _adviseUnk;
        private ITextStoreACPSink _sink;
        private ITextStoreACPServices _sinkServices;
        private IntPtr _connPoint;
        private ITfSource _source;
        private uint _languageSinkCookie;
        /// <summary>
        /// Lock state for the RequestLock protocol. Only one lock is held at a time, _lockFlags
        /// records whether it is read-only, and _wantExclusiveLock marks a read-write request
        /// queued while a read lock was held.
        /// </summary>
        private bool _documentLocked;
        private TS_LF _lockFlags;
        private bool _wantExclusiveLock;
        private bool _compositionStarted;
        private ITfCompositionView _composition;
        private ITfRangeACP _compositionRange;
        private LanguageID _lastLanguage;
        private Timer _compositionTimer;

        /// <summary>
        /// Extent of the last ended composition, taken from ITfRangeACP.GetExtent in
        /// OnEndComposition; -1 means none was read.
        /// </summary>
        private int _compositionCompleteStart = -1;
        private int _compositionCompleteEnd = -1;

        #region ITextStoreACP

        /// <summary>
        /// Locks do not nest: a second Lock while one is held returns false and leaves the first
        /// lock's flags unchanged.
        /// </summary>
        public bool Lock(TS_LF pLockFlags)
        {
            if (_documentLocked)
                return false;

            _documentLocked = true;
            _lockFlags = pLockFlags;
            DoDebug("Lock:" + pLockFlags.ToString());
            return true;
        }

        public void Unlock()
        {
            _documentLocked = false;

            DoDebug("Unlock");

            // A read-write request that arrived while a read lock was held is granted here, right
            // after the read lock ends. RequestLock finds the document unlocked and calls
            // OnLockGranted again in the same call.
            if (_wantExclusiveLock)
            {
                _wantExclusiveLock = false;
                TextStoreReturnValues tResult;
                RequestLock(TS_LF.TS_LF_READWRITE, out tResult);
            }
        }

        /// <summary>
        /// Accepts one sink: the same object again only updates the mask, a different one fails
        /// with CONNECT_E_ADVISELIMIT, and only ITextStoreACPSink may be the first.
        /// </summary>
        public void AdviseSink(ref Guid riid, object punk, TS_AS dwMask)
        {
            DoDebug("AdviseSink");
            IntPtr tIntPtr = Marshal.GetIUnknownForObject(punk);

            Win32Error tValue = Win32Error.E_INVALIDARG;

            if (_adviseUnk == tIntPtr)
            {
                _adviseMask = (uint)dwMask;
                tValue = Win32Error.S_OK;
            }
            else if (_adviseUnk != IntPtr.Zero)
            {
                tValue = Win32Error.CONNECT_E_ADVISELIMIT;
            }
            else if (riid.CompareTo(typeof(ITextStoreACPSink).GUID) == 0)
            {
                _adviseMask = (uint)dwMask;
                _adviseUnk = tIntPtr;
                _sink = (ITextStoreACPSink)Marshal.GetObjectForIUnknown(tIntPtr);
                _sinkServices = (ITextStoreACPServices)_sink;
                tValue = Win32Error.S_OK;
            }

            Marshal.Release(tIntPtr);

            if (tValue != 0)
            {
                throw new COMException(tValue.ToString(), (int)tValue);
            }
        }

        /// <summary>
        /// Only the object that was advised is removed; for any other object the call does nothing
        /// and reports no error. Clearing _adviseUnk lets a new sink be advised afterwards.
        /// </summary>
        public void UnadviseSink (object punk)
        {
            DoDebug("UnadviseSink");
            IntPtr tIntPtr = Marshal.GetIUnknownForObject(punk);

            if (tIntPtr == _adviseUnk)
            {
                _adviseUnk = IntPtr.Zero;
                _adviseMask = 0;
                if (_sink != null)
                {
                    Marshal.FinalReleaseComObject(_sink);
                    _sink = null;
                }

                if (_sinkServices != null)
                {
                    Marshal.FinalReleaseComObject(_sinkServices);
                    _sinkServices = null;
                }
            }

            Marshal.Release(tIntPtr);
        }

        /// <summary>
        /// While locked: a synchronous request fails with TS_E_SYNCHRONOUS, and an asynchronous
        /// read-write request during a read-only lock is queued (TS_S_ASYNC) for Unlock to grant.
        /// Anything else gets TS_E_NOLOCK. While unlocked, every request is granted at once, even
        /// asynchronous ones: lock, call OnLockGranted, unlock.
        /// </summary>
        public void RequestLock(TS_LF dwLockFlags, out TextStoreReturnValues phrSession)
        {
            DoDebug("RequestLock");
            if (_documentLocked)
            {
                if ((dwLockFlags & TS_LF.TS_LF_SYNC) == TS_LF.TS_LF_SYNC)
                {
                    phrSession = TextStoreReturnValues.TS_E_SYNCHRONOUS;
                }
                else if ((_lockFlags & TS_LF.TS_LF_READWRITE) == TS_LF.TS_LF_READ && (dwLockFlags & TS_LF.TS_LF_READWRITE) == TS_LF.TS_LF_READWRITE)
                {
                    _wantExclusiveLock = true;
                    phrSession = TextStoreReturnValues.TS_S_ASYNC;
                }
                else
                {
                    phrSession = TextStoreReturnValues.TS_E_NOLOCK;
                }
            }
            else
            {
                Lock(dwLockFlags);
                try
                {
                    _sink.OnLockGranted((uint)dwLockFlags);
                }
                catch (Exception e)
                {
                    DoDebug("OnLockGranted error: " + e.ToString());
                }

                // Zero is S_OK, meaning the lock was granted and the callback has already run.
                phrSession = 0;

                Unlock();
            }
        }

        public void GetStatus(ref TS_STATUS pdcs)
        {
            DoDebug("GetStatus");
            if (_editor != null && _editor.RichTextContainer.Focused)
            {
                // The document is writable only while the editor's container has focus; with no
                // editor or no focus it is reported read-only, the same rule SetEditor uses.
                pdcs.dwDynamicFlags = 0;
            }
            else
            {
                pdcs.dwDynamicFlags = TS_SD.TS_SD_READONLY;
            }
            pdcs.dwStaticFlags = 0;//such as multi-line.
        }

        public void QueryInsert(int acpTestStart, int acpTestEnd, uint cch, out int pacpResultStart, out int pacpResultEnd)
        {
            DoDebug("QueryInsert");

            if (_editor != null)
            {
                //Verify length of current text.
                int tLength = _editor.RichText.Count;
                // Positions count characters in RichText. For example, with 10 characters a test
                // range of 4 to 12 is rejected with E_INVALIDARG, while 4 to 10 is accepted.
                // Without an editor there is no check.
                if (acpTestStart > acpTestEnd || acpTestEnd > tLength)
                {
                    Win32Error tError = Win32Error.E_INVALIDARG;
                    throw new COMException(tError.ToString(), (int)tError);
                }
            }

            //For modification only.
            pacpResultStart = acpTestStart;
            pacpResultEnd = acpTestEnd;
        }

        /// <summary>
        /// Exactly one selection is always reported, whatever ulIndex and ulCount are. The editor
        /// keeps an anchor (SelectionPos, negative when nothing is selected) and an active end
        /// (CursorPos). The two are ordered so acpStart is never above acpEnd, and the active end
        /// is START when the anchor lies after the cursor. Example: anchor 8 and cursor 3 give 3 to
        /// 8 with TS_AE_START; anchor -1 and cursor 5 give 5 to 5 with TS_AE_END.
        /// </summary>
        public void GetSelection(uint ulIndex, uint ulCount, TS_SELECTION_ACP[] pSelection, out uint pcFetched)
        {
            DoDebug("GetSelection");
            pcFetched = 1;
            if (_editor != null)
            {
                TsActiveSelEnd tSelEnd;
                int tSelectionPos = _editor.SelectionPos;
                int pCursorPos = _editor.CursorPos;
                if (tSelectionPos < 0)
                {
                    tSelectionPos = pCursorPos;
                }
                tSelEnd = (tSelectionPos > pCursorPos) ? TsActiveSelEnd.TS_AE_START : TsActiveSelEnd.TS_AE_END;
                if (tSelectionPos > pCursorPos)
                {
                    int tTemp = tSelectionPos;
                    tSelectionPos = pCursorPos;
                    pCursorPos = tTemp;
                }
                pSelection[0].acpStart = tSelectionPos;
                pSelection[0].acpEnd = pCursorPos;
                pSelection[0].style.ase = tSelEnd;
                pSelection[0].style.fInterimChar = _editor.IsInterimSelection;
                DoDebug("GetSelection start: " + tSelectionPos.ToString() + " end:" + pCursorPos.ToString() + " AE:" + tSelEnd.ToString());
            }
            else
            {
                // Without an editor the selection is an empty range at position 0 with no active
                // end.
                pSelection[0].acpStart = 0;
                pSelection[0].acpEnd = 0;
                pSelection[0].style.ase = TsActiveSelEnd.TS_AE_NONE;
                pSelection[0].style.fInterimChar = false;
            }
        }

        public void SetSelection(uint ulCount, ref TS_SELECTION_ACP pSelection)
        {
            DoDebug("SetSelection start: " + pSelection.acpStart.ToString() + " end:" + pSelection.acpEnd.ToString() + " AE:" + pSelection.style.ase.ToString());
            int tSelectionPos = pSelection.acpStart;
            int tCursorPos = pSelection.acpEnd;
            // The editor keeps the active end as the cursor, so when the text service says the
            // start is active the two ends are swapped.
            if (pSelection.style.ase == TsActiveSelEnd.TS_AE_START)
            {
                int tTemp = tSelectionPos;
                tSelectionPos = tCursorPos;
                tCursorPos = tTemp;
            }
            // An empty selection is stored as anchor -1, the same no-selection marker GetSelection
            // reads back. For example, acpStart 2, acpEnd 6 with TS_AE_START puts the cursor at 2
            // and the anchor at 6.
            if (tSelectionPos == tCursorPos)
                tSelectionPos = -1;

            if (_editor != null)
            {
                _editor.UpdateCursor(tCursorPos, tSelectionPos, false, false, true, pSelection.style.fInterimChar);
                _editor.PostKeyPress(false);
            }
        }

        /// <summary>
        /// Only plain text is returned, as UTF-16 code units written two bytes apart into the
        /// caller's buffer. With no editor, or with both request counts zero, every output stays 0.
        /// An end of -1 means the end of the document.
        /// </summary>
        public void GetText(int acpStart, int acpEnd, IntPtr pchPlain, uint cchPlainReq, out uint pcchPlainRet, ref TS_RUNINFO prgRunInfo, uint cRunInfoReq, out uint pcRunInfoRet, out int pacpNext)
        {
            DoDebug("GetText Start: " + acpStart.ToString() + " End: " + acpEnd.ToString());

            pcchPlainRet = 0;
            pcRunInfoRet = 0;
            pacpNext = 0;

            if (cchPlainReq == 0 && cRunInfoReq == 0)
                return;
            if (_editor == null)
                return;

            if (acpEnd == -1)
                acpEnd = _editor.RichText.Count;
            // The range is cut to the buffer size. Example: 10 characters, acpStart 3, acpEnd -1
            // and cchPlainReq 4 give acpEnd min(10, 7) = 7, so 4 characters are written, one plain
            // run of 4 is reported, and pacpNext is 7. If cchPlainReq is 0 the end becomes
            // acpStart, so no text and no run info are returned.
            acpEnd = Math.Min(acpEnd, acpStart + (int)cchPlainReq);

            if (acpStart != acpEnd)
            {
                int tOffset = 0;
                for (int i = acpStart; i < acpEnd; i++)
                {
                    Marshal.WriteInt16(pchPlain, tOffset, _editor.RichText[i].Char);
                    tOffset += sizeof(short);
                }
            }

            if (cchPlainReq > 0)
            {
                pcchPlainRet = (uint)(acpEnd - acpStart);
                if (cRunInfoReq != 0)
                {
                    prgRunInfo.uCount = (uint)(acpEnd - acpStart);
                    prgRunInfo.type = TsRunType.TS_RT_PLAIN;
                    pcRunInfoRet = 1;
                }
            }

            // pacpNext is where the caller should continue reading; after a clamped read it points
            // to the first character not returned.
            pacpNext = acpEnd;
        }

        /// <summary>
        /// SetText replaces the range by first making it the editor's selection and then inserting
        /// at that selection. InsertTextAtSelection orders the two ends again, so marking the start
        /// as active only decides which end SetSelection stores as the cursor. NOQUERY means the
        /// inserted range is not reported back; change is filled from the insert.
        /// </summary>
        public void SetText(TS_ST flags, int start, int end, IntPtr text, int cch, ref TS_TEXTCHANGE change)
        {
            string tString = Marshal.PtrToStringUni(text, cch);
            DoDebug("SetText Start: " + start.ToString() + " End: " + end.ToString() + " Text: " + tString);

            TS_SELECTION_ACP tSel = new TS_SELECTION_ACP();
            tSel.acpStart = start;
            tSel.acpEnd = end;
            tSel.style.ase = TsActiveSelEnd.TS_AE_START;
            tSel.style.fInterimChar = false;

            SetSelection(1, ref tSel);

            int tAcpStart;
            int tAcpEnd;
            InsertTextAtSelection(TF_IAS.TF_IAS_NOQUERY, text, (uint)cch, out tAcpStart, out tAcpEnd, ref change);
        }

        public void GetFormattedText(int acpStart, int acpEnd, out System.Runtime.InteropServices.ComTypes.IDataObject ppDataObject)
        {
            DoDebug("GetFormattedText");
            // Formatted text, embedded objects and attribute transitions are not supported. These
            // members throw E_NOTIMPL, and QueryInsertEmbedded reports that nothing can be
            // inserted.
            Win32Error tError = Win32Error.E_NOTIMPL;
            throw new COMException(tError.ToString(), (int)tError);
        }

        // currently don't support embedded objects
        public void GetEmbedded(int acpPos, ref Guid rguidService, ref Guid riid, out object ppunk)
        {
            DoDebug("GetEmbedded");
            Win32Error tError = Win32Error.E_NOTIMPL;
            throw new COMException(tError.ToString(), (int)tError);
        }

        public void QueryInsertEmbedded(ref Guid pguidService, ref System.Runtime.InteropServices.ComTypes.FORMATETC pformatetc, out bool pfInsertable)
        {
            DoDebug("QueryInsertEmbedded");
            pfInsertable = false;
        }

        public void InsertEmbedded(TS_IE dwFlags, int acpStart, int acpEnd, System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, out TS_TEXTCHANGE pChange)
        {
            DoDebug("InsertEmbedded");
            Win32Error tError = Win32Error.E_NOTIMPL;
            throw new COMException(tError.ToString(), (int)tError);
        }

        /// <summary>
        /// The selection is first ordered into tSelectionPos to pCursorPos. A QUERYONLY call just
        /// reports that range. Otherwise the new text is inserted right after the selection, and
        /// then the old selected characters are removed. Example: "abcdef" with 1 to 3 selected and
        /// input "XY" becomes "abcXYdef" and then "aXYdef". The cursor ends at 1 + 2 = 3, and the
        /// change reports start 1, old end 3, new end 3.
        /// </summary>
        public void InsertTextAtSelection(TF_IAS dwFlags, IntPtr pchText, uint cch, out int pacpStart, out int pacpEnd, ref TS_TEXTCHANGE pChange)
        {
            DoDebug("InsertTextAtSelection Flags: " + dwFlags.ToString());

            if (_editor == null)
            {
                pacpStart = 0;
                pacpEnd = 0;
                return;
            }

            int tSelectionPos = _editor.SelectionPos;
            int pCursorPos = _editor.CursorPos;
            if (tSelectionPos < 0)
            {
                tSelectionPos = pCursorPos;
            }
            if (tSelectionPos > pCursorPos)
            {
                int tTemp = tSelectionPos;
                tSelectionPos = pCursorPos;
                pCursorPos = tTemp;
            }

            if ((dwFlags & TF_IAS.TF_IAS_QUERYONLY) == TF_IAS.TF_IAS_QUERYONLY)
            {
                pacpStart = tSelectionPos;
                pacpEnd = pCursorPos;
                return;
            }

            string tInput = Marshal.PtrToStringUni(pchText, (int)cch);
            PDFRichText tRichText = _editor.RichText;
            bool tHasAttributes = false;

            // When styles are queued for the next typed text, the input's last character gets its
            // own span, so the queued styles apply only to it. The span's place depends on the
            // document: an empty body gets a new text element, a selection at or past the end
            // appends a span, and otherwise a span is inserted before the character at the
            // selection start.
            if (_editor.StyleQueue.Count > 0 && tInput.Length > 0)
            {
                AElement tElement = null;

                if (tRichText.Count == 0 && ((AElement)tRichText.Body).Children.Count == 0)
                {
                    tElement = tRichText.Body;

                    tElement.AddTextElement();
                }
                else if (tSelectionPos >= tRichText.Count)
                {
                    tElement = tRichText.AddSpan();
                }
                else
                {
                    RTChar tChar = tRichText[tSelectionPos];
                    TextElement tText = tChar.Parent;
                    tElement = tText.InsertSpanBefore(tChar);
                }

                if (tElement != null)
                {
                    TextElement tTextElement = tElement.Children[0] as TextElement;
                    RTChar tChar = tTextElement.Add(tInput[tInput.Length - 1]);
                    // tSelectionPos + (pCursorPos - tSelectionPos) equals pCursorPos, the end of
                    // the ordered selection. The styled character goes there first, so the rest of
                    // the input inserted at the same index below lands before it, and the styled
                    // character stays last.
                    tRichText.InsertUnsafe(tSelectionPos + (pCursorPos - tSelectionPos), tChar, false);

                    foreach (RichTextStyleItem tStyleItem in _editor.StyleQueue)
                    {
                        tStyleItem.ApplyStyle(tElement);
                    }

                    // The last character is already placed, so only the characters before it are
                    // left for the plain insert.
                    tInput = tInput.Substring(0, (int)cch - 1);
                    tHasAttributes = true;
                }
            }

            tRichText.Insert(tSelectionPos + (pCursorPos - tSelectionPos), tInput, false);

            int tCursorBeforePos = pCursorPos;

            // The new text sits after the old selection, so deleting from tSelectionPos for the
            // selection's length removes only the old characters. The new text then starts at
            // tSelectionPos.
            if (tSelectionPos != pCursorPos)
            {
                tRichText.Delete(tSelectionPos, pCursorPos - tSelectionPos, false);
                pCursorPos = tSelectionPos;
            }

            // The change is raised on the rich text with the TSF source value, covering the
            // inserted length and the old selection end.
            tRichText.DoTextChanged(PDFRichText.TextChangeSourceEnu.TSF, tSelectionPos, tSelectionPos + (int)cch, tCursorBeforePos);

            _editor.SetDirty();
            pCursorPos = pCursorPos + (int)cch;

            pChange.acpStart = tSelectionPos;
            pChange.acpOldEnd = tCursorBeforePos;
            pChange.acpNewEnd = pCursorPos;

            // The inserted range goes back to the caller only when NOQUERY is not set; otherwise
            // both outputs are 0.
            if ((dwFlags & TF_IAS.TF_IAS_NOQUERY) != TF_IAS.TF_IAS_NOQUERY)
            {
                pacpStart = tSelectionPos;
                pacpEnd = pCursorPos;
            }
            else
            {
                pacpStart = 0;
                pacpEnd = 0;
            }

            // The cursor ends after the inserted text with no selection. PostKeyPress gets whether
            // queued styles were applied.
            if (tSelectionPos == pCursorPos)
                tSelectionPos = -1;
            _editor.UpdateCursor(pCursorPos, tSelectionPos, false, false, true, false);
            _editor.PostKeyPress(tHasAttributes);
        }

        public void InsertEmbeddedAtSelection(TF_IAS dwFlags, System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, out int pacpStart, out int pacpEnd, out TS_TEXTCHANGE pChange)
        {
            Win32Error tError = Win32Error.E_NOTIMPL;
            throw new COMException(tError.ToString(), (int)tError);
        }

        public void RequestSupportedAttrs(uint dwFlags, uint cFilterAttrs, ref Guid paFilterAttrs)
        {
            // No document attributes are offered: the request methods only log, and
            // RetrieveRequestedAttrs always reports zero values fetched.
            DoDebug("RequestSupportedAttrs " + paFilterAttrs.ToString());
        }

        public void RequestAttrsAtPosition(int acpPos, uint cFilterAttrs, ref Guid paFilterAttrs, uint dwFlags)
        {
            DoDebug("RequestAttrsAtPosition");
        }

        public void RequestAttrsTransitioningAtPosition(int acpPos, uint cFilterAttrs, ref Guid paFilterAttrs, TS_ATTR_FIND dwFlags)
        {
            Win32Error tError = Win32Error.E_NOTIMPL;
            throw new COMException(tError.ToString(), (int)tError);
        }

        public void FindNextAttrTransition(int acpStart, int acpHalt, uint cFilterAttrs, ref Guid paFilterAttrs, TS_ATTR_FIND dwFlags, out int pacpNext, out int pfFound, out int plFoundOffset)
        {
            pacpNext = 0;
            pfFound = 0;
            plFoundOffset = 0;
            Win32Error tError = Win32Error.E_NOTIMPL;
            throw new COMException(tError.ToString(), (int)tError);
        }

        public void RetrieveRequestedAttrs(uint ulCount, ref TS_ATTRVAL paAttrVals, out uint pcFetched)
        {
            DoDebug("RetrieveRequestedAttrs");
            pcFetched = 0;
        }

        public void GetEndACP(out int pacp)
        {
            DoDebug("GetEndACP");

            // The end position is the character count of the rich text, or 0 without an editor.
            pacp = _editor != null ? _editor.RichText.Count : 0;
        }

        public void GetActiveView(out uint pvcView)
        {
            DoDebug("GetActiveView");

            // The view cookie is the editor's ID, matching the view named in the layout
            // notifications from SetEditor; uint.MaxValue stands for no view when there is no
            // editor.
            pvcView = _editor != null ? _editor.ID : uint.MaxValue; ;
        }

        public void GetACPFromPoint(uint vcView, ref POINT ptScreen, uint dwFlags, out int pacp)
        {
            DoDebug("GetActiveView");

            // Every screen point maps to position 0.
            pacp = 0;
        }

        /// <summary>
        /// Text services use this rectangle to place their windows next to the text. An empty range
        /// uses the two cursor points from GetCursor; any other range uses the bounds of the
        /// editor's selection path. Both corners are mapped from container to screen coordinates.
        /// pfClipped is always false, and without an editor the rectangle is all zeros.
        /// </summary>
        public void GetTextExt(uint vcView, int acpStart, int acpEnd, out RECT prc, out bool pfClipped)
        {
            DoDebug("GetTextExt");

            prc = new RECT();
            pfClipped = false;

            if (_editor != null)
            {
                BBPoint tUs;
                BBPoint tOther;

                if (acpStart == acpEnd)
                {
                    BBPointF[] tCursor = _editor.GetCursor(false);
                    if (tCursor != null && tCursor.Length == 2)
                    {
                        tUs = BBPoint.Round(tCursor[0]);
                        tOther = BBPoint.Round(tCursor[1]);
                    }
                    else
                    {
                        // When GetCursor does not give exactly two points, both corners fall back
                        // to BBPoint.Empty, so the result has zero width and height.
                        tUs = BBPoint.Empty;
                        tOther = BBPoint.Empty;
                    }
                }
                else
                {
                    DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath tPath = _editor.GetSelectionPath(acpStart, acpEnd, true);
                    BBRectangle tRect = BBRectangle.Round(tPath.GetBounds());

                    tUs = new BBPoint(tRect.X, tRect.Y);
                    tOther = new BBPoint(tRect.X + tRect.Width, tRect.Y + tRect.Height);
                }

                tUs = WinExtentions.ToBB(_editor.RichTextContainer.GetScreenPoint(tUs.ToGDI()));
                tOther = WinExtentions.ToBB(_editor.RichTextContainer.GetScreenPoint(tOther.ToGDI()));

                // Min and Abs make the order of the two points irrelevant. Example: screen points
                // (40, 30) and (40, 12) give x 40, y 12, width 0 and height 18, the shape of an
                // upright caret.
                int tX = Math.Min(tUs.X, tOther.X);
                int tY = Math.Min(tUs.Y, tOther.Y);
                int tWidth = Math.Abs(tUs.X - tOther.X);
                int tHeight = Math.Abs(tUs.Y - tOther.Y);
                System.Drawing.Rectangle tRectangle = new System.Drawing.Rectangle(tX, tY, tWidth, tHeight);

                prc.left = tRectangle.Left;
                prc.right = tRectangle.Right;
                prc.top = tRectangle.Top;
                prc.bottom = tRectangle.Bottom;
            }
        }

        public void GetScreenExt(uint vcView, out RECT prc)
        {
            DoDebug("GetScreenExt");

            prc = new RECT();

            if (_editor != null)
            {
                // The whole view's extent is the container's bounds on screen; without an editor
                // it is all zeros.
                System.Drawing.Rectangle tBounds = _editor.RichTextContainer.ScreenBounds;

                prc.left = tBounds.Left;
                prc.right = tBounds.Right;
                prc.top = tBounds.Top;
                prc.bottom = tBounds.Bottom;
            }
        }

        public void GetWnd(uint vcView, out IntPtr phwnd)
        {
            DoDebug("GetWnd");

            if (_editor != null)
            {
                // The window handle is the editor container's; without an editor it is
                // IntPtr.Zero.
                phwnd = _editor.RichTextContainer.Handle;
            }
            else
            {
                phwnd = IntPtr.Zero;
            }
        }

        #endregion

#region ITfContextOwnerCompositionSink

        /// <summary>
        /// Every composition is accepted. _compositionStarted and _composition let
        /// TerminateCompositions, GetReconverter and GetDisplayProperties know one is running.
        /// </summary>
        public void OnStartComposition(ITfCompositionView pComposition, out bool pfOk)
        {
            if (_editor != null)
            {
                _editor.SetDirty();
            }

            pfOk = true;
            _compositionStarted = true;
            _composition = pComposition;
        }

        public void OnUpdateComposition(ITfCompositionView pComposition, ITfRange pRangeNew)
        {
            _composition = pComposition;
            // Only the latest view and range are kept, replacing earlier updates.
            _compositionRange = (ITfRangeACP)pRangeNew;
        }

        public void OnEndComposition(ITfCompositionView pComposition)
        {
            // Composition state is cleared before anything else, so GetDisplayProperties and
            // GetReconverter treat the composition as over from here on.
            _compositionStarted = false;
            _composition = null;
            _compositionRange = null;
            if (_editor != null)
            {
                ITfRange tRange;
                pComposition.GetRange(out tRange);
                ITfRangeACP tRangeAcp = (ITfRangeACP)tRange;
                // The stored extent is reset to -1 first, so the timer tick skips TransformText
                // when the ended composition has no ACP range.
                _compositionCompleteStart = -1;
                _compositionCompleteEnd = -1;
                if (tRangeAcp != null)
                {
                    tRangeAcp.GetExtent(out _compositionCompleteStart, out _compositionCompleteEnd);
                }

                // The timer restarts for each ended composition; the tick stops it again, so the
                // follow-up work runs once per start.
                _compositionTimer.Start();
            }
        }

        private void EventHandlerCompositionTimerTick(object sender, EventArgs e)
        {
            // Stopping first keeps the handler from running again on the next interval.
            _compositionTimer.Stop();
            if (_editor != null)
            {
                // When TransformText handles the completed range it is assumed to raise its own
                // update, so PostKeyPress runs only when it did not.
                bool tCipherTextUpdate = true;
                // TransformText is called only when a start of 0 or more and a second value above
                // 0 were read from the ended composition.
                if (_compositionCompleteStart >= 0 && _compositionCompleteEnd > 0 && _editor.TransformText(_compositionCompleteStart, _compositionCompleteEnd))
                {
                    tCipherTextUpdate = false;
                }
                // When TrimExtraText returns true, the cursor moves to the end of the text and the
                // selection is cleared.
                if (_editor.RichTextRenderer.TrimExtraText())
                {
                    _editor.UpdateCursor(_editor.RichText.Count, -1, false);
                }

                if (tCipherTextUpdate)
                    _editor.PostKeyPress(true);
            }
        }

#endregion

#region ITfLanguageProfileNotifySink

        /// <summary>
        /// Every language switch is accepted. The new id is only recorded here; the editor hears of
        /// it in OnLanguageChanged, which the framework calls once the switch is complete.
        /// </summary>
        public void OnLanguageChange(LanguageID langid, out bool pfAccept)
        {
            pfAccept = true;
            _lastLanguage = langid;
        }

        public void OnLanguageChanged()
        {
            if (_editor != null)
            {
                _editor.UpdateLanguage(_lastLanguage);
            }
        }

#endregion

        /// <summary>
        /// The context's composition services end the composition the store is tracking. The flags
        /// are cleared even when there is none, so the call is harmless to repeat; SetEditor and
        /// GetReconverter rely on that.
        /// </summary>
        public void TerminateCompositions()
        {
            if (_composition != null)
            {
                ITfContextOwnerCompositionServices tServices = (ITfContextOwnerCompositionServices)_context;
                tServices.TerminateComposition(_composition);
            }
            _composition = null;
            _compositionStarted = false;
        }

        /// <summary>
        /// Holds one reconversion session: the reconversion function, the range it covers, its
        /// candidate list, and the COM objects to release when the session ends. Candidates are
        /// keyed by their index in the candidate list and sorted, so menu order follows that index.
        /// </summary>
        public class Reconverter
        {
            private ITfFnReconversion _reconversion;
            private ITfRange _range;
            private ITfCandidateList _candidateList;
            private SortedDictionary<uint, string> _candidates;
            private List<object> _cleanup;

            internal Reconverter(ITfFnReconversion pReconversion, ITfRange pRange, ITfCandidateList pCandidateList)
            {
                _reconversion = pReconversion;
                _range = pRange;
                _candidateList = pCandidateList;
                _candidates = new SortedDictionary<uint, string>();
                _cleanup = null;
            }

            /// <summary>
            /// If neither menu item is ever clicked, the finalizer still releases the COM objects
            /// handed over through AddCleanup.
            /// </summary>
            ~Reconverter()
            {
                Cleanup();
            }

            /// <summary>
            /// The list is set to null after releasing, so a second call, from a click and then the
            /// finalizer, releases nothing twice.
            /// </summary>
            private void Cleanup()
            {
                if (_cleanup != null)
                {
                    foreach (object tObject in _cleanup)
                    {
                        Marshal.FinalReleaseComObject(tObject);
                    }
                    _cleanup.Clear();
                    _cleanup = null;
                }
            }

            internal void Add(uint pIndex, string pCandidate)
            {
                // Adding the same index again replaces the earlier string.
                _candidates[pIndex] = pCandidate;
            }

            internal void AddCleanup(List<object> pCleanup)
            {
                // From here on the Reconverter owns these objects and releases them in Cleanup.
                _cleanup = pCleanup;
            }

            /// <summary>
            /// Each candidate becomes an item whose Tag holds its candidate-list index, and a final
            /// "More..." item is appended. The caller places the returned items in a menu.
            /// </summary>
            public List<ToolStripMenuItem> CreateMenuItems(ContextMenuStrip pContextMenuStrip)
            {
                List<ToolStripMenuItem> tItems = new List<ToolStripMenuItem>();
                ToolStripMenuItem tItem;

                foreach (KeyValuePair<uint, string> tCandidate in _candidates)
                {
                    tItem = new ToolStripMenuItem(tCandidate.Value);
                    tItem.Tag = tCandidate.Key;
                    tItem.Click += EventHandlerCandidateItemClick;
                    tItems.Add(tItem);
                }
                ToolStripMenuItem tMoreItem = new ToolStripMenuItem(Mirilix.Properties.Resources.StrMore + "...");
                tMoreItem.Click += EventHandlerMoreItemClick;
                tItems.Add(tMoreItem);

                return tItems;
            }

            private void EventHandlerCandidateItemClick(object sender, EventArgs e)
            {
                ToolStripMenuItem tItem = sender as ToolStripMenuItem;
                uint tIndex = (uint)tItem.Tag;
                // Finalizes the chosen candidate by its original index in the candidate list, then
                // releases the session's COM objects.
                _candidateList.SetResult(tIndex, TfCandidateResult.CAND_FINALIZED);
                _candidateList = null;
                Cleanup();
            }

            private void EventHandlerMoreItemClick(object sender, EventArgs e)
            {
                // Hands the whole range back to the reconversion function, then releases the
                // session's objects.
                _reconversion.Reconvert(_range);
                Cleanup();
            }
        }

        /// <summary>
        /// An immutable copy of one display attribute from the text service, in GDI colors and a
        /// local line style. Start and Length come from the range's extent as reported by
        /// GetExtent.
        /// </summary>
        public class DisplayAttributeItem
        {
            private int _start;
            private int _length;
            private System.Drawing.Color _foreColor;
            private System.Drawing.Color _backColor;
            private System.Drawing.Color _lineColor;
            private DisplayAttributeILineStyleEnu _lineStyle;
            private bool _lineBold;

            internal DisplayAttributeItem(int pStart, int pLength, TF_DISPLAYATTRIBUTE pDisplayAttribute)
            {
                Start = pStart;
                Length = pLength;
                ForeColor = GdiColor(pDisplayAttribute.crText);
                BackColor = GdiColor(pDisplayAttribute.crBk);
                LineColor = GdiColor(pDisplayAttribute.crLine);
                // A line style not listed keeps the field's default, None, because that enum
                // member is 0.
                switch (pDisplayAttribute.lsStyle)
                {
                    case TF_DA_LINESTYLE.TF_LS_NONE:
                        LineStyle = DisplayAttributeILineStyleEnu.None;
                        break;
                    case TF_DA_LINESTYLE.TF_LS_SOLID:
                        LineStyle = DisplayAttributeILineStyleEnu.Solid;
                        break;
                    case TF_DA_LINESTYLE.TF_LS_DOT:
                        LineStyle = DisplayAttributeILineStyleEnu.Dot;
                        break;
                    case TF_DA_LINESTYLE.TF_LS_DASH:
                        LineStyle = DisplayAttributeILineStyleEnu.Dash;
                        break;
                    case TF_DA_LINESTYLE.TF_LS_SQUIGGLE:
                        LineStyle = DisplayAttributeILineStyleEnu.Squiggle;
                        break;
                }
                LineBold = pDisplayAttribute.fBoldLine != 0;
            }

            public int Start
            {
                get
                {
                    return _start;
                }
                private set
                {
                    _start = value;
                }
            }
            
            public int Length
            {
                get
                {
                    return _length;
                }
                private set
                {
                    _length = value;
                }
            }

            public System.Drawing.Color ForeColor
            {
                get
                {
                    return _foreColor;
                }
                private set
                {
                    _foreColor = value;
                }
            }

            public System.Drawing.Color BackColor
            {
                get
                {
                    return _backColor;
                }
                private set
                {
                    _backColor = value;
                }
            }

            public System.Drawing.Color LineColor
            {
                get
                {
                    return _lineColor;
                }
                private set
                {
                    _lineColor = value;
                }
            }

            public DisplayAttributeILineStyleEnu LineStyle
            {
                get
                {
                    return _lineStyle;
                }
                private set
                {
                    _lineStyle = value;
                }
            }

            public bool LineBold
            {
                get
                {
                    return _lineBold;
                }
                private set
                {
                    _lineBold = value;
                }
            }

            /// <summary>
            /// TF_CT_NONE and any unlisted color type both give black, the latter through a value
            /// of 0. System colors are looked up with GetSysColor, and COLORREF values are used as
            /// they are. FromWin32 reads the value as 0x00BBGGRR.
            /// </summary>
            private System.Drawing.Color GdiColor(TF_DA_COLOR pColor)
            {
                uint tColor = 0;

                switch (pColor.type)
                {
                    case TF_DA_COLORTYPE.TF_CT_NONE:
                        return System.Drawing.Color.Black;
                    case TF_DA_COLORTYPE.TF_CT_SYSCOLOR:
                        tColor = Mirilix.Core.Utilities.Interop.User32.GetSysColor(pColor.nIndex);
                        break;
                    case TF_DA_COLORTYPE.TF_CT_COLORREF:
                        tColor = pColor.cr;
                        break;
                }

                return System.Drawing.ColorTranslator.FromWin32((int)tColor);
            }
        }

        public enum DisplayAttributeILineStyleEnu : int
        {
            None = 0,
            Solid = 1,
            Dot = 2,
            Dash = 3,
            Squiggle = 4,
        }

        /// <summary>
        /// Returns null while a composition is running, after ending it, and also when any step
        /// finds nothing or throws. Otherwise the result lists up to pMaxItems non-empty candidates
        /// for the text around the current selection. Example: 5 candidates, pMaxItems 3 and an
        /// empty string at index 1 give entries 0 and 2, with the original indices kept for
        /// SetResult.
        /// </summary>
        public Reconverter GetReconverter(int pMaxItems)
        {
            if (_compositionStarted)
            {
                TerminateCompositions();
                return null;
            }

            Reconverter tReconverter = null;
            // Every COM object obtained along the way goes into this list. On success the
            // Reconverter takes it over; otherwise it is released at the end of this method.
            List<object> tCleanup = new List<object>();

            try
            {
                if (_threadMgr != null)
                {
                    Guid tGuid = new Guid(TextFrameworkDeclarations.GUID_ATTR_TF_Reconversion);
                    ITfFunctionProvider tFunctionProvider;
                    // GUID_ATTR_TF_Reconversion is used both to look up the function provider and,
                    // below, to ask it for the reconversion function, with an empty group id.
                    _threadMgr.GetFunctionProvider(ref tGuid, out tFunctionProvider);
                    if (tFunctionProvider != null)
                    {
                        tCleanup.Add(tFunctionProvider);
                        Guid tNull = Guid.Empty;
                        Guid tFunction = new Guid(TextFrameworkDeclarations.GUID_ATTR_TF_Reconversion);

                        //From the provider get the ITfFnReconversion interface
                        object tFnReconversionObj;
                        tFunctionProvider.GetFunction(ref tNull, ref tFunction, out tFnReconversionObj);
                        ITfFnReconversion tFnReconversion = (ITfFnReconversion)tFnReconversionObj;

                        if (tFnReconversion != null)
                        {
                            tCleanup.Add(tFnReconversion);

                            TF_SELECTION[] tSelection = new TF_SELECTION[1];
                            uint tFetched;
                            // Reads the context's default selection with the edit cookie from
                            // CreateContext; anything other than exactly one selection ends the
                            // attempt.
                            _context.GetSelection(_sinkCookie, TextStoreDeclarations.TS_DEFAULT_SELECTION, 1, tSelection, out tFetched);
                            if (tFetched == 1)
                            {
                                TF_SELECTION tSelectedText = tSelection[0];
                                ITfRange tConversionRange = null;
                                bool tNotConvertable;
                                tFnReconversion.QueryRange(tSelectedText.range, ref tConversionRange, out tNotConvertable);
                                // QueryRange returns the range the reconversion function will work
                                // on, so the selection's own range is released here.
                                Marshal.ReleaseComObject(tSelectedText.range);
                                if (tConversionRange != null)
                                {
                                    ITfCandidateList tCandidateList;
                                    tFnReconversion.GetReconversion(tConversionRange, out tCandidateList);
                                    if (tCandidateList != null)
                                    {
                                        tCleanup.Add(tCandidateList);

                                        tReconverter = new Reconverter(tFnReconversion, tConversionRange, tCandidateList);

                                        uint tCandidateCount;
                                        tCandidateList.GetCandidateNum(out tCandidateCount);

                                        // The candidate count is capped by the caller's limit;
                                        // candidates with empty strings are skipped, but their
                                        // index still counts.
                                        uint tMax = (uint)Math.Min(tCandidateCount, pMaxItems);
                                        for (uint i = 0; i < tMax; ++i)
                                        {
                                            ITfCandidateString tCandidateString;
                                            tCandidateList.GetCandidate(i, out tCandidateString);
                                            if (tCandidateString != null)
                                            {
                                                string tString;
                                                tCandidateString.GetString(out tString);
                                                if (!string.IsNullOrEmpty(tString))
                                                {
                                                    tReconverter.Add(i, tString);
                                                }
                                                Marshal.ReleaseComObject(tCandidateString);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure is reported and turns the result into null, so the cleanup below
                // releases whatever was obtained.
                PDFUtil.Report.Err(err);
                tReconverter = null;
            }

            if (tReconverter != null)
            {
                tReconverter.AddCleanup(tCleanup);
            }
            else
            {
                try
                {
                    // Release errors are ignored here, so a failed attempt still just returns
                    // null.
                    foreach (object tObject in tCleanup)
                    {
                        Marshal.FinalReleaseComObject(tObject);
                    }
                }
                catch { }
            }
            return tReconverter;
        }

        /// <summary>
        /// The list is filled only while a composition is running with a context and an editor;
        /// otherwise it is empty. The display attribute property is tracked across the
        /// composition's range. For each sub-range the integer property values are category-manager
        /// atoms: GetGUID turns each into a display attribute id, and the display attribute manager
        /// turns that into colors and line style. A sub-range can give several items; values that
        /// are not integers are skipped.
        /// </summary>
        public List<DisplayAttributeItem> GetDisplayProperties()
        {
            List<DisplayAttributeItem> tAttributes = new List<DisplayAttributeItem>();
            if (_context != null && _editor != null && _compositionStarted && _composition != null)
            {
                Guid[] tGuids = { TextFrameworkDeclarations.GUID_PROP_ATTRIBUTE };
                Guid[] tAppGuids = null;
                ITfContext tContext = _context;
                ITfReadOnlyProperty tProperty;
                tContext.TrackProperties(ref tGuids, (uint)tGuids.Length, ref tAppGuids, 0, out tProperty);

                ITfRange tCompositionRange;

                _composition.GetRange(out tCompositionRange);

                IEnumTfRanges tRanges;
                // Only the sub-ranges inside the composition are listed, read with the edit cookie
                // from CreateContext.
                tProperty.EnumRanges(_sinkCookie, out tRanges, tCompositionRange);
                while (true)
                {
                    uint tFetched;
                    ITfRange tRange;
                    tRanges.Next(1, out tRange, out tFetched);
                    if (tFetched == 0)
                        break;

                    object tValue;
                    tProperty.GetValue(_sinkCookie, tRange, out tValue);

                    IEnumTfPropertyValue tPropertyValues = (IEnumTfPropertyValue)tValue;
                    while (true)
                    {
                        TF_PROPERTYVAL tPropertyVal;
                        tPropertyValues.Next(1, out tPropertyVal, out tFetched);
                        if (tFetched == 0)
                            break;
                        if (tPropertyVal.varValue != null)
                        {
                            if (tPropertyVal.varValue is int)
                            {
                                uint tType = (uint)((int)tPropertyVal.varValue);
                                Guid tGuid;
                                ITfDisplayAttributeInfo tDisplayAttributeInfo;
                                Guid tGuidInfo;
                                _categoryMgr.GetGUID(tType, out tGuid);
                                _displayAttributeMgr.GetDisplayAttributeInfo(ref tGuid, out tDisplayAttributeInfo, out tGuidInfo);
                                TF_DISPLAYATTRIBUTE tDisplayAttribute;
                                tDisplayAttributeInfo.GetAttributeInfo(out tDisplayAttribute);
                                Marshal.ReleaseComObject(tDisplayAttributeInfo);
                                ITfRangeACP tRangeACP = (ITfRangeACP)tRange;
                                int tStart;
                                int tLength;
                                // The range's extent gives the item's Start and Length.
                                tRangeACP.GetExtent(out tStart, out tLength);
                                tAttributes.Add(new DisplayAttributeItem(tStart, tLength, tDisplayAttribute));
                            }
                        }
                    }

                    // Each value enumerator and sub-range is released once read, and the
                    // enumerator, composition range and tracked property are released after the
                    // loop.
                    Marshal.ReleaseComObject(tPropertyValues);
                    Marshal.ReleaseComObject(tRange);
                }
                Marshal.ReleaseComObject(tRanges);
                Marshal.ReleaseComObject(tCompositionRange);
                Marshal.ReleaseComObject(tProperty);
            }
            return tAttributes;
        }
    }
}
