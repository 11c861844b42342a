using Mirilix.Framework.View.Input;
using Mirilix.Windows.Tabs.ToolChest;

namespace Mirilix.Windows.Tabs.ToolChest2.BTX
{
    /// <summary>
    /// An item of a .btx tool set. Its copy item, display mode, version, action and sequence are
    /// held here and written by the set's file source when the set is saved; an item of a
    /// version this program does not read keeps its XML as it was (UnsupportedXML) so that saving
    /// writes it back unchanged.
    /// </summary>
    public class ToolSetItemModelBTX : AToolSetItemModel
    {
        private readonly ToolSetModelBTX _toolSet;
        private ToolChestItemDisplayMode _displayMode;
        private float _version;
        private BBCopyItem _copyItem;
        private ToolChestSequence _sequence;
        private ToolChestAction _action;
        private string _unsupportedXML;

        /// <summary>
        /// A non-empty name overrides the copy item's own name. The file source makes its items
        /// with no copy item and fills them from the file.
        /// </summary>
        public ToolSetItemModelBTX(ToolSetModelBTX pToolSet, BBCopyItem pCopyItem, string pName) : base(pToolSet)
        {
            _toolSet = pToolSet;
            _displayMode = ToolChestItemDisplayMode.drawing;
            _version = 1f;
            _copyItem = pCopyItem;
            if (_copyItem != null && !string.IsNullOrEmpty(pName))
            {
                _copyItem.Name = pName;
            }
        }

        public override ToolChestItemDisplayMode DisplayMode
        {
            get => _displayMode;
            set
            {
                if (_displayMode != value)
                {
                    _displayMode = value;
                    _toolSet.SetDirty();
                    RaisePropertyChanged(nameof(DisplayMode));
                }
            }
        }

        public override float Version
        {
            get => _version;
            set
            {
                if (_version != value)
                {
                    _version = value;
                    _toolSet.SetDirty();
                    RaisePropertyChanged(nameof(Version));
                }
            }
        }

        public override BBCopyItem CopyItem
        {
            get => _copyItem;
            set
            {
                if (_copyItem != value)
                {
                    _copyItem = value;
                    _toolSet.SetDirty();
                    RaisePropertyChanged(nameof(CopyItem));
                }
            }
        }

        internal override ToolChestSequence Sequence
        {
            get => _sequence;
            set
            {
                if (_sequence != value)
                {
                    _sequence = value;
                    _toolSet.SetDirty();
                    RaisePropertyChanged(nameof(Sequence));
                }
            }
        }

        internal override ToolChestAction Action
        {
            get => _action;
            set
            {
                if (_action != value)
                {
                    _action = value;
                    _toolSet.SetDirty();
                    RaisePropertyChanged(nameof(Action));
                }
            }
        }

        internal override string UnsupportedXML
        {
            get => _unsupportedXML;
            set => _unsupportedXML = value;
        }
    }
}
