using System;
using System.Diagnostics;
using System.Threading.Tasks;
using SelviDex.Toolchest;
using Mirilix.Windows.Tabs.ToolChest2.BTX;
using static Mirilix.Windows.Tabs.ToolChest.ToolChestView;

namespace Mirilix.Windows.Tabs.ToolChest2.BTA
{
    /// <summary>
    /// The source of a cloud (BTA) tool set: its document in the signed-in account's tool set
    /// exchange, named by the set's FilePath (the document id). Loading finds the document and
    /// hands its handle to the model, which watches it for changes made elsewhere; saving commits
    /// the model's state to the document. Exchange documents are merged, not locked, so the set is
    /// always editable by its account.
    /// </summary>
    public class ToolSetFileSourceBTA : AToolSetFileSource
    {
        public const string KEY_EXT = ".bta";

        private readonly ToolSetModelBTA _toolSet;
        private ToolSetLoadStatus _loadStatus;
        private TimeSpan _loadTime;
        private bool _isDirty;

        public ToolSetFileSourceBTA(AToolSetModel pToolSet, bool pNewToolset = false)
        {
            _toolSet = pToolSet as ToolSetModelBTA;
            _loadStatus = ToolSetLoadStatus.None;
            _isDirty = pNewToolset;
        }

        /// <summary>
        /// The source of a copy of the set, in the same load state: the copy shares the set's
        /// document.
        /// </summary>
        internal ToolSetFileSourceBTA CloneWithToolSet(AToolSetModel pToolSet)
        {
            return new ToolSetFileSourceBTA(pToolSet)
            {
                _loadStatus = _loadStatus,
                _loadTime = _loadTime,
                _isDirty = _isDirty
            };
        }

        public override TimeSpan LoadTime => _loadTime;

        /// <summary>
        /// The document is read from the exchange, with no file to open.
        /// </summary>
        public override TimeSpan FileOpenTime => TimeSpan.Zero;

        public override bool IsDirty => _isDirty;

        public override void SetDirty()
        {
            if (_loadStatus == ToolSetLoadStatus.Success)
            {
                _isDirty = true;
            }
        }

        public override void ResetDirty()
        {
            if (_loadStatus == ToolSetLoadStatus.Success)
            {
                _isDirty = false;
            }
        }

        public override string Extension => KEY_EXT;

        public override ToolSetLoadStatus LoadStatus => _loadStatus;

        /// <summary>
        /// Returns null when there is nothing to do, otherwise an unstarted task that the caller
        /// must Start. A loaded set reloads only when forced; a failed one only when forced.
        /// </summary>
        public override Task Load(bool pForceReload = false)
        {
            switch (_loadStatus)
            {
                case ToolSetLoadStatus.Loading:
                    return null;
                case ToolSetLoadStatus.Error:
                case ToolSetLoadStatus.Success:
                    if (!pForceReload)
                    {
                        return null;
                    }
                    break;
            }

            return new Task(() =>
            {
                if (_loadStatus == ToolSetLoadStatus.Loading || _toolSet == null)
                {
                    return;
                }

                _loadStatus = ToolSetLoadStatus.Loading;
                var stopwatch = Stopwatch.StartNew();
                try
                {
                    var exchange = Revu.Application.ToolSetManager?.ToolSetExchange;
                    var handle = exchange?.ToolSetCollection().Find(DocumentId.TryFromString(_toolSet.FilePath)).GetAwaiter().GetResult();
                    if (handle == null)
                    {
                        _loadStatus = ToolSetLoadStatus.Error;
                    }
                    else
                    {
                        _toolSet.SetHandleAndLoad(handle).GetAwaiter().GetResult();
                        _isDirty = false;
                        _loadStatus = ToolSetLoadStatus.Success;
                    }
                }
                catch (Exception e)
                {
                    ToolSetModelBTA.LogError("Could not load toolset", e);
                    _loadStatus = ToolSetLoadStatus.Error;
                }
                _loadTime = stopwatch.Elapsed;
                _toolSet.ToolSetManager?.DoLoadComplete(_toolSet);
            });
        }

        /// <summary>
        /// Commits the set's state to its document. With a save-as name the set is written to that
        /// .btx file instead.
        /// </summary>
        public override bool Save(bool pUnlock, bool pPromptUser, string pSaveAsName = null)
        {
            if (_toolSet == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(pSaveAsName))
            {
                return new ToolSetFileSourceBTX(_toolSet, true).Save(false, false, pSaveAsName);
            }

            if (_loadStatus != ToolSetLoadStatus.Success)
            {
                return false;
            }

            try
            {
                _toolSet.Commit();
                _isDirty = false;
                return true;
            }
            catch (Exception e)
            {
                ToolSetModelBTA.LogError("Could not save toolset", e);
                _toolSet.Reset();
                return false;
            }
        }

        /// <summary>
        /// The model watches its document and reloads on changes made elsewhere, so there is no
        /// time stamp to compare: nothing is reported as changed.
        /// </summary>
        public override bool UpdateTimeStamp(bool pAsyncLoad = true)
        {
            return false;
        }

        /// <summary>
        /// The exchange keeps its documents in its own storage; there is no offline copy.
        /// </summary>
        public override bool IsCached => false;

        public override bool AskForLock()
        {
            return true;
        }

        public override bool IsLockable => false;

        public override bool IsLockedByMe
        {
            get => true;
            set { }
        }
    }
}
