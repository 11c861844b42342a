/*
 * Lets the user take one snapshot from a DirectShow camera, using a live preview panel, a picture
 * box for the frozen frame and four CameraToolButtons that are painted rather than hosted as child
 * controls. The buttons sit at offsets from a base point. That point is centred horizontally on
 * the live view and vertically in the band between the live view's bottom and the button area's
 * bottom, and the mouse and paint overrides pass the same point to every button. The State setter
 * switches between Preview and Snapshot by toggling button and view visibility and starting or
 * stopping the preview. Keep raises OnImageCaptured with the picture box's image; Discard disposes
 * that image and returns to Preview.
 */
namespace Mirilix.Utilities.GUI.DropDown {
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   using Mirilix.Utilities.DirectShow;
   using Mirilix.Utilities.GUI.Support;
   using Mirilix.Utilities.Properties;

   public class CameraDropDownControl : UserControl {
      //---Members---

      // UI 
      private DirectShowCameraPreviewPanel _liveView;
      private PictureBox _snapshotView;
      private Label _buttonArea;

      private CameraToolButtonList _buttons;

      // state
      private SnapshotState _snapshotState;

      // components
      private IContainer components;

      //---Constructor---
      public CameraDropDownControl() {
         _buttons = new CameraToolButtonList();

         InitializeComponent();

         _buttonArea.ForeColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;

         // Offsets are relative to the base point used in the mouse and paint handlers; -32,-32
         // with a 64x64 size centres the snapshot button on it.
         _buttons.Add(
               new CameraToolButton {
                  ButtonType = CameraToolButtonType.Snapshot,
                  Icon = Resources.CameraSnapshot,
                  Offset = new Point( -32, -32 ),
                  Width = 64,
                  Height = 64,
                  Visible = true,
                  Parent = this
               }
         );

         // Keep spans base.X-105 to base.X-5 and Discard spans base.X+5 to base.X+105, leaving a
         // 10-pixel gap around the centre. Both are 30 high and vertically centred, and they start
         // hidden because they only act on a taken snapshot.
         _buttons.Add(
               new CameraToolButton {
                  ButtonType = CameraToolButtonType.Keep,
                  Text = Resources.CameraKeep,
                  Offset = new Point( -( 5 + 100 ), -15 ),
                  Width = 100,
                  Height = 30,
                  Visible = false,
                  Parent = this
               }
         );

         _buttons.Add(
               new CameraToolButton {
                  ButtonType = CameraToolButtonType.Discard,
                  Text = Resources.CameraDiscard,
                  Offset = new Point( 5, -15 ),
                  Width = 100,
                  Height = 30,
                  Visible = false,
                  Parent = this
               }
         );

         // The offset cancels the base point's X, so the left edge lands 32 pixels from the live
         // view's left side; for example, width 640 gives 320 - 320 + 32 = 32. It reads _liveView,
         // so it must follow InitializeComponent, and the width is taken only once, here. The
         // button is shown only when more than one camera device exists.
         _buttons.Add(
               new CameraToolButton {
                  ButtonType = CameraToolButtonType.NextCamera,
                  Icon = Resources.CameraNext,
                  Offset = new Point( -this._liveView.Width / 2 + 32, -32 ),
                  Width = 64,
                  Height = 64,
                  Visible = ( DirectShowCamera.CameraDeviceCount > 1 ),
                  Parent = this
               }
         );
      }

      //---Properties---

      public DirectShowCamera.CameraResolution Resolution {
         get { return this._liveView.Resolution; }
         set { this._liveView.Resolution = value; }
      }

      public bool FlipOnPortrait {
         set { this._liveView.FlipOnPortrait = value; }
      }

      public String CameraDeviceName {
         get { return this._liveView.CameraDeviceName; }
         set { this._liveView.CameraDeviceName = value; }
      }

      /// <summary>
      /// Returns the same Image object the snapshot view holds, which is null until a snapshot is
      /// taken and again after Discard.
      /// </summary>
      public Image CapturedImage {
         get { return this._snapshotView.Image; }
      }

