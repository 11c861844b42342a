using System;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Actions;
using DradeZa.JavaScript;

using Draw = System.Drawing;

namespace Mirilix.Framework.View.MarkupButtons
{
    /// <summary>
    /// Allows someone to define a set of buttons that appear on screen when
    ///  the cursor is over a markup.  Allowing for things like the up arrow on a 
    ///  reply link.  Or the paper symbol on an Attachment
    /// </summary>
    public abstract class AMarkupButton
    {
        #region Public Abstract

        /// <summary>
        /// Returns true if this is a valid Button for the given markup.
        ///  
        /// This should be as simple a method as possible.  Complex validation 
        ///  should wait to shortcircut in the execute method.
        /// </summary>
        /// <param name="pAnnMarkup"></param>
        /// <remarks>
        ///  Since this function is checked so frequently we need to be super
        ///  efficient.  This is the simple if/else if here (similar case statements
        ///  are produced automatically) as opposed to having the system
        ///  instanciate a bunch of these things and see if they are valid.
        /// </remarks>
        public abstract bool IsSupported(AnnotationMarkup pAnnMarkup);

        /// <summary>
        /// The Cursor that goes with this type of button.
        /// </summary>
        public abstract System.Windows.Forms.Cursor Cursor { get; }

        /// <summary>
        /// The Method that is called when a button is executed.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pAnnMarkup"></param>
        public abstract void Execute(DocumentCanvas pDocumentCanvas, AnnotationMarkup pAnnMarkup);
        #endregion

        #region Virtual Methods

        /// <summary>
        /// Return the Text of the Tooltip for this specific annotation and button.  
        ///  null if there isn't one.
        /// </summary>
        public virtual string GetToolTip(AnnotationMarkup pAnnMarkup)
        {
            return null;
        }

        /// <summary>
        ///  If you would like your button to paint something differently when there is
        ///  a hover you can do it in this method.
        /// </summary>
        public virtual void Paint(APDFGraphics pGraphics, IPDFPen pOutlinePen, BBRectangleF pBoundingBox)
        {
        }
#endregion
    }

    /// <summary>
    /// A MarkupButton Created specificaly for the BSIButton to demonstrate how our
    /// button system is supposed to work.
    /// </summary>
    public class MarkupButtonAction:AMarkupButton
    {
        /// <summary>
        /// We poll AAction off of the MUP and let the Action Base class handle these
        ///  validations.
        /// </summary>
        public override bool IsSupported(AnnotationMarkup pAnnMarkup)
        {
            return pAnnMarkup.Action != null;
        }

        /// <summary>
        /// Use the hyperlink cursor to indicate what sort of action this is.
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get { return Mirilix.Framework.View.Input.AInteraction.CURSOR_HYPERLINK; }
        }

        /// <summary>
        /// Run the action.  This version delegates the work to the action System.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pAnnMarkup"></param>
        public override void Execute(DocumentCanvas pDocumentCanvas, AnnotationMarkup pAnnMarkup)
        {
            BSIActionItem bsiActionItem = pAnnMarkup.Action;
            AAction action = bsiActionItem.AAction;

            // Passing null and false hands the action to the core action system with no other
            // arguments.
            Redline.Core.DoAction(action, null, false);
        }

        /// <summary>
        /// Returns the description of a given action for the use in a toolTip.
        /// </summary>
        public override string GetToolTip(AnnotationMarkup pAnnMarkup)
        {
            // Action is assumed non-null, as checked by IsSupported. A null inner AAction gives no
            // tooltip.
            var actionItem = pAnnMarkup.Action;
            var action = actionItem.AAction;
            return action != null ? action.TextDescription : null;
        }

        /// <summary>
        /// If you feel the need you could paint something on your button such as a 
        /// Left arrow to indicated where this thing is going, or use an altenative
        /// method of showing the tooltip.
        /// </summary>
        public override void Paint(APDFGraphics pGraphics, IPDFPen pOutlinePen, BBRectangleF pBoundingBox)
        {
            //this is a demonstration button
            // this will paint a bolt of lightning to indicate a generic action.  Most buttons would not paint
            //  a custom paint specialized for the individual type.
            
            PDFSmoothingMode mode = pGraphics.SmoothingMode;
            // The caller's smoothing mode is saved here and restored at the end, so later drawing
            // is unchanged.
            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

            //Draw the lightning bolt.
            using (IPDFBrush brush = pGraphics.CreateBrush(PDFColors.Yellow))
            using (var polyLine = new DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI(DradeZa.Util.WinGraphicUtil.BuildLightning(pBoundingBox)))
            {
                // The fill comes first, so the outline stroke is drawn on top of it.
                pGraphics.FillPath(brush, polyLine);
                //Draw the outline using the provided pen.
                pGraphics.DrawPath(pOutlinePen, polyLine);
            }
            // No try/finally protects this, so if drawing throws, the graphics object keeps
            // anti-aliasing on.
            pGraphics.SmoothingMode = mode;
        }
    }
}
