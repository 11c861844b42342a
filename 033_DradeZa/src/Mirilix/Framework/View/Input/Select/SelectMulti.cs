using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using System.Collections.Generic;

namespace Mirilix.Framework.View.Input.Select
{
   /// <summary>
   /// SelectMulti is used to multi select some Markups. 
   /// </summary>
   public class SelectMulti : SelectRectangle
   {
      #region fields

      /// <summary>
      /// How the Interaction was started, True-> Select, False-> Default
      /// </summary>
      bool m_bIsSelectMode;

      #endregion fields

      #region constructors

      /// <summary>
      /// Creates a new SelectMulti object
      /// </summary>
      /// <param name="pKey">Interaction key</param>
      /// <param name="pIsSelectMode">True if key is Select</param>
      public SelectMulti( string pKey, bool pIsSelectMode ) : base( pKey ) 
      {
         this.m_bIsSelectMode = pIsSelectMode;

         // Rectangle completion is handled by this class itself through the event the base class
         // raises.
         OnSelectRectangle += SelectRectangleHandler;
      }

      /// <summary>
      /// Action for OnSelectRectangle
      /// </summary>
      /// <param name="pRectangle"></param>
      /// <param name="pIsWindowsSelection"></param>
      void SelectRectangleHandler(RectangleF pRectangle, bool pIsWindowsSelection)
      {
         DocumentCanvas lCanvas = this.ActiveDocumentCanvas;
         DocumentContext lContext = lCanvas.DocumentContext;
         if (lContext != null)
         {
            // Refresh is suspended so clearing and selecting many markups repaints once, and it is
            // always resumed in finally even if selection throws.
            Redline.Core.DoSuspendRefresh();
            try
            {
               // The single active annotation is cleared first so a multi selection does not leave
               // one markup active as well.
               lContext.ActiveAnnotation = null;

               Page page = lContext.ActivePage;
               if (page != null)
               {
                  List<Annotation> selectList = new List<Annotation>();
                  RectangleF pdfSelect = lCanvas.ScreenToPDF(pRectangle);

                  float markupFraction = PreferenceKeg.MarkupDimFraction;

                  foreach (Annotation markup in page.AnnotationsWithRemote)
                  {
                     if (markup is AnnotationMarkup && !markup.Hidden && !markup.NoView)
                     {
                        // Filtered markups can be selected only while dimming is on, the same rule
                        // the popup drawing uses for visibility.
                        if (!markup.Filtered || markupFraction > 0)
                        {
                           RectangleF annotRect = lContext.GetAnnotationRect(markup);

                           // A window selection picks any markup that touches the rectangle;
                           // otherwise a markup must lie wholly inside it.
                           if (!pIsWindowsSelection && pdfSelect.Contains(annotRect))
                           {
                              selectList.Add(markup);
                           }
                           else if (pIsWindowsSelection
                              && pdfSelect.IntersectsWith(annotRect))
                           {
                              selectList.Add(markup);
                           }
                        }
                     }
                  }

                  lContext.SelectAnnotations(selectList);
               }
            }
            finally
            {
               Redline.Core.DoResumeRefresh();
            }
         }

         // When switching tools from Multiselect we should resotre DefaultInteraction
         if (m_bIsSelectMode != true)
            Redline.Core.InputManager.SetDefaultInteraction(false);

      }

      #endregion constructors

      #region overrides

      /// <summary>
      /// Starts selection rectangle, Uses Router to send to original Owner
      /// </summary>
      /// <param name="e"></param>
      /// <param name="pAnnotation"></param>
      public override void MouseDownLeft( MouseEventArgs e,
         Annotation pAnnotation )
      {
         // The container gets the click first; when it handles it, no selection rectangle is
         // started.
         if( Redline.Core.Container.ProcessMouseDownLeft( e, null ) )
            return;

         if( pAnnotation == null )
         {
            base.MouseDownLeft( e, pAnnotation );
            return;
         }

         // Clicks on an annotation go to the normal handler for that annotation rather than
         // starting a rectangle.
         BypassMouseDownLeft( e, pAnnotation );
      }

      /// <summary>
      /// Draws selection rectangwle, Uses Router to send to original Owner
      /// </summary>
      /// <param name="e"></param>
      /// <param name="pAnnotation"></param>
      public override void MouseMoveLeft( MouseEventArgs e,
        Annotation pAnnotation )
      {
         if( Redline.Core.Container.ProcessMouseMoveLeft( e, null ) )
            return;

         // Once a rectangle drag is under way, moves and releases keep going to it even over
         // annotations.
         if( pAnnotation == null || m_bGettingRectangle )
         {
            base.MouseMoveLeft( e, pAnnotation );
            return;
         }

         BypassMouseMoveLeft( e, pAnnotation );
      }

      /// <summary>
      /// Completes selection rectange, Uses Router to send to original Owner
      /// </summary>
      /// <param name="e"></param>
      /// <param name="pAnnotation"></param>
      public override void MouseUpLeft( MouseEventArgs e,
         Annotation pAnnotation )
      {
         if( Redline.Core.Container.ProcessMouseUpLeft( e, null ) )
            return;

         if( pAnnotation == null || m_bGettingRectangle )
         {
            base.MouseUpLeft( e, pAnnotation );
            return;
         }

         BypassMouseUpLeft( e, pAnnotation );
      }

      /// <summary>
      /// SingleClick behaviour
      /// </summary>
      /// <param name="e">Message from SingleClick</param>
      /// <returns>True if handled</returns>
      public override bool SingleClick( MouseEventArgs e )
      {
         // When in mode Select
         if( m_bIsSelectMode )
            return true;           //consume the event

         return base.SingleClick( e );
      }

      /// <summary>
      /// Cursor of select tool
      /// </summary>
      public override Cursor Cursor
      {
         get
         {
            return Cursors.Arrow;
         }
      }

      /// <summary>
      /// Supports right button
      /// </summary>
      protected override bool SupportRightButton
      {
         get
         {
            return m_bIsSelectMode == false;
         }
      }


      /// <summary>
      /// Accepts a click onto an annotation
      /// </summary>
      public override bool AllowAnnotationSelection
      {
         get
         {
            return m_bIsSelectMode == true;
         }
      }

      /// <summary>
      /// This interaction is not currently supporting shift select
      /// </summary>
      public override bool SupportSHIFT
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Tool tip message
      /// </summary>
      public override string Message
      {
         get
         {
            return Mirilix.Properties.Resources.StrSelectMultiMarkupMsg;
         }
      }

      #endregion overrides
   }
}
