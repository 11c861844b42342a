using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Windows.Utilities.UI.DropDown;

namespace Mirilix.Utilities.GUI.DropDown
{
   /// <summary>
   /// A palette dropdown hosting one ColorDropDownControl. Buttons attached through the static API
   /// share one static tracker, and each click builds a new dropdown from that button's stored
   /// options.
   /// </summary>
   public class ColorDropDown : ToolStripDropDown
   {
      /// <summary> An event that gets fired when the user selects a color from the dropdown. </summary>
      public event ColorDropDownControl.ColorHandler OnSelection = null;

      /// <summary> An event that gets fired just before the dropdown opens so the callbak can
      /// change the custom colors (if allowed) without hitting the persistant sources. </summary>
      public event HandlerColorDropDown OnProcessOpening = null;

      /// <summary> An event that fires to request the client to enter the "eye dropper" mode.
      /// When done, they should call SetActiveColor to change the current color. </summary>
      public static event ColorDropDownControl.GetColorHandler OnGetColor = null;

      /// <summary> Delegate used for notifications about the dropdown itself. </summary>
      public delegate void HandlerColorDropDown(ColorDropDown pSender);

      /// <summary> A class to hold the state of attached buttons. </summary>
      private class ButtonOptions
      {
         /// <summary>
         /// Holds the options recorded for one attached button so that every click can rebuild a
         /// dropdown with the same settings.
         /// </summary>
         private Button iButton = null;
         private bool iTransparentAllowed = false;
         private bool iCustomAllowed = false;
         private bool iEyeDropperDAllowed = false;
         private Color[] iColors = null;
         private ColorDropDownControl.ColorHandler iOnSelection = null;

         /// <summary> A constructor that is initialized to all all the fields. </summary>
         public ButtonOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, 
            bool pEyeDropperDAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
         {
            this.iButton = pButton;
            this.iTransparentAllowed = pTransparentAllowed;
            this.iCustomAllowed = pCustomAllowed;
            this.iEyeDropperDAllowed = pEyeDropperDAllowed;
            this.iColors = pColors;
            this.iOnSelection = pOnSelection;
         }

         /// <summary> Gets the buttonassociated with this tracker. </summary>
         public Button Button
         {
            get { return this.iButton; }
         }

         /// <summary> If true, allow the color to be set to transparent. </summary> 
         public bool TransparentAllowed
         {
            get { return this.iTransparentAllowed; }
            set { this.iTransparentAllowed = value; }
         }

         /// <summary> If true, allow the user to set custom colors. </summary> 
         public bool CustomAllowed2
         {
            get { return this.iCustomAllowed; }
            set { this.iCustomAllowed = value; }
         }

         /// <summary> If true, allow the user to use the eye-dropper to get color. </summary> 
         public bool EyeDropperAllowed2
         {
            get { return this.iEyeDropperDAllowed; }
            set { this.iEyeDropperDAllowed = value; }
         }

         /// <summary> If not null, this is the set of row 1 colors to show. </summary> 
         public Color[] Colors
         {
            get { return this.iColors; }
            set { this.iColors = value; }
         }

         /// <summary> If not null, this event is called when a value is selectec.</summary> 
         public ColorDropDownControl.ColorHandler OnSelection
         {
            get { return this.iOnSelection; }
         }
      }

      // Key to the dictionary is the associated button.
      private static Dictionary<Button, ButtonOptions> iButtonTracker = new Dictionary<Button, ButtonOptions>();

      /// <summary> The last dropdown built by the static helpers. </summary>
      private static ColorDropDown iHelperDropDown = null;

      /// <summary> Internal reference to the associated Pressed button. </summary>
      private Button iPressedButton = null;

      /// <summary>
      /// When set, this per-instance callback takes priority and the instance OnSelection event is
      /// not raised.
      /// </summary>
      private ColorDropDownControl.ColorHandler iOnSelection = null;

      private ColorDropDownControl iControl = null;

      ///////////////////////////////////////////////////////////////////
      // This section of constructors are used when you just want to show a dropdown
      // and be notified when the user selects a color.

      public ColorDropDown()
      {
         // The three constructors share the same setup: host the control, match its background to
         // the renderer's table, and wire the control and open/close events.
         this.Renderer = ColorUtil.BB_RENDERER;

         this.iControl = new ColorDropDownControl(null);
         this.iControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
         this.Items.Add(new ToolStripControlHost(this.iControl));

         this.iControl.OnSelection += this.HandleControlOnSelection;
         this.iControl.OnEyeDrop += this.HandleControlOnEyeDrop;
         this.Opening += this.HandleOnOpening;
         this.Closing += this.HandleOnClosing;
      }

