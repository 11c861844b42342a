using System;
using DradeZa.Measurement;
using Mirilix.Framework.View.Input;
using Mirilix.Windows.Tabs.ToolChest;

namespace Mirilix.Windows.Tabs.ToolChest2.BTX
{
    /// <summary>
    /// A tool set kept in a .btx file. Its file source (ToolSetFileSourceBTX) fills the title,
    /// version, cloud id and baseline scale when it loads the file and writes them back when it
    /// saves; an edit made here marks the set dirty (the file source ignores that while it is
    /// still loading).
    /// </summary>
    public class ToolSetModelBTX : AToolSetModel
    {
        private double _version;
        private Guid _cloudGuid;
        private string _title;
        private bool _enableMarkupScale;
        private Measure _measureScale;

        public ToolSetModelBTX(ToolSetManager pToolSetManager, string pTitle, string pPath, ToolSetParams pParams)
            : base(pToolSetManager, pPath, pParams)
        {
            _title = pTitle;
        }

        public override bool IsCloudToolSet => false;

        public override double Version
        {
            get => _version;
            set
            {
                if (_version != value)
                {
                    _version = value;
                    SetDirty();
                    RaisePropertyChanged(nameof(Version));
                }
            }
        }

        public override Guid CloudGuid
        {
            get => _cloudGuid;
            internal set
            {
                if (_cloudGuid != value)
                {
                    _cloudGuid = value;
                    SetDirty();
                }
            }
        }

        public override string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    SetDirty();
                    RaisePropertyChanged(nameof(Title));
                    RaisePropertyChanged(nameof(TitleAndStatus));
                }
            }
        }

        public override bool EnableMarkupScale
        {
            get => _enableMarkupScale;
            set
            {
                if (_enableMarkupScale != value)
                {
                    _enableMarkupScale = value;
                    SetDirty();
                    RaisePropertyChanged(nameof(EnableMarkupScale));
                }
            }
        }

        /// <summary>
        /// The stored measure itself is returned, so the file source can fill the one it has just
        /// assigned.
        /// </summary>
        public override Measure MeasureScale
        {
            get => _measureScale;
            set
            {
                if (_measureScale != value)
                {
                    _measureScale = value;
                    SetDirty();
                    RaisePropertyChanged(nameof(MeasureScale));
                }
            }
        }

        /// <summary>
        /// A measure turns scaling on with its ratio; null clears the scale and turns scaling off.
        /// </summary>
        public override void SetScaleMeasure(Measure pMeasure)
        {
            _measureScale = pMeasure;
            _enableMarkupScale = pMeasure != null;
            SetDirty();
            RaisePropertyChanged(nameof(MeasureScale));
            RaisePropertyChanged(nameof(EnableMarkupScale));
        }

        internal override AToolSetItemModel CreateToolSetItemModel(BBCopyItem pCopyItem, string pName = null)
        {
            return new ToolSetItemModelBTX(this, pCopyItem, pName);
        }

        /// <summary>
        /// The copy reads the same file: it gets its own file source when it is first loaded.
        /// </summary>
        internal override AToolSetModel Clone()
        {
            return new ToolSetModelBTX(ToolSetManager, Title, FilePath, new ToolSetParams(this));
        }
    }
}
