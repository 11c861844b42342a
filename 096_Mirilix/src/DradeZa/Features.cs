using System;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.User;
using DradeZa.Annotations;
using Mirilix.Core.Utilities;

using Mirilix.Windows.Utilities.UI.Support;
using Keys = System.Windows.Forms.Keys;

namespace DradeZa
{
    /// <summary>
    /// Features this component adds on top of what the framework registers.
    /// </summary>
    public class Features : Mirilix.Framework.User.AFeatures
	{
	    #region Constants
        public const string EditCopy = "Edit.Copy";
	    #endregion


        internal Features(FeatureManager pFeatureManager) : base(pFeatureManager)
        {
            RegisterFeatures(pFeatureManager);
        }//end constructor




		/// <summary>
        /// Registers everything this dll adds
        /// </summary>
        private void RegisterFeatures(FeatureManager pFeatureManager)
        {
            // Both Ctrl+C and Ctrl+Insert are bound to the same copy handler.
            pFeatureManager.Register(Features.EditCopy, Properties.Resources.StrFeatureCopy, Properties.Resources.copy, new EventHandler(delegate (object sender, EventArgs e) { Copy(); }),
                new Keys[] { Keys.Control | Keys.C, Keys.Control | Keys.Insert });
        }//end method



        /// <summary>
        /// Either edits text or performs copy
        /// </summary>
        public bool Copy()
        {
            if (Mirilix.Framework.Redline.Core.TextManager.IsTextSelected())
            {
                Mirilix.Framework.Redline.Core.TextManager.CopyText();
                return true;
            }//end if

            return false;
        }//end method


    }//end class
}//end namespace
