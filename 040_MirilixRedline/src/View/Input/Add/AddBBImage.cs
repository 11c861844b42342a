using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using Mirilix.Redline.Printing;
using Mirilix.Redline.View;
using Mirilix.Redline.View.Input.Measurement;
using Mirilix.Redline.View.DocumentTab.PDFTab;

using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa;

namespace Mirilix.Redline.View.Input.Add
{
	/// <summary>
	/// Input tool that places an image annotation on a PDF page.
	/// </summary>
	public class AddBBImage : MeasureLength, IAddAnnotation, IRedlineControl
	{
		#region Static Members...
        // New screen that gets the image from the user
        private static OpenFileDialog ImageFileDialog;

        // Directory of last used image
        static String sImageDirectory;

        // Static construct initializes tool
		static AddBBImage()
		{
            // Initialize image file to pick image from
            ImageFileDialog = new OpenFileDialog();

            // Only needs to be loaded once in the lifetime of the application
            ImageFileDialog = new OpenFileDialog();

            // Set the initial directory 
            sImageDirectory = System.Environment.GetFolderPath( System.Environment.SpecialFolder.MyPictures );
            // if the pictures folder is unavailable, then try the user's documents folder
            if ( sImageDirectory == null || sImageDirectory.Length == 0 || !Directory.Exists( sImageDirectory ) )
            {
                // Fallback chain: Pictures, then Documents, then the application's own folder.
                sImageDirectory = System.Environment.GetFolderPath( System.Environment.SpecialFolder.Personal );
            }
            // just pull it out of the base directory
            if ( sImageDirectory == null || sImageDirectory.Length == 0 || !Directory.Exists( sImageDirectory ) )
            {
                Assembly ass = Assembly.GetEntryAssembly();
                if ( ass == null )
                {
                    // Without an entry assembly (for example, when hosted), the process's current
                    // directory is used.
                    sImageDirectory = System.Environment.CurrentDirectory;
                }
                else
                {
                    sImageDirectory = Path.GetDirectoryName( ass.GetFiles()[0].Name );
                }
            }

            // RestoreDirectory keeps the dialog from changing the process's current directory.
            ImageFileDialog.RestoreDirectory = true;
            ImageFileDialog.Filter = Properties.Resources.BBImage_Filter;
		}
		#endregion

        #region Member Variables...
        private Cursor				mCursor							= DefaultInteraction.LoadCursor("Image.cur");
        // The image we place on the PDF
        private ADrawImage      mBBImage                            = null;
        // The following are only used if mBBImage is Jpeg
        private float mImageDPI;
        private bool mIsJpeg = false;
		#endregion

		#region Constructors...
        public AddBBImage(Redline pRedline)
            : base(pRedline)
        {
            // Register our self for RedlineEvents
            pRedline.GetEventManager().Register("AddBBImage", this, true);

            // Prompt for an image when the interaction mode switches
            m_oRedline.OnInteractionModeSwitch += new Redline.InteractionModeHandler(RedlineEventManager_PreSetMode);
        }
        #endregion

		#region Properties...
        /// <summary>
        /// Returns the message that is to be placed within the navigation window's  subject.
        /// </summary>
        public override string Message
        {
            get
            {
                return Properties.Resources.BBImage_Message;
            }
        }