      /// <summary>
      /// Same as the default constructor, but selections go to pOnSelection instead of the
      /// OnSelection event.
      /// </summary>
      public ColorDropDown(ColorDropDownControl.ColorHandler pOnSelection)
      {
         this.Renderer = ColorUtil.BB_RENDERER;

         this.iControl = new ColorDropDownControl(null);
         this.iControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
         this.Items.Add(new ToolStripControlHost(this.iControl));

         this.iOnSelection = pOnSelection;

         this.iControl.OnSelection += this.HandleControlOnSelection;
         this.iControl.OnEyeDrop += this.HandleControlOnEyeDrop;
         this.Opening += this.HandleOnOpening;
         this.Closing += this.HandleOnClosing;
      }

      /// <summary> The main constructor for this dropdown. </summary>
      private ColorDropDown(ButtonOptions pOptions, Color pActiveColor)
      {
         // Each helper call builds a new dropdown, so the one built before is released here.
         if (iHelperDropDown != null)
         {
            iHelperDropDown.Dispose();
         }
         iHelperDropDown = this;

         this.Renderer = ColorUtil.BB_RENDERER;

         // A null Colors array makes the control fall back to its default palette.
         this.iControl = new ColorDropDownControl(pOptions.Colors);
         this.iControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
         this.Items.Add(new ToolStripControlHost(this.iControl));

         this.iPressedButton = pOptions.Button;
         this.iOnSelection = pOptions.OnSelection;

         this.iControl.TransparentAllowed = pOptions.TransparentAllowed;
         this.iControl.CustomAllowed = pOptions.CustomAllowed2;
         this.iControl.EyeDropperAllowed = pOptions.EyeDropperAllowed2;
         // The active color only marks a swatch once UpdateSelection runs during Opening.
         this.iControl.SetActiveColor(pActiveColor);

         this.iControl.OnSelection += this.HandleControlOnSelection;
         this.iControl.OnEyeDrop += this.HandleControlOnEyeDrop;
         this.Opening += this.HandleOnOpening;
         this.Closing += this.HandleOnClosing;
      }

      /// <summary> Called by the control when the user selects a color. </summary> 
      private void HandleControlOnSelection(Color pColor)
      {
         // The dropdown closes first, so both the button update and the callbacks run after the
         // palette is gone.
         this.Close();

         // Update the button color.
         if (this.iPressedButton != null)
         {
            // Choosing the color the button already has returns early, so no callback fires.
            // Without a button, every selection is reported.
            if (pColor == this.iPressedButton.BackColor)
               return;
            this.iPressedButton.BackColor = pColor;
         }

         if (this.iOnSelection != null)
            this.iOnSelection(pColor);
         else if (OnSelection != null)
            OnSelection(pColor);
      }

      /// <summary> Called by the control when the eye dropper button is pressed and we need
      /// to ask the client for the color. </summary>
      private void HandleControlOnEyeDrop()
      {
         // The dropdown closes before the client is asked, so the eye dropper can pick from the
         // screen without the palette in the way.
         this.Close();

         Color color;
         // A false return from the client, or no handler at all, means no color was picked and
         // nothing changes.
         if (OnGetColor != null && OnGetColor(out color))
         {
            // Update the button color.
            if (this.iPressedButton != null)
            {
               // Same rule as a normal selection: a color equal to the button's current one fires
               // no callback.
               if (color == this.iPressedButton.BackColor)
                  return;
               this.iPressedButton.BackColor = color;
            }

            if (this.iOnSelection != null)
               this.iOnSelection(color);
            else if (OnSelection != null)
               OnSelection(color);
         }
      }

      /// <summary> Called just before the dropdown opens. Lets the client adjust the
      /// dropdown and then updates the selection in the control. </summary>
      private void HandleOnOpening(object sender, CancelEventArgs e)
      {
         // The background is reapplied on every open so that a change in the shared color table
         // takes effect.
         this.iControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;

         if (OnProcessOpening != null)
            OnProcessOpening(this);

         // This must run after OnProcessOpening so that custom colors and the active color set by
         // the handler are used for the preselection.
         this.iControl.ProcessOpening();
      }

