using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Framework.View
{
  /// <summary>
  /// Draws one page scaled to fit into a cached bitmap, which OnPaint then copies to the screen.
  /// </summary>
  public class BB2DControl : System.Windows.Forms.UserControl
  {
    private PDFGraphicsDXBuffered m_PDFGraphicsDX_2D = null;

    private PDFBitmapGDI m_PDFBitmapGDI = null;

    private Page m_PDFPage = null;

    /// <summary>
    /// Guards m_PDFBitmapGDI so painting never uses a bitmap while it is being swapped and
    /// disposed.
    /// </summary>
    private object objectLock = null;

    public BB2DControl()
      : base()
    {
      objectLock = new object();
      InitializeComponent();

      //Makes Control Background not be repainted when invalidated
      this.SetStyle( ControlStyles.Opaque, true );
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // BB2DControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.DoubleBuffered = true;
      this.Name = "BB2DControl";
      this.ResumeLayout( false );

    }

    /// <summary>
    /// Dispose and clean everything up
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose( bool disposing )
    {
      // Base disposal runs first; the DX buffer is released afterwards and set to null so it is
      // not disposed twice.
      base.Dispose( disposing );
      if( m_PDFGraphicsDX_2D != null )
      {
        m_PDFGraphicsDX_2D.Dispose();
      }
      m_PDFGraphicsDX_2D = null;
      lock( objectLock )
      {
        if( m_PDFBitmapGDI != null )
        {
          m_PDFBitmapGDI.Dispose();
        }
        m_PDFBitmapGDI = null;
      }
    }

    /// <summary>
    /// Must be called before Draw or any resize, because DrawToBitmap uses the DX buffer without a
    /// null check and OnSizeChanged does nothing while it is null.
    /// </summary>
    public void Initialize()
    {
      //Creates an instance of our implementation of APDFGraphicsDX that uses DirectX, This is not the only implementation of PDFGraphicsDX that a program can use.
      //They can create their own implementation of APDFGraphicsDX if they feel like it
      m_PDFGraphicsDX_2D = PDFGraphicsDXBuffered.Create( APDFGraphicsType.Normal, this.Width, this.Height, Redline.BaseScaleX );
    }

    //After we have loaded a page into the control we can set the page for the control to look at;
    //This is an important step, if we do not do this step nothing will draw

    public void Draw( Page pPage )
    {

      // Without a page set, DrawToBitmap skips drawing and OnPaint keeps clearing to black.
      m_PDFPage = pPage;
      DrawToBitmap();
      this.Refresh();
    }

    private void DrawToBitmap()
    {
      try
      {
        if( m_PDFPage != null )
        {

          float iWidth = m_PDFPage.Width;
          float iHeight = m_PDFPage.Height;
          float iScale = 1f;

          // Fits the whole page: if the control is wider than the page in proportion, height
          // limits the scale. Example: a 600x800 page in a 1200x800 control gives 1.5 against
          // 0.75, so the scale is 800/800 = 1.
          float iAspecTS = iWidth / iHeight;
          float iAspecWH = (float)this.Width / (float)this.Height;
          if( iAspecWH > iAspecTS )
          {
            iScale = this.Height / iHeight;
          }
          else
          {
            iScale = this.Width / iWidth;
          }
          // BeginDraw and EndDraw must be paired, or EndDraw will throw.
          m_PDFGraphicsDX_2D.BeginDraw();

          if( m_PDFPage != null )
          {
            //Draw!!!
            m_PDFPage.Draw( m_PDFGraphicsDX_2D, -1, iScale, 1.667f, true, false );
          }

          //Always end input or whatever will throw an exception when you call EndDraw
          m_PDFGraphicsDX_2D.EndDraw();

          // The old bitmap is disposed only inside the lock, so OnPaint cannot draw one that has
          // been freed.
          IRenderSurface bitmap = m_PDFGraphicsDX_2D.GetPDFBitmap();
          lock( objectLock )
          {
            if( m_PDFBitmapGDI != null )
            {
              m_PDFBitmapGDI.Dispose();
            }

            // If the buffer does not return a PDFBitmapGDI, this becomes null and the control
            // paints black.
            m_PDFBitmapGDI = bitmap as PDFBitmapGDI;
          }
        }
      }
      catch( Exception ex )
      {
        PDFUtil.Report.Err( ex );
      }
    }

    protected override void OnSizeChanged( System.EventArgs e )
    {
      base.OnSizeChanged( e );
      try
      {
        if( m_PDFGraphicsDX_2D != null )
        {
          // The buffer is resized before redrawing so the new bitmap matches the control size.
          m_PDFGraphicsDX_2D.Resize( this.Width, this.Height );
          DrawToBitmap();
          this.Invalidate();
        }
      }
      catch( Exception ex )
      {
        PDFUtil.Report.Err( ex );
      }
    }

    protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
    {
      try
      {
        lock( objectLock )
        {
          if( m_PDFBitmapGDI != null )
          {
            e.Graphics.DrawImageUnscaled( m_PDFBitmapGDI.Bitmap, m_PDFGraphicsDX_2D.BackgroundRectangle.ToGDI() );
          }
          else
          {
            // Needed because the Opaque style stops the background from being painted.
            e.Graphics.Clear( System.Drawing.Color.Black );
          }
        }
      }
      catch( Exception ex )
      {
        PDFUtil.Report.Err( ex );
      }
    }

    private void ErrorHandler( Exception e )
    {
      MessageBox.Show(
        this, String.Format( CultureInfo.InvariantCulture, "Exception:. Reason : {0}", e ),
        "Exception!",
        MessageBoxButtons.OK,
        MessageBoxIcon.Error );
    }
  }
}
