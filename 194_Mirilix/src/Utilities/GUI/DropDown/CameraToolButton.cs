/*
 * Provides lightweight buttons that a UserControl paints and hit-tests itself instead of hosting
 * child controls. Each CameraToolButton stores an offset and a size. The owner passes a base point
 * to every call, and GetBounds adds the offset to it, so the mouse and paint calls must get the
 * same point for clicks to land where buttons are drawn. Hover changes invalidate Parent so the
 * owner's OnPaint redraws them, which means Parent must be set before any mouse call.
 * CameraToolButtonList finds a button by its type.
 */
namespace Mirilix.Utilities.GUI.DropDown {
   using System;
   using System.Drawing;
   using System.Windows.Forms;

   using Mirilix.Utilities.GUI.Support;

   /// <summary>
   ///    Helper class to hold details about a button
   /// </summary>
   internal class CameraToolButton {
      private static Font _textFont = new Font( FontFamily.GenericSansSerif, 10 );

      /// <summary>
      /// Set by the mouse handlers and read only by Paint to choose the highlighted look.
      /// </summary>
      private bool _isHovered;
      private CameraToolButtonType _buttonType;
      private Point _offset;
      private int _width;
      private int _height;
      private bool _visible;
      private UserControl _parent;
      private Image _icon;
      private String _text;

      public CameraToolButtonType ButtonType {
         get { return this._buttonType; }
         set { this._buttonType = value; }
      }

      public Point Offset {
         get { return this._offset; }
         set { this._offset = value; }
      }

      public int Width {
         get { return this._width; }
         set { this._width = value; }
      }

      public int Height {
         get { return this._height; }
         set { this._height = value; }
      }

      public bool Visible {
         get { return this._visible; }
         set { this._visible = value; }
      }

      public UserControl Parent {
         get { return this._parent; }
         set { this._parent = value; }
      }

      public Image Icon {
         get { return this._icon; }
         set { this._icon = value; }
      }

      public String Text {
         get { return this._text; }
         set { this._text = value; }
      }

      /// <summary>
      /// For example, base (320, 400) with offset (-32, -32) and size 64x64 gives the rectangle
      /// starting at (288, 368); Rectangle.Contains treats the right and bottom edges as outside.
      /// </summary>
      public Rectangle GetBounds( Point pBasePt ) {
         return new Rectangle( pBasePt.X + this.Offset.X,
               pBasePt.Y + this.Offset.Y,
               this.Width,
               this.Height );
      }

      public void MouseMove( MouseEventArgs pE, Point pBasePt ) {
         bool inButton = false;
         if (this.GetBounds( pBasePt ).Contains( pE.Location )) {
            inButton = true;
         }
         // The parent is invalidated only when the hover state changes, so moving within a button
         // does not repaint on every mouse event.
         if (inButton != this._isHovered) {
            this.Parent.Invalidate();
            this._isHovered = inButton;
         }
      }

      public bool MouseDown( MouseEventArgs pE, Point pBasePt ) {
         // Hidden buttons never report a hit, which keeps Keep and Discard inert while in Preview.
         if (this.Visible) {
            if (this.GetBounds( pBasePt ).Contains( pE.Location )) {
               this._isHovered = false; // implies neither hover nor selected - looks like nothing is happening
               this.Parent.Invalidate();
               return true;
            }
         }
         return false;
      }

      public void MouseUp( MouseEventArgs pE, Point pBasePt ) {
         bool inButton = false;
         if (this.GetBounds( pBasePt ).Contains( pE.Location )) {
            inButton = true;
         }
         // After MouseDown cleared the hover, a release inside the button sets it again and
         // repaints, so the highlight returns only while the mouse stays over the button.
         if (inButton != this._isHovered) {
            this.Parent.Invalidate();
            this._isHovered = inButton;
         }
      }

      public void Paint( PaintEventArgs pE, Point pBasePt ) {
         if (this.Visible) {
            Rectangle r = this.GetBounds( pBasePt );

            // When hovered, icon buttons get an outline so the icon stays fully visible, while
            // text buttons get a filled selection background.
            if (this._isHovered) {
               if (null != this.Icon) {
                  pE.Graphics.DrawRectangle( ColorUtil.BB_COLOR_TABLE.PenSelection, r );
               } else {
                  pE.Graphics.FillRectangle( ColorUtil.BB_COLOR_TABLE.BrushSelection, r );
               }
            }

            if (null != this.Icon) {
               // Image (with padding)
               r.Inflate( -2, -2 );

               // Fits the icon inside the 2-pixel inset rectangle while keeping its aspect ratio:
               // width is tried first, and height takes over if the result is too tall. For
               // example, a 60x60 area and a 16x32 icon give ratio 0.5 and height 120, so height
               // becomes 60 and width 30.
               float origin = (float)this.Icon.Width / this.Icon.Height;
               int width = r.Width;
               int heigt = (int)( width / origin );
               if (heigt > r.Height) {
                  heigt = r.Height;
                  width = (int)( heigt * origin );
               }

               // scaledTopOffset centres the image horizontally and scaledBottomOffset vertically;
               // in the 30x60 example above they are 15 and 0.
               int scaledTopOffset = ( r.Width - width ) / 2;
               int scaledBottomOffset = ( r.Height - heigt ) / 2;

               pE.Graphics.DrawImage( this.Icon,
                                    new Rectangle( r.X + scaledTopOffset,
                                    r.Y + scaledBottomOffset,
                                    width,
                                    heigt ) );
            } else {
               // Text 
               Color backColor;
               Color foreColor;

               // Hovered text uses the table's selection colour as background with white text;
               // otherwise it uses the drop-down background and the table's fore colour.
               if (this._isHovered) {
                  backColor = ColorUtil.BB_COLOR_TABLE.Selection;
                  foreColor = Color.White;
               } else {
                  backColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
                  foreColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
               }

               // NoPrefix makes '&' draw literally instead of as a mnemonic underline.
               TextRenderer.DrawText( pE.Graphics,
                     this.Text,
                     CameraToolButton._textFont,
                     r,
                     foreColor,
                     backColor,
                     TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter );
            }
         }
      }

      //---Constructor---
      public CameraToolButton() {
      }
   }

   internal class CameraToolButtonList : System.Collections.Generic.List<CameraToolButton> {
      public CameraToolButtonList() {
      }

      /// <summary>
      /// A linear search returning the first button of the given type, or null when none was added;
      /// CameraDropDownControl adds each of the four types once, so its lookups always find a
      /// button.
      /// </summary>
      public CameraToolButton this[CameraToolButtonType pButtonType] {
         get {
            foreach (CameraToolButton buttonDesc in this) {
               if (buttonDesc.ButtonType == pButtonType) {
                  return buttonDesc;
               }
            }
            return null;
         }
      }
   }
}
