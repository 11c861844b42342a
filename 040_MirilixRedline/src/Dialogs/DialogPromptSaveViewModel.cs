namespace Mirilix.Redline.Dialogs
{
    /// <summary>
    /// The files and choices of the save prompt shown before unsaved documents are closed, and the
    /// choice the user made there.
    /// </summary>
    public class DialogPromptSaveViewModel
    {
        public enum DialogAction
        {
            Save,
            NoSave,
            Cancel
        }

        public DialogPromptSaveViewModel(string[] pFiles, bool pClosing, bool pDisallowCancel = false)
        {
            Files = pFiles;
            Closing = pClosing;
            DisallowCancel = pDisallowCancel;
            ReturnValue = DialogAction.Cancel;
        }

        /// <summary>
        /// The unsaved files, by path or stored identifier.
        /// </summary>
        public string[] Files { get; private set; }

        /// <summary>
        /// Whether the prompt comes as the program closes.
        /// </summary>
        public bool Closing { get; private set; }

        /// <summary>
        /// Whether the prompt offers no Cancel.
        /// </summary>
        public bool DisallowCancel { get; private set; }

        /// <summary>
        /// The user's choice; Cancel until the prompt is answered.
        /// </summary>
        public DialogAction ReturnValue { get; set; }
    }
}
