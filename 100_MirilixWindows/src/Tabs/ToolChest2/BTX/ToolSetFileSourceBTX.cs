/*
 * Reads and writes a tool set as an XML file and keeps its load state, dirty flag and shared lock
 * in step. Loading reads the header (version, encoded title, cloud id, scale) and then each item
 * with its copied markup, sequence and action. Saving writes the same layout to a temporary file
 * and copies it over the target. A file timestamp check reloads the set when the file on disk is
 * newer. Locking decides whether this user owns the set before saves are allowed, and most public
 * members take the shared monitor with TryEnter, so they do nothing if another thread holds it.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using System.Globalization;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.IO;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.Tabs.ToolChest;
using static Mirilix.Windows.Tabs.ToolChest.ToolChestView;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.Support;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Measurement;
using System.Threading.Tasks;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support;
using ToolSetLock = Mirilix.Redline.DockTabs.ToolChest.ToolSetLock;

namespace Mirilix.Windows.Tabs.ToolChest2.BTX
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Tool set source for the ".btx" XML layout; each instance serves exactly one tool set model
    /// and changes that model's title, scale, items and lock notifications in place.
    /// </summary>
    public class ToolSetFileSourceBTX : AToolSetFileSource
    {

        /// <summary>
        /// File extension reported by Extension for this source.
        /// </summary>
        public const string KEY_EXT = ".btx";

        //Tool Set node names
        private const string KEY_TOOLSETHEADER = "MirilixRevuToolSet";
        /// <summary>
        /// Optional child of the header holding the tool set's GUID; it is written only when the
        /// GUID is not the default value.
        /// </summary>
        private const string KEY_TOOLSETCLOUDID = "CloudId";
        private const string KEY_TITLE = "Title";
        /// <summary>
        /// DoScale and BaselineScale are written and read as a pair: both appear only when a
        /// measure scale is set.
        /// </summary>
        private const string KEY_DO_SCALE = "DoScale";
        private const string KEY_BASELINE_SCALE = "BaselineScale";

        //Tool Set file versions
        private const string TOOLSET_VERSION = "Version";
        /// <summary>
        /// The header version attribute is always written with this value, whatever version was
        /// read on load.
        /// </summary>
        private const double TOOLSET_VERSION_VALUE = 1.0;

        //Tool Chest Item node names
        private const string KEY_TOOLCHEST_ITEM_HEADER = "ToolChestItem";
        /// <summary>
        /// Item-level names may repeat ("Version", "Enabled", "ID") because each is looked up
        /// relative to its own item, action or sequence node, so they never collide.
        /// </summary>
        private const string KEY_ITEM_VERSION = "Version";
        private const string KEY_ITEM_ACTION = "Action";
        private const string KEY_ITEM_SEQUENCE = "Sequence";
        private const string KEY_ITEM_MODE = "Mode";
        private const string KEY_ITEM_ACTION_ENABLED = "Enabled";
        private const string KEY_ITEM_ACTION_ID = "ID";
        private const string KEY_ITEM_SEQUENCE_ENABLED = "Enabled";
        private const string KEY_ITEM_SEQUENCE_STYLE = "Style";
        private const string KEY_ITEM_SEQUENCE_PREFIX = "Prefix";
        private const string KEY_ITEM_SEQUENCE_SUFFIX = "Suffix";
        private const string KEY_ITEM_SEQUENCE_START = "Start";
        private const string KEY_ITEM_SEQUENCE_INCREMENT = "Increment";
        private const string KEY_ITEM_SEQUENCE_RESETMODE = "ResetMode";
        private const string KEY_ITEM_SEQUENCE_RENUMBER = "Renumber";
        private const string KEY_ITEM_SEQUENCE_ID = "ID";

        /// <summary>
        /// Model this source loads into and saves from; it also supplies the path, visibility and
        /// message manager used throughout.
        /// </summary>
        private AToolSetModel _toolSet;
        /// <summary>
        /// UTC ticks of the file's last write time, recorded after an online load or a save.
        /// UpdateTimeStamp compares it with the file on disk, and a value of -1 turns that
        /// comparison off.
        /// </summary>
        private long _timeStamp;        
        private bool _isDirty;
        /// <summary>
        /// Shared monitor for load, save and lock state; several members only TryEnter it and skip
        /// their work when it is busy.
        /// </summary>
        private object _syncRoot = new object();
        /// <summary>
        /// Created once, on the first initialization that finds the set loaded, and used to test,
        /// take and release the lock.
        /// </summary>
        private ToolSetLock _toolSetLock;
        /// <summary>
        /// True when the file resource manager reports a cached copy; a cached set is treated as
        /// offline and read-only.
        /// </summary>
        private bool _isCached;
        /// <summary>
        /// False only when the file is accessible and sits in the preferences folder; such sets are
        /// never locked and count as owned.
        /// </summary>
        private bool _lockable;
        private bool _lockedByMe;
        /// <summary>
        /// True when only the header was read (or nothing at all for a hidden titled set), so Load
        /// will still run a full read later.
        /// </summary>
        private bool _onlyHeaderLoaded;
        private ToolSetLoadStatus _loadStatus;
        /// <summary>
        /// File open time and total load time from the last load; LoadTime reports the gap between
        /// them.
        /// </summary>
        private TimeSpan _fileOpenTime;
        private TimeSpan _loadTime;

        /// <summary>
        /// A new tool set starts dirty and owned, and InitializeToolSet then marks it loaded and
        /// takes its lock. An existing set starts with status None until Load or Reload runs.
        /// </summary>
        public ToolSetFileSourceBTX(AToolSetModel pToolSet, bool pNewToolset = false)
        {
            _toolSet = pToolSet;
            _timeStamp = 0;
            _isDirty = pNewToolset;
            _toolSetLock = null;
            _isCached = false;
            _lockable = false;
            _lockedByMe = pNewToolset;
            InitializeToolSet(pNewToolset);
        }

        public override TimeSpan LoadTime
        {
            get
            {
                // Reading time with the file open time removed; for example a 900 ms load that
                // spent 300 ms opening the file reports 600 ms.
                return _loadTime - _fileOpenTime;
            }
        }

        public override TimeSpan FileOpenTime
        {
            get
            {
                return _fileOpenTime;
            }
        }

        public override bool IsDirty
        {
            get
            {
                return _isDirty;
            }
        }

        public override void SetDirty()
        {
            
            // If the monitor is busy, the flag is left unchanged.
            if (Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    // A set that is not fully loaded never becomes dirty, so Save and the reload
                    // checks ignore it.
                    if (_loadStatus != ToolSetLoadStatus.Success)
                    {
                        return;
                    }

                    _isDirty = true;
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }
        }

        /// <summary>
        /// Mirrors SetDirty: the flag is cleared only when the set is loaded and the monitor is
        /// free.
        /// </summary>
        public override void ResetDirty()
        {
            if (Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    if (_loadStatus != ToolSetLoadStatus.Success)
                    {
                        return;
                    }

                    _isDirty = false;
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }
        }

        public override string Extension
        {
            get
            {
                return KEY_EXT;
            }
        }

        public override ToolSetLoadStatus LoadStatus
        {
            get
            {
                return _loadStatus;
            }
        }

        /// <summary>
        /// Returns an unstarted task, or null when no load is needed; callers must Start the task
        /// themselves. Errors are retried only when forced, a load already in progress is never
        /// repeated, and a loaded set reloads only when forced or when just its header was read.
        /// </summary>
        public override Task Load(bool pForceReload = false)
        {
            switch (_loadStatus)
            {
                case ToolSetLoadStatus.Error:
                    if (!pForceReload)
                    {
                        return null;
                    }
                    break;
                case ToolSetLoadStatus.Loading:
                    return null;
                case ToolSetLoadStatus.Success:
                    if (!pForceReload)
                    {
                        if (!_onlyHeaderLoaded)
                        {
                            return null;
                        }
                    }

                    // A dirty set keeps its Success status, so the task body below skips the
                    // reload and unsaved edits survive.
                    if (!_isDirty)
                    {
                        _loadStatus = ToolSetLoadStatus.None;
                        _isCached = false;
                    }
                    break;
            }

            return (new Task(() =>
            {
                // Checked again inside the task because the task can start after the state has
                // changed.
                if (_loadStatus != ToolSetLoadStatus.Loading && !_isDirty)
                {
                    _loadStatus = ToolSetLoadStatus.Loading;
                    _toolSet.RefreshToolSetTitle();

                    LoadFromFileThread();
                }

            }));
        }

        /// <summary>
        /// Runs the load synchronously on the calling thread. Unlike Load, it also retries after an
        /// error and does not clear the cached flag.
        /// </summary>
        public void Reload()
        {
            switch (_loadStatus)
            {
                case ToolSetLoadStatus.Loading:
                    return;
                case ToolSetLoadStatus.Success:
                    //Don't reload if we are haven't changed
                    if (!_isDirty)
                    {
                        _loadStatus = ToolSetLoadStatus.None;
                    }
                    break;

            }

            if (_loadStatus != ToolSetLoadStatus.Loading && !_isDirty)
            {
                _loadStatus = ToolSetLoadStatus.Loading;
                _toolSet.RefreshToolSetTitle();

                LoadFromFileThread();
            }

        }

        /// <summary>
        /// Performs the actual read under the monitor, which makes it wait for any caller holding
        /// the lock. Any exception is reported and leaves the status at Error. The early returns
        /// inside the try skip the LoadComplete call at the end.
        /// </summary>
        private void LoadFromFileThread()
        {
            lock (_syncRoot)
            {
                DateTime start = DateTime.Now;
                try
                {
                    // A hidden set without a title needs only its header read so it can be named.
                    // A hidden set that already has a title needs no read at all.
                    bool onlyHeader = !_toolSet.ShowToolSet && string.IsNullOrEmpty(_toolSet.Title);
                    if (!_toolSet.ShowToolSet && !onlyHeader)
                    {
                        _loadStatus = ToolSetLoadStatus.Success;
                        _onlyHeaderLoaded = true;
                        return;
                    }

                    string fullPath = _toolSet.FullPath;
                    // A missing file in the user's own tools area counts as an empty, successfully
                    // loaded set.
                    if (_toolSet.IsMyTools && !File.Exists(fullPath))
                    {
                        _loadStatus = ToolSetLoadStatus.Success;
                        return;
                    }

                    _loadStatus = ToolSetLoadStatus.Loading;
                    _onlyHeaderLoaded = false;

                    DateTime fileOpenStart = DateTime.Now;
                    //Open File
                    FileStream stream;
                    FileResourceManager.FileResourceStatusEnum status;
                    // A failed open records the open time and throws; the outer catch reports the
                    // error and keeps the Error status.
                    if (!FileResourceManager.TryOpen(fullPath, out stream, out status))
                    {
                        _loadStatus = ToolSetLoadStatus.Error;
                        _fileOpenTime = DateTime.Now - fileOpenStart;
                        throw new ArgumentException(CoreLoc.Translated.StrErrorLoadingToolSetFileNotFound);
                    }

                    _fileOpenTime = DateTime.Now - fileOpenStart;
                    // The cached flag makes later timestamp checks and lock requests treat the set
                    // as offline.
                    _isCached = status == FileResourceManager.FileResourceStatusEnum.Cached;

                    XmlDocument xmlDOM = new XmlDocument();

                    try
                    {
                        xmlDOM.Load(stream);
                    }
                    finally
                    {
                        // The stream is closed even when the XML does not parse; the parse
                        // exception then reaches the outer catch.
                        stream.Close();
                    }

                    XmlNode toolSetNode = xmlDOM.SelectSingleNode(KEY_TOOLSETHEADER);
                    if (toolSetNode == null)
                    {
                        _loadStatus = ToolSetLoadStatus.Error;
                        throw new ArgumentException(CoreLoc.Translated.StrErrorLoadingToolSetInvalidFile);
                    }

                    XmlNode versionNode = toolSetNode.Attributes.GetNamedItem(TOOLSET_VERSION);
                    // A missing Version attribute makes versionNode null, and the resulting
                    // exception turns the load into an error.
                    double version = double.Parse(versionNode.Value, PDFUtil.NFI);
                    _toolSet.Version = version;

                    versionNode = toolSetNode.SelectSingleNode(KEY_TITLE);
                    // The title is stored as a zipped hex string of UTF-8 bytes. It is decoded
                    // back to text and then passed through MigrateTitle.
                    var title = (versionNode != null) ? versionNode.FirstChild.Value : null;
                    if (title != null)
                    {
                        title = MigrateTitle(Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(title)));
                    }
                    _toolSet.Title = title;

                    if (onlyHeader)
                    {
                        _loadStatus = ToolSetLoadStatus.Success;
                        _onlyHeaderLoaded = true;
                        return;
                    }

                    XmlNode toolSetCloudId = toolSetNode.SelectSingleNode(KEY_TOOLSETCLOUDID);
                    if (toolSetCloudId != null)
                    {
                        Guid id;
                        // An unparsable cloud id is ignored and the model's existing GUID is kept.
                        if (Guid.TryParse(toolSetCloudId.InnerXml, out id))
                        {
                            _toolSet.CloudGuid = id;
                        }
                    }

                    versionNode = toolSetNode.SelectSingleNode(KEY_BASELINE_SCALE);
                    if (versionNode != null)
                    {
                        _toolSet.MeasureScale = new Measure(Redline.Core.TempDocument);

                        // A ratio that does not parse with a precision of 100 drops the scale. An
                        // empty BaselineScale element leaves the newly created measure in place.
                        if (versionNode.FirstChild != null && !_toolSet.ParseDisplayRatio(_toolSet.MeasureScale, versionNode.FirstChild.Value, new PrecisionDecimal(100)))
                        {
                            _toolSet.MeasureScale = null;
                        }

                        versionNode = toolSetNode.SelectSingleNode(KEY_DO_SCALE);
                        bool doScale;
                        // Markup scaling is honoured only when the entitlement is enabled and
                        // DoScale holds a valid boolean; otherwise it is turned off.
                        if (UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets")
                            && bool.TryParse(versionNode != null && versionNode.FirstChild != null ? versionNode.FirstChild.Value : null, out doScale))
                        {
                            _toolSet.EnableMarkupScale = doScale;
                        }
                        else
                        {
                            _toolSet.EnableMarkupScale = false;
                        }
                    }
                    else
                    {
                        _toolSet.MeasureScale = null;
                        _toolSet.EnableMarkupScale = false;
                    }

                    LoadToolSetItems(toolSetNode);

                    _loadStatus = ToolSetLoadStatus.Success;

                    // The timestamp is recorded only for files read online, so cached reads never
                    // set the baseline for change checks.
                    if (status == FileResourceManager.FileResourceStatusEnum.Online)
                    {
                        _timeStamp = File.GetLastWriteTimeUtc(fullPath).Ticks;
                    }


                    _isDirty = false;

                    // Creates the lock object on the first successful load and refreshes lock
                    // ownership.
                    InitializeToolSet(false);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    _loadStatus = ToolSetLoadStatus.Error;
                }
                finally
                {         
                    _loadTime = DateTime.Now - start;
                }

                _toolSet.LoadComplete();
            }
        }

        /// <summary>
        /// Creates the lock object only once and only when the set is loaded. For a new set it
        /// forces the Success and dirty state and then tries to take the lock at once.
        /// </summary>
        internal void InitializeToolSet(bool pAddNew)
        {
            lock (_syncRoot)
            {
                if (pAddNew)
                {
                    _loadStatus = ToolSetLoadStatus.Success;
                    _isDirty = true;
                }

                if (_loadStatus == ToolSetLoadStatus.Success && _toolSetLock == null)
                {
                    var manager = _toolSet.ToolSetManager;
                    var messageManager = manager?.MessageManager;
                    _toolSetLock = new ToolSetLock(_toolSet, messageManager);

                    // Sets the lockable and owned flags without showing any errors.
                    CheckLockFile(true, false);

                    if (pAddNew)
                    {
                        ProcessLock(true, false);
                    }

                }
            }
        }

        /// <summary>
        /// Renames a fixed list of old built-in titles to their current names; every other title,
        /// including null or empty, is returned unchanged.
        /// </summary>
        private string MigrateTitle(string pString)
        {
            if (string.IsNullOrEmpty(pString))
            {
                return pString;
            }

            switch (pString)
            {
                case ("Carpentry Punch"):
                    return "Punchkey Carpentry";
                case ("Cleaning Punch"):
                    return "Punchkey Cleaning";
                case ("Flooring"):
                    return "Punchkey Flooring";
                case ("Lighting"):
                    return "Punchkey Lighting";
                case ("Paint Punch"):
                    return "Punchkey Paint";
                case ("Plumbing Punch"):
                    return "Punchkey Plumbing";
                case ("Punch Keys Plan"):
                    return "Punchkey Plan";
                case ("Punch Keys Ceiling"):
                    return "Punchkey Ceiling";
                case ("Electrical Punch"):
                    return "Punchkey Electrical";

                default:
                    return pString;
            }
        }

        /// <summary>
        /// Clears the model's items and adds one item for each ToolChestItem element in document
        /// order. An item whose load fails is reported and left out, so a bad item never stops the
        /// others. The caller sets the status back to Success afterwards.
        /// </summary>
        private void LoadToolSetItems(XmlNode pXmlNode)
        {
            lock (_syncRoot)
            {
                _loadStatus = ToolSetLoadStatus.Loading;
                _toolSet.ResetItemsCollections(null);

                XmlNodeList list = pXmlNode.SelectNodes(KEY_TOOLCHEST_ITEM_HEADER);
                if (list != null)
                {
                    foreach (XmlNode itemNode in list)
                    {
                        // Gives the context a chance to create a new page before each item is
                        // built.
                        _toolSet.Context.ProcessNewPageNeeded();

                        var toolSetItem = new ToolSetItemModelBTX(_toolSet as ToolSetModelBTX, null, null);
                        if (LoadToolSetItem(toolSetItem, itemNode))
                        {
                            _toolSet.AddItem(toolSetItem);
                        }
                    }
                }
            }
        }

        private bool LoadToolSetItem(AToolSetItemModel pToolSetItem, XmlNode pNode)
        {
            try
            {
                // Mode is required and is matched case-insensitively. If it is missing or unknown,
                // the exception drops this item.
                pToolSetItem.DisplayMode = (Mirilix.Windows.Tabs.ToolChest.ToolChestItemDisplayMode)Enum.Parse(typeof(ToolChestItemDisplayMode), pNode.SelectSingleNode(KEY_ITEM_MODE).FirstChild.Value, true);

                pToolSetItem.CopyItem = new BBCopyItem(pNode, _toolSet.Context);
                // If the first annotation is a group parent with no nesting built yet, its nested
                // group structure is rebuilt here.
                if (pToolSetItem.CopyItem.Annotations.Count > 0 && pToolSetItem.CopyItem.Annotations[0].IsGroupedParent && ((AnnotationMarkup)pToolSetItem.CopyItem.Annotations[0]).GroupNesting == null)
                {
                    ((AnnotationMarkup)pToolSetItem.CopyItem.Annotations[0]).BuildNestedGroupStructureFromTemp();
                }

                //Load the sequence
                XmlNode seqNode = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE);

                pToolSetItem.Sequence = LoadToolChestSequence(pToolSetItem, seqNode);

                XmlNode actionNode = pNode.SelectSingleNode(KEY_ITEM_ACTION);

                pToolSetItem.Action = LoadToolChestAction(pToolSetItem, actionNode);

                //Can we support this version or not
                if (pNode.Attributes != null)
                {
                    XmlNode versionNode = pNode.Attributes.GetNamedItem(KEY_ITEM_VERSION);
                    float versionValue;
                    // A missing or non-numeric Version attribute is treated as 1.0.
                    if (versionNode == null || !float.TryParse(versionNode.Value, NumberStyles.Float, PDFUtil.NFI, out versionValue))
                    {
                        //backfill toolset item version
                        pToolSetItem.Version = 1.0f;
                    }
                    else
                    {
                        pToolSetItem.Version = versionValue;
                    }

                }

                // The raw inner XML of an item from an unsupported version is kept, so
                // SaveToolSetItem can write it back unchanged.
                if (!pToolSetItem.IsSupportedVersion)
                {
                    pToolSetItem.UnsupportedXML = pNode.InnerXml;
                }

                pToolSetItem.ActivateRedactAnnotations();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing Action element gives a null action. Enabled defaults to true, and text that is
        /// not a boolean throws, which drops the item. The action is bound to the active document
        /// if there is one; otherwise it is reset.
        /// </summary>
        private ToolChestAction LoadToolChestAction(AToolSetItemModel pToolSetItem, XmlNode pNode)
        {
            if (pNode == null)
            {
                return null;
            }

            XmlNode node = pNode.SelectSingleNode(KEY_ITEM_ACTION_ENABLED);
            bool enabled = node != null && node.FirstChild != null ? bool.Parse(node.FirstChild.Value) : true;

            node = pNode.SelectSingleNode(KEY_ITEM_ACTION_ID);
            string actionID = node != null && node.FirstChild != null ? node.FirstChild.Value : null;

            AActionItem actionItem = AActionItem.FromXml(pNode);
            ToolChestAction action = new ToolChestAction(pToolSetItem, actionID, enabled, actionItem);

            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                action.UpdateDocument(context);
            }
            else
            {
                action.Reset();
            }

            return action;
        }

        /// <summary>
        /// Style is required; every other field has a default: empty prefix and suffix, start 1,
        /// increment 1, Document reset mode and renumber on. For example, a node with only Style
        /// set builds a sequence that starts at 1 and counts up by 1. Parse failures throw and drop
        /// the item.
        /// </summary>
        private ToolChestSequence LoadToolChestSequence(AToolSetItemModel pToolSetItem, XmlNode pNode)
        {
            if (pNode == null)
            {
                return null;
            }

            var node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_ENABLED);
            bool enabled = node != null && node.FirstChild != null ? bool.Parse(node.FirstChild.Value) : true;

            SequenceStyle style = (SequenceStyle)Enum.Parse(typeof(SequenceStyle), pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_STYLE).FirstChild.Value);

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_PREFIX);
            string prefix = node != null && node.FirstChild != null ? node.FirstChild.Value : string.Empty;

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_SUFFIX);
            string suffix = node != null && node.FirstChild != null ? node.FirstChild.Value : string.Empty;

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_START);
            int start = node != null && node.FirstChild != null ? int.Parse(node.FirstChild.Value) : 1;

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_INCREMENT);
            int increment = node != null && node.FirstChild != null ? int.Parse(node.FirstChild.Value) : 1;

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_RESETMODE);
            var resetMode = SequenceResetModeEnum.Document;
            if (node != null && node.FirstChild != null)
            {
                resetMode = (SequenceResetModeEnum)Enum.Parse(typeof(SequenceResetModeEnum), node.FirstChild.Value);
            }

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_RENUMBER);
            bool renumber = node != null && node.FirstChild != null ? bool.Parse(node.FirstChild.Value) : true;

            node = pNode.SelectSingleNode(KEY_ITEM_SEQUENCE_ID);
            string seqID = node != null && node.FirstChild != null ? node.FirstChild.Value : null;

            var sequence = new ToolChestSequence(pToolSetItem, seqID, enabled, style, prefix, suffix, resetMode, start, increment, renumber);

            DocumentContext context = Redline.Core.ActiveDocumentContext;

            if (context != null)
            {
                sequence.UpdateDocument(context);
            }
            else
            {
                sequence.Reset();
            }

            return sequence;
        }

        /// <summary>
        /// Saves only when the set is loaded, dirty and owned by this user, and returns true only
        /// after the copy succeeds. The finally block runs after every early return too, so pUnlock
        /// releases a lockable set even when nothing was written.
        /// </summary>
        public override bool Save(bool pUnlock, bool pPromptUser, string pSaveAsName = null)
        {
            if (Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    if (!_lockedByMe || !_isDirty || _loadStatus != ToolSetLoadStatus.Success)
                    {
                        return false;
                    }

                    //Check the lock from this file
                    if (!CheckLockFile(true, true))
                    {
                        return false;
                    }

                    if (!IsLockedByMe)
                    {
                        _toolSet.ToolSetManager.MessageManager?.DoErrorMessage(string.Format(CoreLoc.Translated.StrCannotSaveYouDoNotHaveALockOnTheToolSet, _toolSet.Title).Replace("\\n", "\r\n"));
                        return false;
                    }

                    //Ask for save
                    if (_lockable && pPromptUser)
                    {
                        DialogQuestion msg = new DialogQuestion();
                        msg.SetupQuestion(CoreLoc.Translated.StrSaveToolSet, string.Format(CoreLoc.Translated.StrToolSetHasUnsavedChangesWouldYouLikeToSave, _toolSet.Title), DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (msg.ShowDialog(Redline.Core.ParentWindow) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return false;
                        }
                    }                   
                   
                    //save to temp file                  
                    string tempFile = SaveToTempFile(pSaveAsName);

                    //move to mine                  
                    string destFile = pSaveAsName != null ? pSaveAsName : _toolSet.FullPath;

                    // Writing to a temporary file first means a failed serialization never leaves
                    // a half-written destination file.
                    File.Copy(tempFile, destFile, true);

                    // Records the new write time so the next UpdateTimeStamp does not treat this
                    // save as an outside change.
                    _timeStamp = File.GetLastWriteTimeUtc(destFile).Ticks;

                    _isDirty = false;

                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch
                    {
                        //Ignore           
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // Errors are reported and shown to the user, and the method returns false.
                    PDFUtil.Report.Err(ex, "Error Saving Tool Set " + pSaveAsName);
                    _toolSet.ToolSetManager.MessageManager?.DoErrorMessage(ex.Message + "\r\n" + string.Format(CoreLoc.Translated.StrFormatCannotSave, _toolSet.Title));
                }
                finally
                {
                    if (pUnlock && _lockable)
                    {
                        //Unlock file
                        ProcessLock(false, false);
                        _toolSet.NotifyIsLockedUpdated();
                    }

                    Monitor.Exit(_syncRoot);
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the file at a free path in the product-year Temp folder and creates the target
        /// and temp folders if needed. Name clashes are solved by adding a counter: with "Set.btx"
        /// taken, it tries "Set 0.btx", then "Set 1.btx", and so on.
        /// </summary>
        private string SaveToTempFile(string pSaveAsPath = null)
        {
            var savingPath = pSaveAsPath ?? _toolSet.FullPath;

            var path = Path.GetDirectoryName(savingPath);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            //Create temp file
            var tempFilePath = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Temp");
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }
            tempFilePath = Path.Combine(tempFilePath, Path.GetFileName(savingPath));

            int suffixNumber = 0;
            while (File.Exists(tempFilePath))
            {
                tempFilePath = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Temp", Path.GetFileNameWithoutExtension(savingPath) + " " + suffixNumber++ + Path.GetExtension(savingPath));
            }

            // A hidden set may hold only its header in memory, so copying the existing file keeps
            // its items intact.
            if (!_toolSet.ShowToolSet && File.Exists(_toolSet.FullPath))
            {
                //Don't need to actually save this file
                File.Copy(_toolSet.FullPath, tempFilePath);
                return tempFilePath;
            }

            // The writer and its stream are closed at the end of SaveToolSet, or here when it
            // throws.
            using (var xmlTextWriter = new System.Xml.XmlTextWriter(new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8))
            {
                SaveToolSet(xmlTextWriter);
            }

            return tempFilePath;
        }

        /// <summary>
        /// Serializes into memory and returns the text. SaveToolSet closes the writer, and ToArray
        /// still works on the closed stream.
        /// </summary>
        internal string SaveToXmlString()
        {
            MemoryStream memoryStream = new MemoryStream();

            var xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);

            SaveToolSet(xmlTextWriter);

            return Encoding.UTF8.GetString(memoryStream.ToArray());
        }

        /// <summary>
        /// Writes the header, the optional cloud id and scale, and then every item, and closes the
        /// writer when done. The title is encoded the same way it is decoded on load.
        /// </summary>
        private void SaveToolSet(System.Xml.XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            pXmlTextWriter.Indentation = 2;
            pXmlTextWriter.WriteStartDocument();

            pXmlTextWriter.WriteStartElement(KEY_TOOLSETHEADER);
            pXmlTextWriter.WriteAttributeString(TOOLSET_VERSION, TOOLSET_VERSION_VALUE.ToString(PDFUtil.NFI));

            pXmlTextWriter.WriteElementString(KEY_TITLE, PDFUtil.ByteArrayToZippedHexString(Encoding.UTF8.GetBytes(_toolSet.Title)));

            Guid guid = _toolSet.CloudGuid;
            if (guid != default(Guid))
            {
                pXmlTextWriter.WriteElementString(KEY_TOOLSETCLOUDID, _toolSet.CloudGuid.ToString());
            }

            if (_toolSet.MeasureScale != null)
            {
                pXmlTextWriter.WriteElementString(KEY_DO_SCALE, _toolSet.EnableMarkupScale ? "true" : "false");
                pXmlTextWriter.WriteElementString(KEY_BASELINE_SCALE, _toolSet.MeasureScale.DisplayRatio);
            }

            SaveToolSetItems(pXmlTextWriter);

            pXmlTextWriter.WriteEndElement();
            pXmlTextWriter.WriteEndDocument();
            pXmlTextWriter.Close();
        }

        private void SaveToolSetItems(XmlTextWriter pXmlTextWriter)
        {
            // Waits up to 8 polls of 250 ms (about 2 seconds) for a load in progress to finish,
            // then writes whatever items the model holds.
            int counter = 8;
            while (LoadStatus == ToolSetLoadStatus.Loading && counter-- > 0)
            {
                Thread.Sleep(250);
            }

            // Holding the monitor while the item collection is enumerated keeps a load from
            // clearing the items mid-write.
            lock (_syncRoot)
            {
                foreach (var action in _toolSet.ToolSetItems)
                {
                    pXmlTextWriter.WriteStartElement(KEY_TOOLCHEST_ITEM_HEADER);

                    SaveToolSetItem(action, pXmlTextWriter);

                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        private void SaveToolSetItem(AToolSetItemModel pToolSetItem, XmlTextWriter pXmlTextWriter)
        {
            // The version attribute has to be written before any child content of the item
            // element.
            pXmlTextWriter.WriteAttributeString(KEY_ITEM_VERSION, pToolSetItem.Version.ToString(PDFUtil.NFI));

            //Save the XML for an unsupported version
            if (!pToolSetItem.IsSupportedVersion)
            {
                // Unsupported items write back the inner XML captured on load, together with the
                // version attribute above.
                pXmlTextWriter.WriteRaw(pToolSetItem.UnsupportedXML);
                return;
            }

            pToolSetItem.CopyItem.SaveCopyItem(pXmlTextWriter);

            pXmlTextWriter.WriteElementString(KEY_ITEM_MODE, pToolSetItem.DisplayMode.ToString());

            SaveToolSetItemSequence(pToolSetItem.Sequence, pXmlTextWriter);

            SaveToolSetItemAction(pToolSetItem.Action, pXmlTextWriter);
        }

        private void SaveToolSetItemAction(ToolChestAction pToolChestAction, XmlTextWriter pXmlTextWriter)
        {
            if (pToolChestAction == null)
            {
                return;
            }

            pXmlTextWriter.WriteStartElement(KEY_ITEM_ACTION);
            // bool.ToString writes "True" or "False", and bool.Parse on load reads either form.
            pXmlTextWriter.WriteElementString(KEY_ITEM_ACTION_ENABLED, pToolChestAction.Enabled.ToString());
            if (pToolChestAction.ID != null)
            {
                pXmlTextWriter.WriteElementString(KEY_ITEM_ACTION_ID, pToolChestAction.ID);
            }

            if (pToolChestAction.ActionItem != null)
            {
                pToolChestAction.ActionItem.Save(pXmlTextWriter);
            }

            pXmlTextWriter.WriteEndElement();
        }

        private void SaveToolSetItemSequence(ToolChestSequence pToolChestSequence, XmlTextWriter pXmlTextWriter)
        {
            if (pToolChestSequence == null)
            {
                return;
            }

            pXmlTextWriter.WriteStartElement(KEY_ITEM_SEQUENCE);
            pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_ENABLED, pToolChestSequence.Enabled.ToString());
            pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_STYLE, pToolChestSequence.Style.ToString());

            // An empty prefix or suffix is left out, and the loader restores it as an empty
            // string.
            if (!string.IsNullOrEmpty(pToolChestSequence.Prefix))
            {
                pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_PREFIX, pToolChestSequence.Prefix);
            }

            if (!string.IsNullOrEmpty(pToolChestSequence.Suffix))
            {
                pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_SUFFIX, pToolChestSequence.Suffix);
            }

            pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_START, pToolChestSequence.Start.ToString());
            pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_INCREMENT, pToolChestSequence.Increment.ToString());
            pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_RESETMODE, pToolChestSequence.ResetMode.ToString());
            pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_RENUMBER, pToolChestSequence.Renumber.ToString());

            if (pToolChestSequence.ID != null)
            {
                pXmlTextWriter.WriteElementString(KEY_ITEM_SEQUENCE_ID, pToolChestSequence.ID);
            }

            pXmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns true when a reload was started or the file was found to be cached. It skips
        /// hidden, cached or not-yet-loaded sets and returns false when the monitor is busy. A
        /// failure to read the file time is reported and marks the set as corrupt.
        /// </summary>
        public override bool UpdateTimeStamp(bool pAsyncLoad = true)
        {
            if (Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    if (!_toolSet.ShowToolSet || _isCached)
                    {
                        return false;
                    }

                    switch (_loadStatus)
                    {
                        case ToolSetLoadStatus.None:
                        case ToolSetLoadStatus.Loading:
                        case ToolSetLoadStatus.Error:
                            return false;
                    }

                    if (_timeStamp == -1)
                    {
                        return false;
                    }

                    long fileTimeStamp;
                    FileResourceManager.FileResourceStatusEnum status;
                    string fullPath = _toolSet.FullPath;
                    bool successTime = FileResourceManager.TryGetLastWriteTimeUtc(fullPath, out fileTimeStamp, out status);
                    if (successTime)
                    {
                        // Finding a cached copy marks the set offline and skips the comparison.
                        if (status == FileResourceManager.FileResourceStatusEnum.Cached)
                        {
                            _isCached = true;
                            return true;
                        }
                    }
                    else
                    {
                        // The throw is caught below and turns into MarkCorrupt.
                        throw new FileNotFoundException(fullPath);
                    }

                    // Check if the date modified is newer than we stored in our copy
                    if (_timeStamp < fileTimeStamp)
                    {
                        if (!pAsyncLoad)
                        {
                            // With pAsyncLoad false the reload runs now, on this thread, while the
                            // monitor is held; ProcessLock relies on this before it takes a lock.
                            Reload();
                        }
                        else
                        {
                            //Update the Tool Set
                            var task = Load(true);
                            if (task != null)
                            {
                                task.Start();
                            }
                        }

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "UpdateTimeStamp Error Loading Tool Set");
                    MarkCorrupt(_toolSet.Title);
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the Error status, which blocks saving, locking and timestamp checks until a forced
        /// reload, and sets the title shown for the set.
        /// </summary>
        internal void MarkCorrupt(string pTitle)
        {
            _loadStatus = ToolSetLoadStatus.Error;
            _toolSet.Title = pTitle;
        }

        public override bool IsCached
        {
            get
            {
                return _isCached;
            }
        }

        /// <summary>
        /// Returns true when the user already owns the lock or has just acquired it. Offline sets,
        /// sets that are not loaded and a busy monitor all return false, with a message in the
        /// first two cases.
        /// </summary>
        public override bool AskForLock()
        {
            if (_isCached)
            {
                _toolSet.ToolSetManager.MessageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrFormatIsOffline, _toolSet.Title));
                return false;
            }

            if (Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    string message = null;
                    DialogMessage.DialogMessageEnum messageType = DialogMessage.DialogMessageEnum.Msg;
                    switch (_loadStatus)
                    {
                        case ToolSetLoadStatus.None:
                            message = CoreLoc.Translated.StrToolSetNotInitalizedTryAgainLater;
                            break;
                        case ToolSetLoadStatus.Loading:
                            message = CoreLoc.Translated.StrToolSetLoadingPleaseTryAgainAfterCompleted;
                            break;
                        case ToolSetLoadStatus.Error:
                            message = CoreLoc.Regional.StrErrorLoadingToolSetCanNotCompleteThisActionAtThisTime;
                            messageType = DialogMessage.DialogMessageEnum.Err;
                            break;
                    }

                    if (message != null)
                    {
                        DialogMessage msg = new DialogMessage(messageType, message);
                        msg.ShowDialog();
                        return false;
                    }

                    if (!IsLockedByMe)
                    {
                        var dlg = new DialogQuestion();
                        dlg.SetupQuestion(CoreLoc.Translated.StrToolSetLock, string.Format(CoreLoc.Translated.StrYouCurrentlyDoNotHaveAlockOn, _toolSet.Title).Replace("\\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (dlg.ShowDialog(Redline.Core.ParentWindow) == System.Windows.Forms.DialogResult.Yes)
                        {
                            // The setter runs ProcessLock, so the value returned reflects whether
                            // the lock was actually acquired.
                            IsLockedByMe = true;
                            return IsLockedByMe;
                        }

                        //User cancelled
                        return false;
                    }

                    return true;
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }

            return false;
        }

        /// <summary>
        /// A cached set is reported as read-only. Otherwise the access result is converted through
        /// its integer value, so the two enums must keep the same numbering.
        /// </summary>
        private BBFileAccessResult LoadFileAccess()
        {
            if (_isCached)
            {
                return BBFileAccessResult.FileReadOnly;
            }

            return (BBFileAccessResult)(int)Mirilix.Utilities.BBFileAccess.GetFileAccess(_toolSet.FullPath);
        }
#region Locking

        public override bool IsLockable
        {
            get
            {
                return _lockable;
            }
        }

        public override bool IsLockedByMe
        {
            get
            {
                return _lockedByMe;
            }
            set
            {
                // Unlocking through this setter saves dirty changes first, because it passes true
                // for saving changes.
                ProcessLock(value, true);
                _toolSet.NotifyIsLockedUpdated();
            }
        }

        /// <summary>
        /// Recomputes whether the set can be locked and, if asked, who owns it. It returns false
        /// when the set is not loaded, or when pShowErrors is set and the file cannot be written;
        /// in that case ownership is not updated.
        /// </summary>
        protected bool CheckLockFile(bool pProcessLocked, bool pShowErrors)
        {
            lock (_syncRoot)
            {
                // Until a load succeeds, the set counts as lockable but not owned, so editing and
                // saving stay blocked.
                if (_loadStatus != ToolSetLoadStatus.Success)
                {
                    _lockable = true;
                    _lockedByMe = false;
                    _toolSet.NotifyIsLockedUpdated();
                    return false;
                }

                //Check the access to the dir
                var status = LoadFileAccess();
                if (status == BBFileAccessResult.Success)
                {
                    // An accessible set in the preferences folder is never locked; later it counts
                    // as owned without any lock file.
                    _lockable = !Win32Util.ComparePaths(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetDirectoryName(_toolSet.FullPath));
                }
                else
                {
                    _lockable = true;
                }

                if (pShowErrors)
                {
                    switch (status)
                    {
                        case BBFileAccessResult.Success:
                            break;
                        case BBFileAccessResult.DirNotFound:
                            _toolSet.ToolSetManager.MessageManager?.DoErrorMessage(string.Format(CoreLoc.Translated.StrFormatDirectoryNotFound, _toolSet.FilePath));
                            return false;
                        case BBFileAccessResult.Fail:
                            _toolSet.ToolSetManager.MessageManager?.DoErrorMessage(string.Format(CoreLoc.Translated.StrFormatAccessDenied, _toolSet.Title));
                            return false;
                        case BBFileAccessResult.FileReadOnly:
                            _toolSet.ToolSetManager.MessageManager?.DoErrorMessage(string.Format(ReadOnlyErrorMessage, _toolSet.Title));
                            return false;
                        case BBFileAccessResult.Timeout:
                            _toolSet.ToolSetManager.MessageManager?.DoErrorMessage(string.Format(CoreLoc.Translated.StrFormatUnknownAccess, _toolSet.Title));
                            return false;
                    }
                }


                if (pProcessLocked)
                {
                    if (_lockable)
                    {
                        _lockedByMe = _toolSetLock.IsMyLock();
                    }
                    else
                    {
                        _lockedByMe = true;
                    }
                    _toolSet.NotifyIsLockedUpdated();
                }

                return true;
            }
        }

        /// <summary>
        /// Acquires or releases the lock, acting only when the set is lockable and loaded. Returns
        /// true whenever a change was attempted, even if it failed; returns false when nothing
        /// needed to change or the monitor was busy.
        /// </summary>
        protected bool ProcessLock(bool pLock, bool pSaveChanges)
        {
            if (Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    if (_lockable && _loadStatus == ToolSetLoadStatus.Success)
                    {
                        //No change
                        if (_lockedByMe == pLock)
                        {
                            return false;
                        }

                        if (_lockedByMe)
                        {
                            //Unlock this file
                            if (pSaveChanges && _isDirty)
                            {
                                // Save needs ownership, which still holds at this point, so dirty
                                // edits are written before the lock is released.
                                Save(false, false);
                            }

                            if (_toolSetLock.Unlock())
                            {
                                _lockedByMe = false;
                            }
                        }
                        else
                        {
                            //Lock file, but check your assumptions first
                            UpdateTimeStamp(false);

                            // Errors are shown here. Ownership is then taken from the result of
                            // Lock, not from the lock file check.
                            if (CheckLockFile(false, true))
                            {
                                _lockedByMe = _toolSetLock.Lock();
                            }
                            else
                            {
                                _lockedByMe = false;
                            }

                        }

                        return true;
                    }
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }

            return false;
        }

        /// <summary>
        /// Format string for the read-only error; for cached sets it uses the offline message
        /// instead.
        /// </summary>
        protected string ReadOnlyErrorMessage
        {
            get
            {
                if (_isCached)
                {
                    return CoreLoc.Translated.StrFormatIsOffline;
                }

                return CoreLoc.Translated.StrFormatIsReadOnly;
            }
        }
#endregion
    }
}
