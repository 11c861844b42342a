using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    /// <summary>
    /// The line set manager's custom line style sets (.blx files) in the sets dialog.
    /// </summary>
    public class DialogManageLineSets : DialogManageSets<LineSetManager, LineSetCustom>
    {
        public DialogManageLineSets(LineSetManager pLineSetManager, IShowMessage pMessageManager)
            : base(pLineSetManager, pMessageManager, CoreLoc.Translated.StrManageLineSets, CoreLoc.Translated.StrAddLineStyleSet, CoreLoc.Translated.StrLineStyles, ".blx")
        {
        }

        protected override ListViewItem CreateItem(LineSetCustom pSet)
        {
            return new LineSetItem(pSet);
        }

        protected override LineSetCustom GetSet(ListViewItem pItem)
        {
            return (pItem as LineSetItem)?.LineSet as LineSetCustom;
        }

        protected override void SetHidden(LineSetCustom pSet, bool pHidden)
        {
            pSet.Hidden = pHidden;
        }

        protected override LineSetCustom ImportSet(string pFileName)
        {
            return _manager.ImportSet(pFileName, false) ? _manager.FindLineSetByPath(Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pFileName))) : null;
        }

        protected override void DeleteSet(LineSetCustom pSet)
        {
            _manager.DeleteSet(pSet);
        }

        protected override void MoveUp(LineSetCustom pSet)
        {
            _manager.MoveUp(pSet);
        }

        protected override void MoveDown(LineSetCustom pSet)
        {
            _manager.MoveDown(pSet);
        }
    }
}