      public void StartPreview() {
         this._liveView.StartPreview();
      }

      public void StopPreview() {
         this._liveView.StopPreview();
      }

      //---Private Methods---
      private void OnControlLoad( object pSender, EventArgs pE ) {
      }

      //---Events---
      public event CameraImageCaptured OnImageCaptured;

      /// <summary>
      /// No setter runs at construction: the field starts at Preview, the enum's zero value, and
      /// the constructor's initial button visibility matches that state.
      /// </summary>
      private SnapshotState State {
         get { return this._snapshotState; }
         set {
            this._snapshotState = value;
            switch (this._snapshotState) {
               case SnapshotState.Preview:
                  this._buttons[CameraToolButtonType.Snapshot].Visible = true;
                  this._buttons[CameraToolButtonType.Discard].Visible = false;
                  this._buttons[CameraToolButtonType.Keep].Visible = false;
                  // NextCamera is re-shown only when several cameras exist, following the same
                  // rule as the constructor.
                  if (DirectShowCamera.CameraDeviceCount > 1) {
                     this._buttons[CameraToolButtonType.NextCamera].Visible = true;
                  }

                  this._snapshotView.Visible = false;
                  this._liveView.Visible = true;
                  this._liveView.StartPreview();
                  break;

               case SnapshotState.Snapshot:
                  if (this._buttons[CameraToolButtonType.NextCamera].Visible) {
                     this.AutoSize = false;
                     this._buttons[CameraToolButtonType.NextCamera].Visible = false;
                  }
                  
                  this._liveView.StopPreview();
                  this._liveView.Visible = false;
                  this._snapshotView.Visible = true;

                  this._buttons[CameraToolButtonType.Snapshot].Visible = false;
                  this._buttons[CameraToolButtonType.Discard].Visible = true;
                  this._buttons[CameraToolButtonType.Keep].Visible = true;
                  break;

               default:
                  break;
            }
            // Buttons are drawn in OnPaint rather than being child controls, so a repaint is
            // needed for any visibility change to appear.
            this.Invalidate();
         }
      }

      protected override void OnMouseMove( MouseEventArgs pE ) {
         base.OnMouseMove( pE );
         foreach (CameraToolButton buttonDesc in this._buttons) {
            // Every button receives the move, hidden ones included, so hover state keeps tracking;
            // only visible buttons are painted.
            buttonDesc.MouseMove( pE, new Point( this._liveView.Width / 2, this._liveView.Bottom + ( this._buttonArea.Bottom - this._liveView.Bottom ) / 2 ) );
         }
      }

      protected override void OnMouseUp( MouseEventArgs pE ) {
         base.OnMouseUp( pE );
         foreach (CameraToolButton buttonDesc in this._buttons) {
            buttonDesc.MouseUp( pE, new Point( this._liveView.Width / 2, this._liveView.Bottom + ( this._buttonArea.Bottom - this._liveView.Bottom) / 2 ) );
         }
      }

      protected override void OnMouseDown( MouseEventArgs pE ) {
         base.OnMouseDown( pE );
         foreach (CameraToolButton buttonDesc in this._buttons) {
            // MouseDown reports a hit only for a visible button containing the point; the first
            // hit is handled and the loop breaks, so two overlapping buttons never both fire.
            if (buttonDesc.MouseDown( pE, new Point( this._liveView.Width / 2, this._liveView.Bottom + ( this._buttonArea.Bottom - this._liveView.Bottom) / 2 ) )) {
               switch (buttonDesc.ButtonType) {
                  case CameraToolButtonType.Snapshot:
                     // A frame is taken only from Preview; TakeSnapshot's image becomes the
                     // picture box's image and therefore CapturedImage.
                     if (this.State == SnapshotState.Preview) {
                        this._snapshotView.Image = this._liveView.TakeSnapshot();
                        this.State = SnapshotState.Snapshot;
                     }

                     break;

                  case CameraToolButtonType.Keep:
                     // Keep leaves the state and the image untouched. What happens next is up to
                     // the handler, such as CameraDropDown closing itself, and nothing happens
                     // when no one listens.
                     if (null != this.OnImageCaptured) {
                        this.OnImageCaptured( this._snapshotView.Image, this._liveView.CameraDeviceName );
                     }

                     break;

                  case CameraToolButtonType.Discard:
                     // The image is detached from the picture box before disposal so the box never
                     // holds a disposed image; a null image is skipped.
                     Image oldImage = this._snapshotView.Image;
                     this._snapshotView.Image = null;
                     if (null != oldImage) {
                        oldImage.Dispose();
                     }

                     this.State = SnapshotState.Preview;
                     break;

                  case CameraToolButtonType.NextCamera:
                     // Switching camera leaves the state at Preview, since this button is visible
                     // only in that state.
                     this._liveView.NextCamera();
                     break;

                  default:
                     break;
               }
               break;
            }
         }
      }

