using System.Collections.Generic;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;

namespace Mirilix.Framework
{
    /// <summary>
    /// Returns the interaction that the key pKey selects.
    /// </summary>
    public delegate AInteraction HandlerStringRetInteractionMode(string pKey);

    /// <summary>
    /// Reports a page set (BEX file) that was opened, updated, saved or closed.
    /// </summary>
    public delegate void HandlerPageSet(PageSetBEXFile pPageSetBEXFile);

    /// <summary>
    /// Reports a document view, e.g. one to refresh.
    /// </summary>
    public delegate void HandlerDocumentView(DocumentView pDocumentView);

    /// <summary>
    /// Reports a message of the given kind that a dialog would show.
    /// </summary>
    public delegate void HandlerErrMessage(DialogMessage.DialogMessageEnum pMsgType, string pMessage);

    /// <summary>
    /// Hands over the preference panels while the preferences dialog loads them.
    /// </summary>
    public delegate void HandlerPreferencePanelList(List<APreferencePanel> pPreferencePanels);

    /// <summary>
    /// Reports the 3D part that was selected, with all the parts selected now.
    /// </summary>
    public delegate void HandlerAnnotation3DPartSelected(SceneNode part, List<SceneNode> selectedParts);
}
