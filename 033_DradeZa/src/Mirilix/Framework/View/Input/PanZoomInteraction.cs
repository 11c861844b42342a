using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Content;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Framework.View.Controls;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Fonts.RichText.Renderers;

namespace Mirilix.Framework.View.Input
{
   /// <summary>
   /// The PanZoomInteraction is useful as a base class for creating new
   /// interactions. The default behavior for this interaction is to allow 
   /// the user to Pan or Zoom the document.
   /// </summary>
   public class PanZoomInteraction : AInteraction
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="pKey">Unique indentifier for the interaction</param>
      public PanZoomInteraction(string pKey) : base(pKey) { }
      #region overrides

      /// <inheritdoc />
      public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
      {
         // Pan and zoom change nothing in the document, so every security flag combination is
         // allowed.
         return true;
      }

      /// <inheritdoc />
      internal override bool AllowHyperlinksInPDF
      {
         get { return true; }
      }
      /// <summary>
      /// Touch input is turned into mouse input only while a markup is being drawn, so the markup
      /// tools get the mouse events they expect; otherwise touch keeps its own pan and zoom
      /// handling.
      /// </summary>
      public override bool RedirectTouchToMouse 
      { 
         get 
         {
            if( Redline.Core.InputManager.CurrentInputAnnotation != null )
            {
               return true;
            }

            return false; 
         }
      }

      #endregion overrides
   }
}
