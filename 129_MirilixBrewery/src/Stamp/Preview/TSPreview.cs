using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Brewery.Stamp;

namespace Mirilix.Brewery.Stamp.Preview
{
  /// <summary>
  /// A stamp preview  
  /// </summary>
  public class TSPreview : System.Windows.Forms.UserControl
  {
    #region Form Generated variables
    private System.Windows.Forms.Panel m_Panel;
    private System.Windows.Forms.Panel m_pnlDisplay;
    private System.ComponentModel.Container components = null;
    #endregion

    #region Private attributes

    private TSAnnotation m_Annotation = null; // Annotation

    private Bitmap m_Image = null;            // Rendered annotation

    private Rectangle m_RectDisplay;         // Where the image will actually be displayed on the panel
    private Rectangle m_RectPreview;         // The zoomed in part of the preview

    private float m_AngDegreesOrientation;   // Orientation
    private int m_ZoomFactor;                // zoom factor in %, 50 = zoom out 2x, 200 = zoom 2x

    #endregion

    /// <summary>
    /// Default constructor
    /// </summary>
    public TSPreview()
    {
      m_Annotation = null;                     // No annotaion
      m_Image = null;

      m_RectDisplay = Rectangle.Empty;
      m_RectPreview = Rectangle.Empty;         // Make it 0,0,0,0

      m_AngDegreesOrientation = 0.0f;
      m_ZoomFactor = 100;                      // 100 %

      InitializeComponent();
    }


    /// <summary>
    /// The annoation rotation
    /// </summary>
    public float Rotation
    {
      get 
      {
        return -m_AngDegreesOrientation;
      }
      set
      {
        // The value is stored negated for RotateAt, and the getter negates it back:
        // setting 30 reads back 30.
        m_AngDegreesOrientation = -value;
        // The display rectangle depends on the angle, so it must be recomputed before painting.
        getZoomedPreviewRect();                              // Called to update the rectangle
        // The handler is called directly with null arguments. This works because the handler uses
        // neither argument and draws through CreateGraphics.
        m_pnlDisplay_Paint(null, null);
      }
    }

      public int ScaleFactor
      {
          get
          {
              return m_ZoomFactor;
          }
          set
          {
              // Nothing shown reads this value, and setting it does not redraw.
              m_ZoomFactor = value;
          }
      }


    /// <summary>
    /// The annotation being previewed
    /// </summary>
    public TSAnnotation Annotation 
    {
      get 
      {
        return m_Annotation;
      }
      set 
      {
        m_Annotation = value;

        // Setting null clears the panel to white and drops the cached image. A non-null annotation
        // is rendered again at once.
        refreshImage();
      }
    }

    /// <summary>
    /// Resets the annotation
    /// </summary>
    public void ResetAnnotation()
    {
      // The cached bitmap is released too, so the next paint draws nothing.
      m_Annotation = null;
      disposeImage();
    }

    // Releases the cached rendered image
    private void disposeImage()
    {
      if (m_Image != null)
      {
        m_Image.Dispose();
        m_Image = null;
      }
    }

    /// <summary>
    /// Refreshes the image
    /// </summary>
    public void RefreshPreview()
    {
      refreshImage();
    }

    /// <summary>
    /// Cleans the preview
    /// </summary>
    public void ClearPreview()
    {
      m_Annotation = null;                     // No annotaion
      disposeImage();

      m_RectDisplay = Rectangle.Empty;
      m_RectPreview = Rectangle.Empty;         // Make it 0,0,0,0

      m_AngDegreesOrientation = 0.0f;
      m_ZoomFactor = 100;                      // 100 %

      refreshImage();                        
    }