      protected override void OnPaint( PaintEventArgs pE ) {
         base.OnPaint( pE );
         foreach (CameraToolButton toolButton in this._buttons) {
            // Buttons draw on top of whatever base.OnPaint drew, using the same base point as the
            // mouse handlers so hit areas and drawn areas match.
            toolButton.Paint( pE, new Point( this._liveView.Width / 2, this._liveView.Bottom + ( this._buttonArea.Bottom - this._liveView.Bottom ) / 2 ) );
         }
      }

      protected override void Dispose( bool pDisposing ) {
         // The preview is stopped before its panel is disposed, and the snapshot view's reference
         // to the captured image is cleared, since CameraDropDown may still hand that image to its
         // listeners.
         this._liveView.StopPreview();
         this._liveView.Dispose();
         this._snapshotView.Image = null;
         if (null != this._snapshotView) {
            this._snapshotView.Dispose();
         }

         if (pDisposing && null != this.components) {
            this.components.Dispose();
         }
         base.Dispose( pDisposing );
      }

      //---Initalizing Control---
      /// <summary>
      ///    NOTE: Designer support
      /// Init Components
      /// </summary>
      private void InitializeComponent() {
         ComponentResourceManager resources = new ComponentResourceManager( typeof( CameraDropDownControl ) );
         this._snapshotView = new PictureBox();
         this._buttonArea = new Label();
         this._liveView = new DirectShowCameraPreviewPanel();
         ( (ISupportInitialize)( this._snapshotView ) ).BeginInit();
         this.SuspendLayout();
         // 
         // _SnapshotView
         // 
         resources.ApplyResources( this._snapshotView, "_SnapshotView" );
         this._snapshotView.BackColor = Color.Black;
         this._snapshotView.Name = "_SnapshotView";
         this._snapshotView.TabStop = false;
         // 
         // _ButtonArea
         // 
         resources.ApplyResources( this._buttonArea, "_ButtonArea" );
         this._buttonArea.Name = "_ButtonArea";
         // 
         // _LiveView
         // 
         resources.ApplyResources( this._liveView, "_LiveView" );
         this._liveView.BackColor = Color.Black;
         this._liveView.CameraDeviceName = "";
         this._liveView.Name = "_LiveView";
         this._liveView.Resolution = DirectShowCamera.CameraResolution.Low;
         // 
         // CameraDropDownControl
         // 
         resources.ApplyResources( this, "$this" );
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Controls.Add( this._buttonArea );
         this.Controls.Add( this._liveView );
         this.Controls.Add( this._snapshotView );
         this.Name = "CameraDropDownControl";
         this.Load += this.OnControlLoad;
         ( (ISupportInitialize)( this._snapshotView ) ).EndInit();
         this.ResumeLayout( false );
         this.PerformLayout();

      }

      //---Internals---

      // <summary>
      //    Snapshot State
      /// </summary>
      private enum SnapshotState {
         /// <summary>
         /// Preview is the zero value and therefore the state a new control starts in.
         /// </summary>
         Preview,
         Snapshot
      }
   }
}
