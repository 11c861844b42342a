/*
 * Wraps a CameraDropDownControl in a ToolStripDropDown so a camera preview can pop up from a tool
 * strip. Opening starts the live preview. The inner control's capture event closes the drop-down.
 * The closing handler then decides whether the snapshot survives, disposes the inner control and
 * raises this class's own OnImageCaptured with the image, or null, and the device name. The inner
 * control is created only in the constructor and is disposed and cleared on the first close.
 */
namespace Mirilix.Utilities.GUI.DropDown {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Mirilix.Utilities.DirectShow;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.Properties;

   /// <summary>
   ///    A dropdown to take snapshots from a camera.  
   /// </summary>
   public class CameraDropDown : ToolStripDropDown {
      //---Members---

      // UI
      private CameraDropDownControl _control;

      // other
      private bool _keepImageOnClose;

      //---Constructor---
      public CameraDropDown() {
         Renderer = ColorUtil.BB_RENDERER;

         Padding = new Padding( 5 );
         Margin = new Padding( 5 );

         // SetupControl
         this._control = new CameraDropDownControl();
         // The inner control raises this only from its Keep button; closing here is what gets the
         // snapshot delivered, through OnDropDownClosing.
         this._control.OnImageCaptured += this.OnControlImageCaptured;
         this._control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
         this._control.ForeColor = Color.Black;
         // The control is wrapped in a ToolStripControlHost because a drop-down holds
         // ToolStripItems, not plain controls.
         this.Items.Add( new ToolStripControlHost( this._control ) );

         Opened += this.OnDropDownOpened;
         Closing += this.OnDropDownClosing;
      }

      //---Properties---

      public DirectShowCamera.CameraResolution Resolution {
         get { return this._control.Resolution; }
         set { this._control.Resolution = value; }
      }

      public bool FlipOnPortrait {
         set { this._control.FlipOnPortrait = value; }
      }

      public String CameraDeviceName {
         get { return this._control.CameraDeviceName; }
         set { this._control.CameraDeviceName = value; }
      }

      /// <summary>
      ///    Inicates whether the image should be persisted when the drop down closes.
      /// </summary>
      public bool KeepImageOnClose {
         get { return this._keepImageOnClose; }
         set { this._keepImageOnClose = value; }
      }

      //---Events---
      public event CameraImageCaptured OnImageCaptured;

      //---Private Methods---
      private void OnControlImageCaptured( Image pImage, String pDeviceName ) {
         // Close() gives CloseReason.CloseCalled, which is the one close reason that keeps the
         // snapshot regardless of KeepImageOnClose.
         this.Close();
      }

      private void OnDropDownOpened( object pSender, EventArgs pE ) {
         this._control.StartPreview();
      }

      private void OnDropDownClosing( object pSender, ToolStripDropDownClosingEventArgs pE ) {

         // Removing the host item detaches the control from the drop-down before it is disposed
         // below.
         this.Items.Clear();

         Image capturedImage = this._control.CapturedImage;
         // Any close other than Close(), such as a click outside or Escape, disposes the snapshot
         // unless KeepImageOnClose is set, and listeners then receive null.
         if (pE.CloseReason != ToolStripDropDownCloseReason.CloseCalled) {
            if (!this._keepImageOnClose) {
               if (null != capturedImage) {
                  capturedImage.Dispose();
                  capturedImage = null;
               }
            }
         }
         // The name and the image are read before disposal, because the control's Dispose disposes
         // the live view that holds the name and clears the snapshot view's image.
         String camDevName = this._control.CameraDeviceName;

         this._control.Dispose();
         this._control = null;

         // A handler that receives a non-null image becomes its only holder here, since the
         // control referencing it has just been disposed.
         if (null != this.OnImageCaptured) {
            this.OnImageCaptured( capturedImage, camDevName );
         }
      }
   }
}