    /// <summary>
    /// Ext. saves the whole thing in a picture
    /// </summary>
    public Bitmap PreviewBitmap
    {
      get
      {
        // The angle is cut to whole degrees, and negative values are moved into 0..359 so the
        // quadrant tests below cover every case.
        int iOrientation = (int) (m_AngDegreesOrientation);

        if (iOrientation < 0) iOrientation += 360;

        int iNewWidth = 0;
        int iNewHeight = 0;

        const double DEG2RADS = Math.PI / 180.0;

        int h,w;

        // This throws if no annotation is set. m_Image must already be rendered.
        Size s = m_Annotation.Size;
        h = s.Height;
        w = m_Annotation.Size.Width;

        double dbtheta = iOrientation * DEG2RADS;

        // This is the bounding box of a w x h rectangle rotated by theta, with the sign of sin and
        // cos fixed for each quadrant. For example, w=100, h=50 at 30 degrees gives a width of
        // 50*0.5+100*0.866=111 and a height of 50*0.866+100*0.5=93.
        if (dbtheta >= 0.0 && dbtheta <= Math.PI/2)
        {
          iNewWidth  = (int) ((h * Math.Sin(dbtheta)) + (w * Math.Cos(dbtheta)));
          iNewHeight = (int) ((h * Math.Cos(dbtheta)) + (w * Math.Sin(dbtheta)));
        } 
        else if (dbtheta > Math.PI/2 && dbtheta <= Math.PI)
        {
          iNewWidth  = (int) ((h * Math.Sin(dbtheta)) + (-1.0 * w * Math.Cos(dbtheta)));
          iNewHeight = (int) ((-1.0 * h * Math.Cos(dbtheta)) + (w * Math.Sin(dbtheta)));
        }
        else if (dbtheta > Math.PI && dbtheta <= 3*Math.PI/2)
        {
          iNewWidth = (int) ((-1.0 * h * Math.Sin(dbtheta)) + (-1.0 * w * Math.Cos(dbtheta)));
          iNewHeight = (int) ((-1.0 * h * Math.Cos(dbtheta)) + (-1.0 * w * Math.Sin(dbtheta)));
        }
        else
        {
          iNewWidth = (int) ((-1.0 * h * Math.Sin(dbtheta)) + (w * Math.Cos(dbtheta)));
          iNewHeight = (int) ((h * Math.Cos(dbtheta)) + (-1.0 * w * Math.Sin(dbtheta)));
        }

        Bitmap aNewImg = new Bitmap(iNewWidth,iNewHeight);
        using (Graphics aG = Graphics.FromImage(aNewImg))
        using (System.Drawing.Drawing2D.Matrix aM = new System.Drawing.Drawing2D.Matrix())
        {
          // The rotation is about the centre of the new bitmap, so the centred image stays inside
          // the enlarged box.
          aM.RotateAt(m_AngDegreesOrientation, new PointF(iNewWidth/2, iNewHeight/2));
          aG.Transform = aM;

          // The image is placed centred at its own size. The rotation then turns it within the
          // bounding box.
          aG.DrawImage(m_Image, new Rectangle((iNewWidth-m_Image.Width)/2,
                                              (iNewHeight-m_Image.Height)/2,
                                              m_Image.Width,
                                              m_Image.Height), m_RectPreview, GraphicsUnit.Pixel);
        }

        return aNewImg;
      }
    }

    /// <summary>
    /// Where to start putting the stamp
    /// </summary>
    public Point HotSpot
    {
      get
      {
        // This uses the same angle normalisation as PreviewBitmap.
        int iOrientation = (int) (m_AngDegreesOrientation);

        if (iOrientation < 0) iOrientation += 360;

        int X = 0, Y = 0;
      
        const double DEG2RADS = Math.PI/180.0;

        Size s = m_Annotation.Size;
        int ch = s.Height;
        int cw = m_Annotation.Size.Width;

        double dbtheta =  (iOrientation * DEG2RADS);

        // X always stays 0. Y is the height of the rotated bounding box, matching iNewHeight in
        // PreviewBitmap for the same angle.
        if (dbtheta >= 0.0 && dbtheta <= Math.PI/2)
        {
          Y = (int) ((ch * Math.Cos(dbtheta)) + (cw * Math.Sin(dbtheta)));
        } 
        else if (dbtheta > Math.PI/2 && dbtheta <= Math.PI)
        {
          Y = (int) ((-1.0 * ch * Math.Cos(dbtheta)) + (cw * Math.Sin(dbtheta)));
        }
        else if (dbtheta > Math.PI && dbtheta <= 3*Math.PI/2)
        {
          Y = (int) ((-1.0 * ch * Math.Cos(dbtheta)) + (-1.0 * cw * Math.Sin(dbtheta)));
        }
        else
        {
          Y = (int) ((ch * Math.Cos(dbtheta)) + (-1.0 * cw * Math.Sin(dbtheta)));
        }

        return new Point(X,Y);
      }
    }