        /// <summary>
        /// Returns the Cursor
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return mCursor;
            }
        }

        /// <summary>
        /// Returns ADrawImage for the addBBImage
        /// </summary>
        public DradeZa.PDFGraphics.DrawImage.ADrawImage DrawImage
        {
            get { return mBBImage; }
        }

        /// <summary>
        /// Returns whether this image is a jpeg
        /// </summary>
        public bool IsJpeg{ get { return mIsJpeg; } }
        #endregion

        #region Methods...
		/// <summary>
		/// Set's the Interaction mode so that the user can get
		/// an image from a file or a scanner
		/// </summary>
		private void RedlineEventManager_PreSetMode( InteractionModeEnu pInteractionMode )
		{
            // Leaving the image modes drops the current image, so the next time one of those modes
            // is entered the user is asked for an image again.
            if ( pInteractionMode != InteractionModeEnu.AddImage && pInteractionMode != InteractionModeEnu.AddImageFromScanner )
                mBBImage = null;

			// don't prompt for the image more than once
            if ( mBBImage == null )
			{
				// If user wants to get an image from form
                if ( pInteractionMode == InteractionModeEnu.AddImage )
                {
                    if ( !GetImageFromUser( m_oRedline, out mBBImage, out mIsJpeg, out mImageDPI ) )
                    {
                        // If the user cancels or the image fails to load, the tool hands control
                        // back to the default mode rather than staying in a mode that has no
                        // image.
                        m_oRedline.CurrentInteractionMode = m_oRedline.GetInputManager().DefaultInterractionMode;
                        return;
                    }
                }

				// or from a scanner
                else if ( pInteractionMode == InteractionModeEnu.AddImageFromScanner )
                {
                    if ( !GetImageFromScanner( m_oRedline, out mBBImage, out mIsJpeg, out mImageDPI ) )
                    {
                        m_oRedline.CurrentInteractionMode = m_oRedline.GetInputManager().DefaultInterractionMode;
                        return;
                    }
                }
			}
		}

        /// <summary>
        /// Returns an image based on a user selection. Does not set any modes when done
        /// </summary>
        public static bool GetImageFromUser( IWin32Window pOwner, out ADrawImage pDrawImage, out bool pIsJpeg, out float pImageDPI )
        {
            pDrawImage = null;
            pIsJpeg = false;
            // 72 DPI matches points per inch, so without a real resolution one pixel maps to one
            // point.
            pImageDPI = 72;

            // Set the initial directory for the open file dialog
            ImageFileDialog.InitialDirectory = sImageDirectory;

            if ( ImageFileDialog.ShowDialog( pOwner ) != DialogResult.OK )
            {
                return false;
            }

            // The folder is remembered as soon as a file is chosen, even if the file then turns
            // out not to exist.
            sImageDirectory = Path.GetDirectoryName( ImageFileDialog.FileName );
            if ( !File.Exists( ImageFileDialog.FileName ) )
            {
                return false;
            }

            string ext = Path.GetExtension( ImageFileDialog.FileName );
            // The extension check ignores case, so ".JPG" and ".Jpeg" count as JPEG.
            if ( String.Compare( ext, ".jpg", true ) == 0 || String.Compare( ext, ".jpeg", true ) == 0 )
            {
                pIsJpeg = true;
            }
            else
            {
                pIsJpeg = false;
            }
            // The ADrawImage is built inside the using block, before the bitmap is disposed.
            try
            {
                using ( Bitmap tmpBitmap = new Bitmap( ImageFileDialog.FileName ) )
                {
                    pImageDPI = tmpBitmap.HorizontalResolution;
                    pDrawImage = ADrawImage.FromBitmap( tmpBitmap, true );
                }
            }
            catch ( ArgumentException )
            {
                pDrawImage = null;
                return false;
            }

            return true;
        }

        public static bool GetImageFromScanner( Redline pRedline, out ADrawImage pDrawImage, out bool pIsJpeg, out float pImageDPI )
        {
            pIsJpeg = false;
            pImageDPI = 72;
            // The scan overwrites the defaults set above through its own out parameters.
            pDrawImage = ScanToPDF.ScanImageWait( pRedline, out pIsJpeg, out pImageDPI );
            // Input flags are cleared after the modal scan so that no key or button state carries
            // over from the time the scan was running.
            pRedline.ClearInputFlags();
            return pDrawImage != null;
        }

		/// <summary>
		/// Builds the temporary image annotation used while placing the image
		/// </summary>
        public void BuildTempAnnotation()
        {
            // The old annotation wasn't a BBImage, make a new one
            if (!(m_oRedline.TempAnnotation is AnnotationBBImage))
            {
                // The cast on the next line relies on the new annotation having become
                // TempAnnotation.
                m_oRedline.EditAnnotation(m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.eBBImage));
                AnnotationBBImage lTempAnnot = m_oRedline.TempAnnotation as AnnotationBBImage;
                lTempAnnot.Color = Color.Red;
                lTempAnnot.BorderWidth = 0;
                lTempAnnot.SetSubject(); // Just to be extra safe for regeneration via RE
                lTempAnnot.Rebuild();
            }

            AnnotationBBImage lImage = m_oRedline.TempAnnotation as AnnotationBBImage;
            if (lImage != null)
            {
                // A user preference for image encoding wins. Only when it is not set does JPEG
                // source stay JPEG, while every other source uses Flate.
                if (DradeZa.PreferenceKeg.DefaultImageEncoding == ImageTypeEnum.eNotSet)
                {
                    lImage.ImageType = mIsJpeg ? ImageTypeEnum.eJPEG : ImageTypeEnum.eFlateDecode;
                }
                else
                {
                    lImage.ImageType = DradeZa.PreferenceKeg.DefaultImageEncoding;
                }

                lImage.MaskColor = Color.Transparent;
            }
            m_oRedline.TempAnnotation.Rebuild();
        }
		#endregion

		#region IInputTool Implementation

		/// <summary>
		/// Overriden from Base class
		/// </summary>
		public override void MouseDownLeft( MouseEventArgs e, Annotation pAnnotation )
		{
			// A second button press during a drag is ignored, so the start point stays fixed.
			if( !this.GettingLine )
			{
				// Set the starting point of the marquee
				PointF pt = new PointF(e.X, e.Y);
				this.ScreenMousePoint = pt;
				this.ScreenStartPoint = pt;
				this.GettingLine = true;
			}
		}

		/// <summary>
		/// Overriden from Base class
		/// </summary>
		public override void MouseUpLeft( MouseEventArgs e, Annotation pAnnotation )
		{
			DocumentView oDV = this.ActiveDocumentView;
            PDFDocumentTab oPDFDocumentTab = oDV.DocumentTab as PDFDocumentTab;
			// Only PDF tabs can take the image. Other document tabs are left untouched.
			if ( oPDFDocumentTab == null )
				return;

			if( this.GettingLine )
			{
				// get the previous and current mouse point
				PointF ptStart = this.ScreenStartPoint;
				PointF ptEnd = new PointF(e.X, e.Y);
				this.ScreenMousePoint = ptEnd;
				PointF ptMouse = this.ScreenMousePoint;

				// check to see if the mouse point has changed, 3px is a guess
				// if not, then the user just clicked and we need to get 
				// the defaults
				if(Math.Abs(ptMouse.X-ptStart.X)<3 && Math.Abs(ptMouse.Y-ptStart.Y)<3)
				{
					// Get the image's size
					float fWidth = mBBImage.Width/mImageDPI*72f;
					// Converts pixels to PDF points: pixels / DPI gives inches, and each inch is
					// 72 points. 300 px at 150 DPI becomes 2 inches, or 144 pt.
					float fHeight = mBBImage.Height/mImageDPI*72f;
					
					// use the screen's coordinate's but with the image's size
					RectangleF rProcessedScreenRect = RectangleF.Empty;

                    //get the correct size if image is rotated
                    SizeF szTemp;

                    // On a view turned 90 or 270 degrees the image appears sideways, so the
                    // page-space width and height are swapped. The origin is also shifted so the
                    // box grows from the click point.
                    int nTotalRotation = (oPDFDocumentTab.Viewer.Rotation + m_oRedline.ActivePage.Rotate) % 360;
                    switch (nTotalRotation)
                    {
                        case 90:
                            szTemp = new SizeF(fHeight, fWidth);

                            rProcessedScreenRect = oDV.PDFToScreen(new RectangleF(PDFStartPoint, szTemp));
                            break;
                        case 180:
                            szTemp = new SizeF(fWidth, fHeight);

                            rProcessedScreenRect = oDV.PDFToScreen(new RectangleF(new PointF(PDFStartPoint.X - fWidth, PDFStartPoint.Y), szTemp));
                            break;
                        case 270:
                            szTemp = new SizeF(fHeight, fWidth);

                            rProcessedScreenRect = oDV.PDFToScreen(new RectangleF(new PointF(PDFStartPoint.X - fHeight, PDFStartPoint.Y - fWidth), szTemp));
                            break;
                        default:
                            szTemp = new SizeF(fWidth, fHeight);

                            // PDF y grows upward, so the origin is moved down by the height to
                            // keep the click point as the visible top-left.
                            rProcessedScreenRect = oDV.PDFToScreen(new RectangleF(new PointF(PDFStartPoint.X, PDFStartPoint.Y-fHeight), szTemp));
                            break;
                    }
                    
					// Create the tool
					this.m_bGettingLine=false;
					// A plain click skips SetScreenEndPoint, so no aspect snapping is applied. The
					// size comes from the image itself.
					CreateRectangle( rProcessedScreenRect );

					// Done, return
					return;
				}
				
				// Set the screen point, this also sets the PDF point
				this.SetScreenEndPoint(ptEnd);
			
				// Stop getting tool; user has let go of mouse = ok
				this.m_bGettingLine=false;
				
				// Normalizes a drag in any direction to a rectangle with a positive width and
				// height.
				RectangleF rNewRectangle = new RectangleF(
					Math.Min(ScreenStartPoint.X, ScreenEndPoint.X),
					Math.Min(ScreenStartPoint.Y, ScreenEndPoint.Y),
					Math.Abs(ScreenEndPoint.X-ScreenStartPoint.X),
					Math.Abs(ScreenEndPoint.Y-ScreenStartPoint.Y)
					);
				
				// Create the tool
				CreateRectangle( rNewRectangle );
			}
		}

		/// <summary>
		/// Draws the image while it is being placed
		/// </summary>
		public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			// get the current PDF document tab
			PDFDocumentTab oPDFDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
			if ( oPDFDocumentTab == null )
				return;

			// Just draw the image
			if(	this.GettingLine && mBBImage != null)
			{
				AnnotationBBImage tempannot = this.m_oRedline.TempAnnotation as AnnotationBBImage;

				Matrix origMatrix = pGraphics.Transform;

				// The drawing maps the rectangle to a unit square, rotates about its centre (0.5,
				// 0.5) and draws the image into the 1×1 rectangle, so it fills the box at any
				// rotation. The finally block restores the transform even on the early return
				// below.
				try
				{
					// Get the location of the upper left hand corner
					float fMinX = Math.Min(ScreenStartPoint.X, ScreenEndPoint.X);
					float fMinY = Math.Min(ScreenStartPoint.Y, ScreenEndPoint.Y);
					
					// Get the scale factors
					float fXDiff = Math.Abs( ScreenEndPoint.X - ScreenStartPoint.X );
					float fYDiff = Math.Abs( ScreenEndPoint.Y - ScreenStartPoint.Y );

					//	Draw the border and interior only for BBImage types
					float fBorderWidth = 0;
					// A border is drawn only when its width is above zero. BuildTempAnnotation
					// sets it to 0, so a fresh temporary annotation skips this.
					if(tempannot != null && tempannot.BorderWidth > 0.0f)
					{
						// Get border width
						// No idea what the BaseScaleX is multiplied by two. We've tested and it works
						fBorderWidth = tempannot.BorderWidth * oPDFDocumentTab.Viewer.Scale * Redline.BaseScaleX * 2;

						// Draw interior color
						if(tempannot.InteriorColor != System.Drawing.Color.Transparent)
						{
							// The interior is filled before the image is drawn, so the image
							// covers it and only the border area shows the fill.
							using (SolidBrush oInteriorBrush = new SolidBrush(tempannot.InteriorColor))
							{
								pGraphics.FillRectangle(
									oInteriorBrush,
									fMinX, fMinY, 
									fXDiff, fYDiff 
									);
							}
						}

						// The total border width is > than the image so bail
						if(fBorderWidth > fXDiff || fBorderWidth > fYDiff)
							return;
					}

					// Translate to the corner of the rectangle
					pGraphics.TranslateTransform(fMinX+fBorderWidth/2, fMinY+fBorderWidth/2);
				
					// Scale to size of screen rectangle
					if(fXDiff-fBorderWidth > 0.0f && fYDiff-fBorderWidth > 0.0f)
						pGraphics.ScaleTransform(fXDiff-fBorderWidth, fYDiff-fBorderWidth);
				
					// Translate the center of the image
					pGraphics.TranslateTransform(0.5f, 0.5f);
				
					// rotate the image around 0.0, 0.0
					pGraphics.RotateTransform( tempannot.Rotation + oPDFDocumentTab.Viewer.Rotation );

					// Translate back to 0.0,0.0
					pGraphics.TranslateTransform(-0.5f, -0.5f);

					// Draw the image
					pGraphics.DrawImage(mBBImage, new RectangleF(0, 0, 1, 1));
				}
				finally
				{
					// Reset the Transform
					pGraphics.Transform = origMatrix;
				}
			}
		}

		#endregion
		#region Drawing helpers...
        protected override PointF GetShiftPoint( PointF pPoint, PointF pStartPoint )
        {
			DocumentView oDV = this.ActiveDocumentView;
			PDFDocumentTab oPDFDocumentTab = oDV.DocumentTab as PDFDocumentTab;
			if ( oPDFDocumentTab == null )
			{
				return PointF.Empty;
			}

			Size sz = mBBImage.Size;
            // e is the height/width ratio in pixels. A 200×100 image gives 0.5.
            float e = (float) sz.Height / (float) sz.Width;

            if ( m_oRedline.TempAnnotation != null )
            {
                AnnotationBBImage oCastAnnot = m_oRedline.TempAnnotation as AnnotationBBImage;
                // When the combined rotation turns the image sideways (90 or 270), the drawn box
                // has its width and height swapped, so the ratio is inverted.
                if ( oCastAnnot != null && ( oCastAnnot.Rotation + oPDFDocumentTab.Viewer.Rotation ) % 180 == 90)
                {
                    e = 1 / e;
                }
            }

			float xdiff = pPoint.X - pStartPoint.X;
			float ydiff = pPoint.Y - pStartPoint.Y;
		
			// e takes the sign of the drag quadrant, so the projection line runs in the direction
			// the user is dragging rather than mirrored across an axis.
			if ( xdiff > 0.0F )
			{
				if ( ydiff <= 0.0F )
				{
					e = -e;
				}
			}
			else
			{
				if ( ydiff > 0.0F )
				{
					e = -e;
				}
			}

            // Projects the mouse point onto the line through the start point with slope e, so the
            // drag keeps the image's proportions. With e = 1, start (0,0) and mouse (4,2), both
            // coordinates become (0+4+2)/2 = 3, giving (3,3).
            float newX = ( e * e * pStartPoint.X + pPoint.X - e * pStartPoint.Y + e * pPoint.Y ) / (1 + e * e);
            float newY = ( -e * pStartPoint.X + e * pPoint.X + pStartPoint.Y + e * e * pPoint.Y ) / (1 + e * e);

            return new PointF(newX, newY);
        }

        protected override void SetScreenEndPoint(PointF endPoint)
        {
            DocumentView oDV = this.ActiveDocumentView;

            // The aspect lock applies only while SHIFT is not held. Holding SHIFT lets the user
            // drag any proportions.
            if (!SHIFTDown)
            {
                endPoint = GetShiftPoint(endPoint, ScreenStartPoint);
            }

            // Invalidates the union of the previous and new rectangles, so the old marquee is
            // erased as well as the new one drawn.
            Region oPrevRegion = new Region();
            // An empty end point means nothing has been drawn yet, so there is no old area to
            // repaint.
            if (this.PDFEndPoint != PointF.Empty)
            {
                oPrevRegion.Union( oDV.PDFToScreen(
                    new RectangleF(
                        this.PDFStartPoint.X,
                        this.PDFStartPoint.Y,
                        this.PDFEndPoint.X-this.PDFStartPoint.X,
                        this.PDFEndPoint.Y-this.PDFStartPoint.Y)
                         ));
            }

            this.ScreenEndPoint = endPoint;

            oPrevRegion.Union( oDV.PDFToScreen(
                new RectangleF(
                    this.PDFStartPoint.X,
                    this.PDFStartPoint.Y,
                    this.PDFEndPoint.X-this.PDFStartPoint.X,
                    this.PDFEndPoint.Y-this.PDFStartPoint.Y)
                     ));
			
			oDV.Invalidate( oPrevRegion );
        }

		protected void CreateRectangle( RectangleF pRect )
		{
            DocumentView oDV = ActiveDocumentView;
            PDFDocumentTab oPDFDocumentTab = oDV.DocumentTab as PDFDocumentTab;
            if ( oPDFDocumentTab == null )
                return;

            AnnotationBBImage annotBBImage = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.eBBImage) as AnnotationBBImage;
            // The new annotation copies the temporary annotation's settings first. The image,
            // encoding and rectangle are then set on top of them.
            if ( m_oRedline.TempAnnotation is AnnotationBBImage ) 
                annotBBImage.SetData(m_oRedline.TempAnnotation.GetData(false), false );
            annotBBImage.DrawImage = mBBImage;
            annotBBImage.ImageType = ( m_oRedline.TempAnnotation as AnnotationBBImage ).ImageType;
            // Snapping is done in PDF space, after the screen rectangle is converted.
            annotBBImage.RectangleF = m_oRedline.GetSnapTool().GetSnapRectanglePDF(oDV, oDV.ScreenToPDF(pRect));
			annotBBImage.Rebuild();

            if ( m_oRedline.GetStampManager().IsRubberStamp )
            {
                m_oRedline.GetStampManager().SetDefaultAnnotation( annotBBImage );
            }

            // In multiple-placement mode the tool stays active and asks for the next image.
            // Otherwise the new annotation is selected and the default mode is restored.
            if ( !m_oRedline.GetStampManager().PlaceMultiple )
            {
                oPDFDocumentTab.Viewer.ActiveAnnotation = annotBBImage;
                m_oRedline.CurrentInteractionMode = m_oRedline.GetInputManager().DefaultInterractionMode;
            }
            else
            {
                m_oRedline.PromptImage();
            }
		}

		#endregion

		#region IAddAnnotation Members

		public void SetRedline(Redline pRedline)
		{			
		}

		#endregion

		#region Serializeable Members
		/// <summary>
		/// Reads the "directory" attribute written by SaveUserSettings. Any other attribute is
		/// ignored.
		/// </summary>
		public void LoadUserSettings(XmlNode pXmlNode)
		{
			foreach ( XmlAttribute oAttrib in pXmlNode.Attributes)
			{
				if ( oAttrib.Name == "directory" )
					sImageDirectory = (string) oAttrib.Value;
			}
		}
		    
		/// <summary>
		/// Writes the folder that LoadUserSettings reads back, so the last image folder survives
		/// between sessions.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteAttributeString("directory", sImageDirectory);
		} 
		#endregion
	}
}
