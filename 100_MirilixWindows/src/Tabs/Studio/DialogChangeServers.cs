using System;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Tells the user that a link or invitation points at another Studio server than the one signed in to.
    /// Asked as a question, it closes with DialogResult.Yes when the user agrees to switch to the new server;
    /// otherwise it only informs, with an OK button.
    /// </summary>
    public class DialogChangeServers : DialogQuestion
    {
        public DialogChangeServers(string pNewServer, string pCurrentServer, bool pAskToSwitch)
        {
            SetupQuestion(Properties.Resources.StrSwitchServers,
                String.Format(CoreLoc.Translated.DialogChangeServers_Message, pNewServer, pCurrentServer),
                pAskToSwitch ? DialogQuestionEnum.Yes_No : DialogQuestionEnum.OK);
        }
    }
}