     /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_Panel = new System.Windows.Forms.Panel();
      this.m_pnlDisplay = new System.Windows.Forms.Panel();
      this.m_Panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_Panel
      // 
      this.m_Panel.BackColor = System.Drawing.Color.White;
      this.m_Panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_Panel.Controls.Add(this.m_pnlDisplay);
      this.m_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_Panel.Location = new System.Drawing.Point(0, 0);
      this.m_Panel.Name = "m_Panel";
      this.m_Panel.Size = new System.Drawing.Size(440, 240);
      this.m_Panel.TabIndex = 0;
      // 
      // m_pnlDisplay
      // 
      this.m_pnlDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_pnlDisplay.Location = new System.Drawing.Point(0, 0);
      this.m_pnlDisplay.Name = "m_pnlDisplay";
      this.m_pnlDisplay.Size = new System.Drawing.Size(436, 236);
      this.m_pnlDisplay.TabIndex = 0;
      this.m_pnlDisplay.Paint += new System.Windows.Forms.PaintEventHandler(this.m_pnlDisplay_Paint);
      // 
      // TSPreview
      // 
      this.Controls.Add(this.m_Panel);
      this.Name = "TSPreview";
      this.Size = new System.Drawing.Size(440, 240);
      this.m_Panel.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    // Updates the image preview
    #region Update the image
    /// <summary>
    /// Refreshes the preview
    /// </summary>
    private void refreshImage()
    {
        try
        {
            disposeImage();
            if (m_Annotation != null)           // We actually have an annotation to preview
            {
                // The bitmap has exactly the annotation's size, and the source rectangle covers
                // all of it.
                m_Image = new Bitmap(m_Annotation.Size.Width, m_Annotation.Size.Height);
                m_RectPreview = new Rectangle(0, 0, m_Annotation.Size.Width, m_Annotation.Size.Height);

                using (Graphics aG = Graphics.FromImage(m_Image))
                    m_Annotation.GDIWrite(aG);

                // The rectangle must be computed after m_RectPreview is set, because it is derived
                // from it.
                getZoomedPreviewRect();
                m_pnlDisplay_Paint(null, null);
            }
            else
            { // Re-draw empty
                // With no annotation, the panel is cleared to white.
                Graphics aG = m_pnlDisplay.CreateGraphics();
                aG.Clear(System.Drawing.Color.White);
                aG.Dispose();
            }
        }
        catch (Exception)
        {
            disposeImage();
        }
    }

