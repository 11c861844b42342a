namespace Mirilix.Redline.Dialogs.PagesManagement
{
    /// <summary>
    /// Dialog box for selecting pages from a document to imposition.
    /// </summary>
    public partial class DialogPageImposition : DialogPageManBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogPageImposition"/> class.
        /// </summary>
        public DialogPageImposition()
        {
            ////
            //// Initialize
            ////

            this.InitializeComponent();
        }

        #endregion
    }
}
