/*
 * An input interaction used while following another Studio session attendee. It paints a
 * "Following" label with the followed attendee's name in the lower left of the canvas, plus four
 * arrows aimed at that attendee's cursor. Mouse-down, key and 3D device input end the follow mode:
 * each handler switches to the default interaction and passes the same event on to it. Reset stops
 * following through Self, which must be set from outside for anything to be painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using Mirilix.Revu.Model.Core;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.View.Input
{
    using PDF = DradeZa;
    /// <summary>
    /// Follows another attendee of a Studio session.
    /// </summary>
    public class StudioFollow : AInteraction
    {
        #region Constructors

        /// <summary>
        /// Pads the label text inside its background on every side and doubles as the corner radius
        /// of the rounded background.
        /// </summary>
        private const int TEXT_MARGIN = 4;
        /// <summary>
        /// Gap between the label background and the left and bottom edges of the canvas.
        /// </summary>
        private const int RECTANGLE_MARGIN = 16;

        /// <summary>
        /// The current attendee, if we are in a Studio session
        /// </summary>
        public StudioSessionAttendee.MyAttendee Self { get; set; }

        /// <summary>Constructor for StudioFollow</summary>
        public StudioFollow(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }
        #endregion Constructors


        /// <summary>
        /// Determines if an action is permitted based on an input action and security flags.
        /// </summary>
        /// <param name="pDocSecurityFlags">Security flags to check.</param>
        /// <returns>True/False - Indicates whether this action is permitted if it requires input and security flags.</returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Returns true for any flags, so document security never keeps this interaction from
            // starting.
            return true;
        }

        #region IInteraction Members

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            // Passing null ends following; this is skipped when Self is null, so Reset then
            // changes nothing beyond the base reset.
            if (Self != null)
                Self.TryFollow(null);
        }

        #region Properties

        /// <summary>
        /// Entering this interaction keeps the current view mode instead of switching to 3D.
        /// </summary>
        protected override bool SwitchTo3DModeOnEnter
        {
            get { return false; }
        }

        #endregion Properties

        #region Events

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Order matters: CurrentInteraction is read after SetDefaultInteraction, so the click
            // goes to the new default interaction rather than being lost.
            InputManager.SetDefaultInteraction();
            InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseDownMiddle(MouseEventArgs e, Annotation pAnnotation)
        {
            InputManager.SetDefaultInteraction();
            InputManager.CurrentInteraction.MouseDownMiddle(e, pAnnotation);
        }

        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            InputManager.SetDefaultInteraction();
            InputManager.CurrentInteraction.MouseDownRight(e, pAnnotation);
        }

        public override Boolean KeyDown(KeyEventArgs e)
        {
            InputManager.SetDefaultInteraction();
            // Whether the key was handled is whatever the default interaction reports.
            return InputManager.CurrentInteraction.KeyDown(e);
        }

        public override void On3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
        {
            InputManager.SetDefaultInteraction();
            InputManager.CurrentInteraction.On3DSensorInput(pX, pY, pZ, pRX, pRY, pRZ);
        }

        public override void On3DButtonDown(int pButton)
        {
            InputManager.SetDefaultInteraction();
            InputManager.CurrentInteraction.On3DButtonDown(pButton);
        }
        #endregion Events

        #endregion IInteraction Members

        #region Implementation

        /// <summary>
        /// Must be implemented in order to paint.
        /// </summary>
        /// <param name="pDocumentCanvas">DocumentCanvas to paint.</param>
        /// <param name="pGraphics">Graphics object to paint to.</param>
        public override void Paint(DocumentCanvas pDocumentCanvas, PDF.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            // With no follow target the name stays null and nothing at all is painted below.
            string name = null;
            if (Self != null && Self.FollowTarget != null)
            {
                name = Self.FollowTarget.Name;
            }

            Point cursorPosition = Point.Empty;
            if (Self != null && Self.FollowTarget != null)
            {
                // The position is in PDF coordinates and is converted to screen space later; a
                // position of exactly (0,0) equals Point.Empty and counts as none, so arrows are
                // skipped.
                cursorPosition = new Point(Self.FollowTarget.CursorPosition.X, Self.FollowTarget.CursorPosition.Y);
            }

            if (!String.IsNullOrEmpty(name))
            {
                string text = CoreLoc.Translated.StrFollowing + " " + name;
                PDFGraphicsTypes.IBBFont followingFont = pGraphics.PDFGraphicsFactory.CreateFont(Revu.Application.RevuControl.Font.FontFamily.Name, Revu.Application.RevuControl.Font.Size);
                BBSizeF textSize = followingFont.MeasureText(text);

                BBSize textBackgroundSize = new BBSize(Convert.ToInt32(textSize.Width), Convert.ToInt32(textSize.Height));
                // Anchored to the canvas bottom: for a canvas 600 high and text 14 high, Y = 600 -
                // 16 - 14 - 8 = 562 and height 22, so the box ends 16 pixels above the bottom,
                // starting 16 from the left.
                BBRectangle textBackground = new BBRectangle(StudioFollow.RECTANGLE_MARGIN, pDocumentCanvas.Height - StudioFollow.RECTANGLE_MARGIN - textBackgroundSize.Height - TEXT_MARGIN * 2, textBackgroundSize.Width + TEXT_MARGIN * 2, textBackgroundSize.Height + TEXT_MARGIN * 2);
                // Alpha 192 of 255 makes the dark background partly see-through.
                PDFGraphicsTypes.IPDFBrush fillBrush = pGraphics.CreateBrush(BBColor.FromArgb(192, SystemColors.ControlDarkDark.ToBBColor()));
                pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPathRoundedRectangle(textBackground, TEXT_MARGIN);
                pGraphics.FillPath(fillBrush, path);
                path.Dispose();
                fillBrush.Dispose();

                // The text box is the background inset by TEXT_MARGIN, with the measured text
                // size.
                BBRectangle textRectangle = new BBRectangle(textBackground.X + TEXT_MARGIN, textBackground.Y + TEXT_MARGIN, textBackgroundSize.Width, textBackgroundSize.Height);
                fillBrush = pGraphics.CreateBrush(PDFColors.White);
                pGraphics.DrawString(text, followingFont, fillBrush, textRectangle, true, false);
                followingFont.Dispose();
                fillBrush.Dispose();

                if (!cursorPosition.IsEmpty)
                {
                    BBPoint transformedPoint = pDocumentCanvas.PDFToScreen(cursorPosition.ToBB());

                    // find the screen location of the user and arrow point at it.
                    pGraphics.TranslateTransform(transformedPoint.X, transformedPoint.Y);

                    // A triangle with its base at y = -16 and its tip at (0, -4), pointing at the
                    // translated origin and stopping 4 pixels short of the cursor.
                    var crawPath = pGraphics.CreateGraphicsPath();
                    crawPath.AddLines(new[]
                    {
                        new BBPoint(-5, -16),
                        new BBPoint(5, -16),
                        new BBPoint(0, -4)
                    });
                    crawPath.CloseFigure();

                    var brush = pGraphics.CreateBrush(BBColor.FromArgb(192, BBColor.BB_ORANGE));
                    var pen = pGraphics.CreatePen(PDFColors.Black);

                    // Each pass draws the arrow and turns the transform a quarter turn, giving
                    // arrows above, right, below and left of the cursor.
                    for (int i = 0; i < 4; i++)
                    {
                        pGraphics.FillPath(brush, crawPath);
                        pGraphics.DrawPath(pen, crawPath);
                        pGraphics.RotateTransform(90);
                    }

                    brush.Dispose();
                    pen.Dispose();
                    // Clears the translation and the rotations so later painting on this graphics
                    // object is not shifted.
                    pGraphics.ResetTransform();
                    crawPath.Dispose();
                }
            }
        }

        #endregion Implementation
    }
}
