using DradeZa.Actions;

namespace Mirilix.Windows.Dialogs.Actions
{
    /// <summary>
    /// Go-to item for a page of the document the action sits in: the actions dialog offers it as a
    /// jump within the file, with the path fixed as relative.
    /// </summary>
    internal class ActionGoToItem : ActionGoToRItem
    {
        public ActionGoToItem(ActionGoTo pActionGoTo)
            : base(pActionGoTo)
        {
        }
    }
}