    // gets the rect for the zoomed preview
    private void getZoomedPreviewRect()
    {
        float dx = m_pnlDisplay.Width;                     // iPnlWidth
        float dy = m_pnlDisplay.Height;                    // iPnlHeight

        // This fits the image into the panel while keeping its aspect ratio. For a 436x236 panel
        // and a 200x100 image, aspectX is 0.459 and aspectY is 0.424. The image counts as too
        // wide, so it gets 436x218 at y=9.
        float fAspectX = (float)m_RectPreview.Width / dx;
        float fAspectY = (float)m_RectPreview.Height / dy;

        Rectangle aRect = Rectangle.Empty;

        int newHeight;
        int newWidth;
        int newX;
        int newY;

        if (fAspectX > fAspectY)                            // Image is too wide
        {
            newHeight = (int)(m_RectPreview.Height / fAspectX);
            newWidth = (int)dx;
            newY = (int)((dy - newHeight) / 2);

            aRect = new Rectangle(0, newY, newWidth, newHeight);
        }
        else                                                // Image is too high
        {
            newWidth = (int)(m_RectPreview.Width / fAspectY);
            newHeight = (int)dy;
            newX = (int)((dx - newWidth) / 2);

            aRect = new Rectangle(newX, 0, newWidth, newHeight);
        }

        int iOrientation = (int)(m_AngDegreesOrientation);

        if (iOrientation < 0) iOrientation += 360;

        // fw is half the diagonal of the fitted rectangle, which is the radius the corners sweep
        // as it rotates.
        float fw = 0.5f * (float)(Math.Sqrt(Math.Pow(aRect.Height, 2) + Math.Pow(aRect.Width, 2)));      // Get to the half-diag.
        float theta = (float)Math.Atan((float)aRect.Width / (float)aRect.Height);

        // The angle is folded into 0..90, since the rotated extent repeats every 180 degrees and
        // mirrors around 90.
        int aa = iOrientation % 180;
        while (aa > 90)
        {
            aa = 180 - aa;
        }

        float fang = theta - (float)(aa * Math.PI / 180);

        float niuY = dy / 2;
        // SB1 is the vertical half-extent of the rotated rectangle. MN1 is the scale that makes it
        // fill half the panel height.
        float SB1 = (float)(fw * Math.Cos(fang));
        float MN1 = niuY / SB1;

        theta = (float)Math.Atan((float)aRect.Height / (float)aRect.Width);

        aa = iOrientation % 180;
        while (aa > 90)
        {
            aa = 180 - aa;
        }

        fang = theta - (float)(aa * Math.PI / 180);

        float niuX = dx / 2;
        // This is the same calculation for the horizontal half-extent, which gives the
        // width-fitting scale MN2.
        float SB2 = (float)(fw * Math.Cos(fang));
        float MN2 = niuX / SB2;

        // The width-fitting scale is tried first.
        m_RectDisplay.Width = (int)(aRect.Width * MN2);
        m_RectDisplay.Height = (int)(aRect.Height * MN2);

        float SB3 = 0.5f * (float)(Math.Sqrt(Math.Pow(m_RectDisplay.Height, 2) + Math.Pow(m_RectDisplay.Width, 2)));

        theta = (float)Math.Atan((float)aRect.Width / (float)aRect.Height);

        aa = iOrientation % 180;
        while (aa > 90)
        {
            aa = 180 - aa;
        }

        fang = theta - (float)(aa * Math.PI / 180);
        float R = (float)(SB3 * Math.Cos(fang));

        // If the rotated height at that scale would pass half the panel height, the height-fitting
        // scale is used instead, so the rotated image fits both ways.
        if (R > dy / 2)
        {
            m_RectDisplay.Width = (int)(aRect.Width * MN1);
            m_RectDisplay.Height = (int)(aRect.Height * MN1);
        }

        // The rectangle is centred on the panel, which is the same point the paint rotation turns
        // about.
        m_RectDisplay.X = (int)((dx - m_RectDisplay.Width) / 2);
        m_RectDisplay.Y = (int)((dy - m_RectDisplay.Height) / 2);

    }
    #endregion

    /// <summary>
    /// The actual paint handling function.
    /// </summary>
    private void m_pnlDisplay_Paint(object sender, PaintEventArgs e)
    {
      try 
      {
        if (m_Image != null)         // We have something that is usable as a picture object
        {
          // Drawing goes straight to the panel surface instead of using the event's Graphics, so
          // the handler works when called with null arguments.
          Graphics aG = m_pnlDisplay.CreateGraphics();
          aG.Clear(System.Drawing.Color.White);

          // Rotate around center position
          System.Drawing.Drawing2D.Matrix aM = new System.Drawing.Drawing2D.Matrix();
          // The rotation is about the panel centre, where m_RectDisplay is centred.
          aM.RotateAt(m_AngDegreesOrientation, new PointF(m_pnlDisplay.Width/2, m_pnlDisplay.Height/2));
          aG.Transform = aM;

          aG.DrawImage(m_Image, m_RectDisplay, m_RectPreview, GraphicsUnit.Pixel);
          aG.Dispose();
          aM.Dispose();
        }
      }
      catch (Exception)
      {
      }
    }
  }

}