      /// <summary> Keeps the dropdown open when focus moves back to the form that owns it. </summary>
      private void HandleOnClosing(object sender, ToolStripDropDownClosingEventArgs e)
      {
         // Only a close caused by an application focus change is checked; every other close reason
         // goes ahead.
         if (e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange)
         {
            ToolStripItem owner = this.OwnerItem;
            if (owner != null)
            {
               Form form = owner.GetCurrentParent().FindForm();
               IntPtr foreground = User32.GetForegroundWindow();
               // If the owning form is the foreground window, focus has only returned to that
               // form, so the dropdown stays open.
               if (foreground == form.Handle)
                  e.Cancel = true;
            }
         }
      }

      /// <summary> Gets/Sets if the transparent color is allowed. </summary> 
      public bool TransparentAllowed
      {
         get { return this.iControl.TransparentAllowed; }
         set { this.iControl.TransparentAllowed = value; }
      }

      /// <summary> Gets/Sets if custom colors are allowed. </summary> 
      public bool CustomAllowed
      {
         get { return this.iControl.CustomAllowed; }
         set { this.iControl.CustomAllowed = value; }
      }

      /// <summary> Gets/Sets if the eye dropper tool is allowed. </summary> 
      public bool EyeDropperAllowed
      {
         get { return this.iControl.EyeDropperAllowed; }
         set { this.iControl.EyeDropperAllowed = value; }
      }

      /// <summary> A new API because the old API we had for AttachButton depended
      /// on the value of the button to determine the current value which is no
      /// longer the case with the newer themes. </summary>
      public void SetActiveColor(Color? pColor)
      {
         // The color is only stored here and is matched against the swatches the next time the
         // dropdown opens.
         this.iControl.SetActiveColor(pColor);
      }

      #region Static Button Attachment API

      /// <summary> Creates and attaches the specified color selection dropdown to the button. </summary> 
      public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed,
         bool pEyeDropperAllowed, ColorDropDownControl.ColorHandler pOnSelection)
      {
         AttachButton(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
      }

      /// <summary> Creates and attaches the specified color selection dropdown to the button. </summary> 
      public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed,
         bool pEyeDropperAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
      {
         // Attaching the same button again replaces its stored options.
         ButtonOptions tracker = new ButtonOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
         iButtonTracker[pButton] = tracker;

         pButton.Click -= HandleClick;
         pButton.Click += HandleClick;
         pButton.Disposed -= HandleButtonDisposed;
         pButton.Disposed += HandleButtonDisposed;

         // If transparent is turned off, that is a safe state and we never hear the call back.
         if (pTransparentAllowed)
         {
            // The BackColorChanged handler is added only when transparency is allowed, so the
            // slash image follows later color changes only in that case.
            pButton.BackColorChanged -= HandleBackColorChanged;
            pButton.BackColorChanged += HandleBackColorChanged;

            // Force it to set whatever it got created with.
            SetTransparentButtonStyle(pButton);
         }
      }

      /// <summary> Updates the options for the button but does not change the set of base
      /// colors used. </summary> 
      public static void UpdateButtonOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed,
         bool pEyeDropperAllowed)
      {
         // Buttons that were never attached are ignored silently. The stored color array is kept.
         ButtonOptions tracker;
         iButtonTracker.TryGetValue(pButton, out tracker);
         if (tracker != null)
         {
            tracker.TransparentAllowed = pTransparentAllowed;
            tracker.CustomAllowed2 = pCustomAllowed;
            tracker.EyeDropperAllowed2 = pEyeDropperAllowed;

            if (pTransparentAllowed)
            {
               pButton.BackColorChanged -= HandleBackColorChanged;
               pButton.BackColorChanged += HandleBackColorChanged;
               SetTransparentButtonStyle(pButton);
            }
         }
      }

      /// <summary> Removes the tracker entry of a button that has been disposed. </summary> 
      private static void HandleButtonDisposed(object sender, System.EventArgs e)
      {
         iButtonTracker.Remove((Button)sender);
      }

      /// <summary> Updates the fixed colors for the button. </summary> 
      public static void UpdateButtonColors(Button pButton, Color[] pColors)
      {
         // A null button is ignored here, and so is a button without a tracker entry.
         if (pButton != null)
         {
            ButtonOptions tracker;
            iButtonTracker.TryGetValue(pButton, out tracker);
            if (tracker != null)
            {
               tracker.Colors = pColors;
            }
         }
      }

