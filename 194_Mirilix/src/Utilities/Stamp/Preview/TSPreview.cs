namespace Mirilix.Utilities.Stamp.Preview
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	public class TSPreview : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel mOutterPanel;
		private System.Windows.Forms.Panel mInnerPanel;

		/// 
		/// Required designer variable.
		/// 
		private System.ComponentModel.Container components = null;
		private TSAnnotation mAnnotation = null;
		private Rectangle mDrawRectangle = Rectangle.Empty;
		private Single mDegree = 0;
		private Boolean mKeepAnnotAlive = false;

		public TSPreview()
		{
			this.InitializeComponent();
			this.Load += new EventHandler(load_c);
		}

		private void load_c(object sender, EventArgs e)
		{
			try
			{
				// FindForm returns null while the control has no form parent, so no close handler
				// is attached then.
				Form form = this.FindForm();
				if (form != null)
				{
					form.FormClosed += new FormClosedEventHandler(frm_fomClosed_OnCloseTheForm_c);
				}
			}
			catch {/* ignore: Things like designer can cause this to throw, so make sure the form can still load. */}
		}

		private void frm_fomClosed_OnCloseTheForm_c(object sender, FormClosedEventArgs e)
		{
			// Closing the form closes the annotation unless KeepAnnotAlive is set.
			if (!this.mKeepAnnotAlive)
			{
				ResetAnnotation();
			}
		}

		public Boolean KeepAnnotAlive
		{
			get { return this.mKeepAnnotAlive; }
			set { this.mKeepAnnotAlive = value; }
		}

		public Single Rotation
		{
			get { return -this.mDegree; }
			set 
			{ 
				// The stored angle is the negated input, and the getter negates it back. A positive
				// GDI+ angle turns clockwise, so negating it turns the stamp counter clockwise.
				this.mDegree = -value;
				this.calculateRectangle_c();
				this.mOutterPanel.Invalidate();
			} // rotate counter clockwise!
		}

		public Panel PanelPreview
		{
			get { return this.mOutterPanel; }
		}

		public TSAnnotation Annotation
		{
			get { return this.mAnnotation; }
			set
			{
				// The previous annotation is closed before replacing it, and assigning the
				// instance already held closes it too.
				ResetAnnotation();
				this.mAnnotation = value;
				this.RefreshPreview();
			}
		}

		public void ResetAnnotation()
		{
			if (mAnnotation != null)
				mAnnotation.Close();
			this.mAnnotation = null;
		}

		public void RefreshPreview()
		{
			this.redraw_c();
		}

		public void ClearPreview()
		{
			// Unlike ResetAnnotation, this drops the annotation without closing it.
			this.mAnnotation = null;
			this.mDrawRectangle = Rectangle.Empty;
			this.mDegree = 0;
			this.redraw_c();
		}

		public Bitmap PreviewBitmap
		{
			get
			{
				// The cast drops fractional degrees. Negative angles are moved into 0..359 so that
				// the quadrant tests below apply.
				int fixedDegrees = (int)mDegree;
				if (fixedDegrees < 0)
					fixedDegrees += 360;

				int newHeight = 0, newWidth = 0;
				int height = this.mAnnotation.Size.Height, width = this.mAnnotation.Size.Width;
				double radians = fixedDegrees * (2 * Math.PI / 360.0);

				// Each quadrant flips signs so every sin and cos term stays non negative and
				// yields the rotated bounding box. For 100x50 at 90 degrees, newHeight is 50 and
				// newWidth is 100.
				if (radians >= 0 && radians <= Math.PI / 2)
				{
					newHeight = (int)(Math.Sin(radians) * height + (Math.Cos(radians) * width));
					newWidth = (int)(Math.Cos(radians) * height + (Math.Sin(radians) * width));
				}
				else if (radians > Math.PI / 2 && radians <= Math.PI)
				{
					newHeight = (int)(Math.Sin(radians) * height + (-1 * Math.Cos(radians) * width));
					newWidth = (int)((-1 * Math.Cos(radians) * height) + (Math.Sin(radians) * width));
				}
				else if (radians > Math.PI && radians <= 3 * Math.PI / 2)
				{
					newHeight = (int)(-1 * Math.Sin(radians) * height + (-1 * Math.Cos(radians) * width));
					newWidth = (int)((-1 * Math.Cos(radians) * height) + (-1 * Math.Sin(radians) * width));
				}
				else
				{
					newHeight = (int)((-1 * Math.Sin(radians) * height) + (Math.Cos(radians) * width));
					newWidth = (int)(Math.Cos(radians) * height + (-1 * Math.Sin(radians) * width));
				}

				// newHeight is passed as the bitmap width and newWidth as its height. Requires a
				// non null annotation.
				Bitmap bmp = new Bitmap(newHeight, newWidth);
				Graphics g = Graphics.FromImage(bmp);
				Rectangle rect = new Rectangle((newHeight - width) / 2, (newWidth - height) / 2, width, height);
				float scaleFactor = rect.Width / (float)width;
				// Transforms apply to drawn points in reverse order: scale, move the stamp to the
				// centre, then rotate about the bitmap centre.
				g.TranslateTransform(newHeight / 2f, newWidth / 2f);
				g.RotateTransform(this.mDegree);
				g.TranslateTransform(-newHeight / 2f, -newWidth / 2f);
				g.TranslateTransform(rect.X, rect.Y);
				g.ScaleTransform(scaleFactor, scaleFactor);
				TSGDIChannel channel = new TSGDIChannel(g);
				this.mAnnotation.TSChannelWrite(channel);
				g.Dispose();
				return bmp;
			}
		}

		public Point HotSpot
		{
			get
			{
				int fixedDegrees = (int)mDegree;
				if (fixedDegrees < 0)
					fixedDegrees += 360;

				int ylength = 0, height = 0, width = 0;
				height = this.mAnnotation.Size.Height;
				width = this.mAnnotation.Size.Width;
				double radians = fixedDegrees * (2 * Math.PI / 360.0);

				if (radians >= 0 && radians <= Math.PI / 2)
				{
					// The y value equals the height of the rotated bounding box, so the anchor
					// sits at its bottom left. For 100x50 at 90 degrees it is 100. x is always 0.
					ylength = (int)(height * Math.Cos(radians) + width* Math.Sin(radians));
				}
				else if (radians > Math.PI / 2 && radians <= Math.PI)
				{
					ylength = (int)(-1 * height * Math.Cos(radians) + width * Math.Sin(radians));
				}
				else if (radians > Math.PI && radians <= 3 * Math.PI / 2)
				{
					ylength = (int)(-1 * height * Math.Cos(radians) + -1 * width * Math.Sin(radians));
				}
				else
				{
					ylength = (int)(height * Math.Cos(radians) + -1 * width * Math.Sin(radians));
				}

				return new Point(0, ylength);
			}
		}
		
		private void redraw_c()
		{
			try
			{
				// Without an annotation the old rectangle is kept, but painting skips because the
				// annotation is null.
				if (this.mAnnotation != null)
				{
					calculateRectangle_c();
				}
				this.mOutterPanel.Invalidate();
			}
			catch {/* ignore: handle exception where the form closes while this draw function is called.*/}
		}

		// will try to fit the annotation inside this rectable
		// and calculate the top used.
		private void calculateRectangle_c()
		{
			// A zero sized panel would make the ratios below divide by zero. An empty rectangle
			// also stops painting.
			if (this.mAnnotation == null || this.mOutterPanel.Width == 0 || this.mOutterPanel.Height == 0)
			{
				this.mDrawRectangle = Rectangle.Empty;
				return;
			}

			System.Drawing.Size size = this.mAnnotation.Size;
			RectangleF annotRect = new RectangleF(0, 0, size.Width, size.Height);

			Single panelWidth = this.mOutterPanel.Width;
			Single panelHeight = this.mOutterPanel.Height;

			Single dfx = size.Width / panelWidth; // correct for x
			Single dfy = size.Height / panelHeight;

			// rectangle that the annotation will be drawn with
			// Not considering rotation,
			// useful for hit test. That is, determine location where
			// to map the screen coordinates to logical coordinates.
			Rectangle drawAnnotRect = Rectangle.Empty;

			// A larger ratio means width limits the fit. For example, a 200x100 stamp in a 100x100
			// panel gives dfx 2 and dfy 1, so the result is 100x50 at top 25.
			if (dfx > dfy)
			{
				int height = (int)(size.Height / dfx);
				int width = (int)panelWidth;
				int top = ((int)panelHeight - height) / 2;
				drawAnnotRect = new Rectangle(0, top, width, height);
			}
			else
			{
				int width = (int)(size.Width / dfy);
				int height = (int)panelHeight;
				int left = ((int)panelWidth - width) / 2;
				drawAnnotRect = new Rectangle(left, 0, width, height);
			}

			//--------------------------------------
			// NOW consider the rotation. Also, consider
			// that the annotation may extend over the rectangle.
			// We will try to keep the annotation visible without
			// being distorted. This is done by repositioning to origin
			// against the panel, and calculateing the centre bottom y,
			// using this position, the rotated vector, and the scale factor
			// to fit into the panel.
			//--------------------------------------
			int deg = (int)this.mDegree;
			if (deg < 0) deg += 360;
			// This is half the diagonal of the fitted rectangle. Its projection after rotation
			// gives the half extent that has to fit into half the panel.
			Single dfHalflen = (Single)(0.5 * Math.Sqrt(Math.Pow(drawAnnotRect.Height, 2) + Math.Pow(drawAnnotRect.Width, 2)));
			Single dfTheta =(Single)Math.Atan(drawAnnotRect.Width / 
				(Single)drawAnnotRect.Height);
			// Rotation is folded into 0..90 degrees because the bounding size of a rotated
			// rectangle repeats every 180 degrees and mirrors about 90. For example, 135 becomes
			// 45.
			int degX = deg % 180;
			if (degX > 90) degX = 180 - degX;
			Single dfDegNew = dfTheta - degX * (Single)(2 * Math.PI / 360.0);
			// assuming draw annot rect is at position 0
			Single dfByX = (Single)panelHeight / 2;
			//SCALE FACTOR scala factor are different now, drawing starts at the
			//bottom, consider the rotation to see if the height will be larger now
			Single dfByX1 = (Single)(dfHalflen * Math.Cos(dfDegNew));
			// dfDf is the scale that makes the rotated height fit the panel height.
			Single dfDf = dfByX / dfByX1;


			dfTheta = (Single)Math.Atan(drawAnnotRect.Height /
				(Single)drawAnnotRect.Width);
			degX = deg % 180;
			if (degX > 90) degX = 180 - degX;
			dfDegNew = dfTheta - degX * (Single)(2 * Math.PI / 360.0);
			dfByX = (Single)panelWidth / 2;
			Single dfByY1 = (Single)(dfHalflen * Math.Cos(dfDegNew));
			// dfDf1 is the scale that makes the rotated width fit the panel width. It is tried
			// first.
			Single dfDf1 = dfByX / dfByY1;

			// set the scaled width and height 
			this.mDrawRectangle.Width = (int)(drawAnnotRect.Width * dfDf1);
			this.mDrawRectangle.Height = (int)(drawAnnotRect.Height * dfDf1);

			// decide if the distance between left
			// and top corner multilplied by the scale factor would exceed 
			// the width of the panel or height of panel.
			// in this case, use the original scale factor so the image doesn't distort.
			Single dfHalflen1 = 
				(Single)(0.5 * Math.Sqrt(Math.Pow(mDrawRectangle.Height, 2) + Math.Pow(mDrawRectangle.Width, 2)));
			dfTheta = (Single)Math.Atan(drawAnnotRect.Width /
				(Single)drawAnnotRect.Height);
			degX = deg % 180;
			if (degX > 90) degX = 180 - degX;
			dfDegNew = dfTheta - degX * (Single)(2 * Math.PI / 360.0);
			Single dfByXSkew = (Single)(dfHalflen1 * Math.Cos(dfDegNew));
			
			// centre the item on the panel
			if (dfByXSkew > panelHeight / 2)
			{
				this.mDrawRectangle.Width = (int)(drawAnnotRect.Width * dfDf);
				this.mDrawRectangle.Height = (int)(drawAnnotRect.Height * dfDf);
			}

			mDrawRectangle.X = (int)((panelWidth - mDrawRectangle.Width) / 2);
			mDrawRectangle.Y = (int)((panelHeight - mDrawRectangle.Height) / 2);
		}

		/// 
		/// Clean up any resources being used.
		/// 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// 
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// 
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSPreview));
			this.mInnerPanel = new System.Windows.Forms.Panel();
			this.mOutterPanel = new System.Windows.Forms.Panel();
			this.mInnerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelEx1
			// 
			this.mInnerPanel.BackColor = System.Drawing.Color.White;
			this.mInnerPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.mInnerPanel.Controls.Add(this.mOutterPanel);
			resources.ApplyResources(this.mInnerPanel, "panelEx1");
			this.mInnerPanel.Name = "panelEx1";
			// 
			// panel1
			// 
			resources.ApplyResources(this.mOutterPanel, "panel1");
			this.mOutterPanel.Name = "panel1";
			this.mOutterPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEx1_Paint);
			// 
			// TSPreview
			// 
			this.Controls.Add(this.mInnerPanel);
			this.Name = "TSPreview";
			resources.ApplyResources(this, "$this");
			this.mInnerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void panelEx1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				if (this.mAnnotation != null && !mDrawRectangle.IsEmpty)
				{
					Graphics g = e.Graphics;
					g.Clear(Color.White);
					System.Drawing.Size size = this.mAnnotation.Size;
					float annotWidth = size.Width;
					float scaleFactor = this.mDrawRectangle.Width / annotWidth;
					// The stamp is drawn scaled at mDrawRectangle and then rotated about the panel
					// centre. The rotation steps come first because GDI+ applies these transforms
					// in reverse order.
					g.TranslateTransform(this.mOutterPanel.Width / 2f, this.mOutterPanel.Height / 2f);
					g.RotateTransform(this.mDegree);
					g.TranslateTransform(-this.mOutterPanel.Width / 2f, -this.mOutterPanel.Height / 2f);
					g.TranslateTransform(this.mDrawRectangle.X, this.mDrawRectangle.Y);
					g.ScaleTransform(scaleFactor, scaleFactor);
					TSGDIChannel channel = new TSGDIChannel(g);
					this.mAnnotation.TSChannelWrite(channel);
				}
			}
			catch {/* ignore: handle exception where the form closes while this draw function is called.*/}
		}
	}
}
