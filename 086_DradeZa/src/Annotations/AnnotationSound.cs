using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Annotations
{
   /// <summary>
   ///     Sounds are rectangular markups displayed according to the icon type.  Speech is rendered in Adobe, all other icon types display the paperclip icon in Adobe.
   /// </summary>
   public class AnnotationSound : AnnotationMarkup
   {
      #region Constructors
      /// <summary>
      /// Adds no behaviour of its own. Both constructors pass to AnnotationMarkup, one with a
      /// dictionary and one with only the page.
      /// </summary>
      internal AnnotationSound(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
      {
      }

      internal AnnotationSound(Page pParent) : base(pParent)
      {
      }
      #endregion
   }
}
