using Mirilix.Framework.View.Input;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// An item of a tool set, as the tool chest's actions and sequences and the add interaction
    /// see it: either an item of the newer tool set models (AToolSetItemModel) or of the older
    /// tool chest views (ToolChest.ToolChestItem).
    /// </summary>
    public interface IToolSetItemModel
    {
        IToolSetModel ToolSetModel { get; }

        BBCopyItem CopyItem { get; }

        bool ActionEnabled { get; }

        void Refresh(bool pRefreshParent);
    }
}