      /// <summary> Called when the back color of the button changes. </summary> 
      private static void HandleBackColorChanged(object sender, System.EventArgs e)
      {
         Button button = sender as Button;
         SetTransparentButtonStyle(button);
      }

      /// <summary>
      /// One bitmap is shared by all attached buttons and is rebuilt whenever a button of a
      /// different size needs it.
      /// </summary>
      private static Bitmap iCacheImage = null;

      /// <summary> Call back used when the background color of the button changes. </summary> 
      private static void SetTransparentButtonStyle(Button pButton)
      {
         // The comparison uses ToArgb, so any color with the same ARGB value as Transparent
         // counts, including one that is not the named color.
         Color clr = pButton.BackColor;

         // Only the transparent color gets the slash image on the button.
         if (clr.ToArgb() == Color.Transparent.ToArgb())
         {
            int width = pButton.ClientSize.Width;
            int height = pButton.ClientSize.Height;

            // Only rebuild the bitmap if the bounds are changed.
            if (iCacheImage == null || iCacheImage.Width != width || iCacheImage.Height != height)
            {
               iCacheImage = new Bitmap(width, height);
               Graphics g = Graphics.FromImage(iCacheImage);
               g.Clear(Color.Transparent);
               g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
               Pen pen = new Pen(Color.Red, 2f);
               // The red line runs from the top-right corner to the bottom-left corner; on a 20x20
               // client area it goes from (19,0) to (0,19).
               g.DrawLine(pen, width - 1, 0, 0, height - 1);
               pen.Dispose();
               g.Dispose();
            }
            pButton.Image = iCacheImage;

            return;
         }

         // Any color other than transparent removes the slash image.
         pButton.Image = null;
         return;
      }

      /// <summary> Called when the button is clicked and it just leaves it to the
      /// main constructor to handle it from there. </summary> 
      private static void HandleClick(object sender, System.EventArgs e)
      {
         Button button = sender as Button;

         // The indexer throws if the button is not tracked; only buttons registered by
         // AttachButton have this handler.
         ButtonOptions tracker = iButtonTracker[button];

         // The button's current BackColor is used as the preselected color.
         ColorDropDown dd = new ColorDropDown(tracker, button.BackColor);
         // The dropdown opens just below the button's bottom edge.
         dd.Show(button, new Point(0, button.Height));
      }

      #endregion

      #region Show Static APIs

      /// <summary> Shows the dropdown with the specified option and the SelectedEvent will
      /// just flow to where they want it. User should call SetActiveColor to change the current 
      /// active color as we no longer ask where the color is being allocated. </summary>
      public static void Show(Control pControl, Point pLocation, bool pTransparentAllowed, 
         bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, 
         ColorDropDownControl.ColorHandler pOnSelection)
      {
         // No button is attached, so every selection goes straight to pOnSelection.
         ButtonOptions tracker = new ButtonOptions(null, pTransparentAllowed, 
            pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);

         ColorDropDown dropdown = new ColorDropDown(tracker, pActiveColor);
         dropdown.Show(pControl, pLocation);
      }

      /// <summary> Shows the dropdown with the specified option and the SelectedEvent will
      /// just flow to where they want it. User should call SetActiveColor to change the current 
      /// active color as we no longer ask where the color is being allocated. </summary>
      public static void Show(Point pLocation, bool pTransparentAllowed, 
         bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, 
         ColorDropDownControl.ColorHandler pOnSelection)
      {
         ButtonOptions tracker = new ButtonOptions(null, pTransparentAllowed, 
            pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);

         ColorDropDown dropdown = new ColorDropDown(tracker, pActiveColor);
         dropdown.Show(pLocation);
      }

      /// <summary> Shows the dropdown with the specified option and the SelectedEvent will
      /// just flow to where they want it. </summary>
      public static void Show(Button pButton, bool pTransparentAllowed, 
         bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, 
         Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
      {
         // Unlike AttachButton, this opens the dropdown once without registering the button. The
         // pressed button's BackColor is still updated when a color is picked.
         ButtonOptions tracker = new ButtonOptions(pButton, pTransparentAllowed, 
            pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
         ColorDropDown dropdown = new ColorDropDown(tracker, pActiveColor);
         dropdown.Show(pButton, new Point(0, pButton.Height));
      }

      #endregion
   }
}
