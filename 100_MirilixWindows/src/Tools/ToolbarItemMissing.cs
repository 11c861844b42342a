/*
 * Placeholder entry for a key with no matching item: it keeps the key under the "None" category,
 * shows the localized missing text, and builds nothing.
 */
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tools
{
   public class ToolbarItemMissing : AToolbarItem
   {
       #region Construction
       internal ToolbarItemMissing (string pKey)
           : base ("None", pKey)
       {

       }
       #endregion


       #region Methods
       internal override ToolStripItem Build (Toolbar pToolbar)
       {
           // Returning null means no strip item is created for this entry.
           return null;
       }
       #endregion


       #region Properties
       internal override string Text
       {
           get { return CoreLoc.Translated.StrMissing; }
       }
       #endregion
   }
}
