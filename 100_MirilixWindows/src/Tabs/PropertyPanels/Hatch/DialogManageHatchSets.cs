using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
    /// <summary>
    /// The hatch set manager's hatch pattern sets (.bhx files) in the sets dialog.
    /// </summary>
    public class DialogManageHatchSets : DialogManageSets<HatchSetManager, HatchSet>
    {
        public DialogManageHatchSets(HatchSetManager pHatchSetManager, IShowMessage pMessageManager)
            : base(pHatchSetManager, pMessageManager, CoreLoc.Translated.StrManageHatchPatternSets, CoreLoc.Translated.StrAddHatchPatternSet, CoreLoc.Translated.StrHatchPatternsSets, ".bhx")
        {
        }

        protected override ListViewItem CreateItem(HatchSet pSet)
        {
            return new HatchSetItem(pSet);
        }

        protected override HatchSet GetSet(ListViewItem pItem)
        {
            return (pItem as HatchSetItem)?.HatchSet;
        }

        protected override void SetHidden(HatchSet pSet, bool pHidden)
        {
            pSet.Hidden = pHidden;
        }

        protected override HatchSet ImportSet(string pFileName)
        {
            return _manager.ImportSet(pFileName, false) ? _manager.FindHatchSetByPath(Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pFileName))) : null;
        }

        protected override void DeleteSet(HatchSet pSet)
        {
            _manager.DeleteSet(pSet);
        }

        protected override void MoveUp(HatchSet pSet)
        {
            _manager.MoveUp(pSet);
        }

        protected override void MoveDown(HatchSet pSet)
        {
            _manager.MoveDown(pSet);
        }
    }
}
