using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Xml;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;

using Mirilix.Stamp.StampElements;
using Mirilix.Stamp.V1;
using System.Windows.Input;
using System.Windows.Ink;

using ICSharpCode.SharpZipLib.Zip;
using System.Windows;

namespace Mirilix.Stamp
{
	// System.Windows.Controls.ListBox
	public class StampControl : ListBox, ITrackStampData
	{
        /// <summary>
        /// Folder that LoadFromFile extracts the archive into; it ends with a directory separator
        /// so file names can be appended by plain concatenation. ProcessStampElement looks images
        /// up here, and Close deletes it and sets it to an empty string.
        /// </summary>
        private string m_sTempPath;
        /// <summary>
        /// Created once in the constructor and handed to the elements this class builds or loads;
        /// it is also used here to record element adds, deletes and StampProperties changes.
        /// </summary>
        private TransactionManager m_oTransactionManager;
        /// <summary>
        /// Handle on the current stamp file. After a load in editable mode, and after a successful
        /// save, it is left open with FileShare.Read, so others can read the file but not write it;
        /// LoadFromFile and SaveToFile close it before opening a new one.
        /// </summary>
        private FileStream m_oFileStream;
        /// <summary>
        /// When true, no error message boxes are shown and LoadFromFile releases the file as soon
        /// as its bytes are in memory.
        /// </summary>
        private bool m_bIsReadOnly;
        /// <summary>
        /// Set by the StrokeErased handler and reset by UpdateFromErasure; without it
        /// UpdateFromErasure does no comparing or rebuilding.
        /// </summary>
        private bool m_bInkEraseOccured;
        /// <summary>
        /// Files to be zipped by SaveToFile. XmlWrite adds each saved image, then SaveToFile adds
        /// Stamp2.xml and Stamp.xml, so image entries come first in the archive. XmlRead clears it
        /// and a successful save clears it again.
        /// </summary>
        private List<string> m_oIncludedFiles = new List<string>();

		/// <summary>
		/// Creates an editable control that shows its error message boxes.
		/// </summary>
		public StampControl()
			: this(false)
		{
		}

		public StampControl(bool pIsReadOnly)
		{
            // The manager is built first, from this control, its Items collection and this control
            // again as the ITrackStampData, so it exists before the property handler below can
            // call it.
            m_oTransactionManager = new TransactionManager(this, Items, this);

            StampProperties = new StampData();
            // StampData.ShouldIgnoreChange is static, so this applies to every StampData; in this
            // class it is cleared only in LoadFromFile's finally block, so
            // StampProperties_PropertyChanged records nothing until a load has run.
            StampData.ShouldIgnoreChange = true;
            // The handler is attached before SetInitialState; with the ignore flag set, any change
            // notification raised meanwhile is dropped by the handler.
            StampProperties.PropertyChanged += new PropertyChangedEventHandler(StampProperties_PropertyChanged);
            StampProperties.SetInitialState();
            // Stored last; it only affects later message boxes and stream handling.
            m_bIsReadOnly = pIsReadOnly;
		}

		static StampControl()
		{
            // Overrides the default style key so WPF looks for a theme style keyed by StampControl
            // instead of ListBox; that template must contain a Canvas named CanvasPanel, which
            // exportToImage and GetGDIBitmap look up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StampControl), new FrameworkPropertyMetadata(typeof(StampControl)));
		}

		public TransactionManager TransactionManager
		{
			get { return m_oTransactionManager; }
		}

		/// <summary>
		/// Deletes the folder LoadFromFile extracted into, with all its files. Returns false only
		/// when deletion throws, and then m_sTempPath keeps its value so Close can be tried again;
		/// the held stamp file stream is not touched here.
		/// </summary>
		public bool Close()
		{
			// If there is a temporary folder, delete it
            try
            {
				// A null or empty path means nothing was extracted or the folder is already gone,
				// so repeated calls return true without work.
				if (m_sTempPath != null && m_sTempPath != "")
				{
					if (Directory.Exists(m_sTempPath))
					{
						Directory.Delete(m_sTempPath, true);
					}
					m_sTempPath = "";
				}
				return true;
            } 
            catch 
            {
            	return false;
            }
		}


        /// <summary>
        /// Builds a two-stop gradient whose absolute start and end points are converted to
        /// coordinates relative to pRect, the brush's default relative bounding-box units. Example:
        /// pRect (10, 20, 100, 50) with start (10, 20) and end (110, 70) gives StartPoint (0, 0)
        /// and EndPoint (1, 1); a point at (60, 45) would map to (0.5, 0.5). pRect needs a non-zero
        /// Width and Height for finite coordinates.
        /// </summary>
        private LinearGradientBrush GetGradientBrush(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, System.Drawing.Color startColor, System.Drawing.Color endColor, Rect pRect)
        {
            LinearGradientBrush oGradient = new LinearGradientBrush();
            oGradient.StartPoint = new Point((startPoint.X - pRect.X) / pRect.Width, (startPoint.Y - pRect.Y) / pRect.Height);
            oGradient.EndPoint = new Point((endPoint.X - pRect.X) / pRect.Width, (endPoint.Y - pRect.Y) / pRect.Height);
            // The start color sits at offset 0 and the end color at offset 1, with no stops in
            // between.
            oGradient.GradientStops.Add(new GradientStop(ConvertColor(startColor), 0));
            oGradient.GradientStops.Add(new GradientStop(ConvertColor(endColor), 1));
            return oGradient;
        }

        /// <summary>
        /// Copies alpha, red, green and blue unchanged from a GDI+ color into a WPF color.
        /// </summary>
        private Color ConvertColor(System.Drawing.Color color)
        {
            Color media_color = Color.FromArgb(color.A, color.R, color.G, color.B);
            return media_color;
        }

        /// <summary>
        /// Reverse direction: WPF color to GDI+ color, channel by channel.
        /// </summary>
        public static System.Drawing.Color ConvertColor(Color pColor)
        {
            return System.Drawing.Color.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Only a solid brush carries a single color; gradient, image or null brushes fall back to
        /// opaque black.
        /// </summary>
        public static System.Drawing.Color ConvertColor(Brush pBrush)
        {
            SolidColorBrush scBrush = pBrush as SolidColorBrush;

            if (scBrush != null)
            {
                return ConvertColor(scBrush.Color);
            }
            else
            {
                return System.Drawing.Color.Black;
            }
        }

		// This function loads an instance of this control from a zip file
		// A Stamp2.xml entry in the archive marks the current format, otherwise
		// the file is read as a V1 stamp
		public bool LoadFromFile(string pFileName)
		{
            // The element flag is saved for the finally block, while the StampData flag is not
            // saved and is set to false there whatever it was before. Raising the StampData flag
            // keeps StampProperties_PropertyChanged from recording the bulk property changes of
            // the load.
            bool bIgnoreChange = StampElementData.ShouldIgnoreChange;
            StampElementData.ShouldIgnoreChange = true;
            StampData.ShouldIgnoreChange = true;
			try
			{
				// This file gets unpacked into a temporary directory

				// Create a unique path name in the temporary directory
                Guid guid = Guid.NewGuid();
                // Removing the dashes leaves 32 hexadecimal characters, so every load gets its own
                // folder named Stamp- followed by those characters.
                string hash = guid.ToString().Replace("-", "");

                // Unique file system compliant path in the OS Temp directory
                m_sTempPath = System.IO.Path.GetTempPath();
                // The folder lives in a fixed subfolder of the user's temp directory;
                // CreateDirectory below creates both levels if they are missing.
                m_sTempPath = System.IO.Path.Combine(m_sTempPath, "Mirilix Software");
                m_sTempPath = System.IO.Path.Combine(m_sTempPath, string.Format("Stamp-{0}", hash));
				// The trailing separator lets entry names and Stamp2.xml be appended with plain
				// string concatenation.
				m_sTempPath += System.IO.Path.DirectorySeparatorChar;

				// Create the temporary directory
                Directory.CreateDirectory(m_sTempPath);

                // The missing-file check comes after the folder has been created, so that empty
                // folder still exists for Close to delete.
                if (!File.Exists(pFileName))
                {
                    string sMessage = Mirilix.Stamp.Properties.Resources.CantFindFile;
                    string sTitle = Mirilix.Stamp.Properties.Resources.ErrorTitle;
                    MessageBoxButton oButtons = MessageBoxButton.OK;
                    MessageBoxImage oImage = MessageBoxImage.Hand;
                    // A read-only control fails silently and only returns false.
                    if (!m_bIsReadOnly) MessageBox.Show(sMessage, sTitle, oButtons, oImage);
                    return false;
                }
                
                // open the stamp file
                if (m_oFileStream != null) m_oFileStream.Close();
                // Opened for reading with FileShare.Read; in editable mode this stream stays open
                // after the load, so other writers are kept out while the stamp is open.
                m_oFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                // Transfer the zip file into memory
                int count = 2048;
                // The whole archive is buffered in a MemoryStream sized to the file length, so the
                // zip reader never touches the file and a read-only control can release it early.
                byte[] data = new byte[2048];
                MemoryStream oMemStream = new MemoryStream((int)m_oFileStream.Length);
                while (true)
                {
                    // Read returns 0 only at end of file. Example: a 5000-byte file arrives as
                    // 2048, 2048 and 904 bytes, then 0 ends the loop.
                    count = m_oFileStream.Read(data, 0, data.Length);
                    if (count > 0)
                    {
                        oMemStream.Write(data, 0, count);
                    }
                    else
                    {
                        break;
                    }
                }
                // The copy left the position at the end; without rewinding the zip reader would
                // find no entries.
                oMemStream.Position = 0;
	
                // A read-only control keeps no hold on the file once its bytes are in memory.
                if (m_bIsReadOnly)
                {
                    m_oFileStream.Close();
                    m_oFileStream.Dispose();
                    m_oFileStream = null;
                }

                // Read the zip file in memory, for each of the files therein, unzip them
                // into the temporary directory
                ZipInputStream oZipInputStream = new ZipInputStream(oMemStream);

                ZipEntry entry;
				// GetNextEntry returns null after the last entry, which ends extraction.
				while ((entry = oZipInputStream.GetNextEntry()) != null)
				{
					// Only the file name is kept, so every entry lands directly in the temp
					// folder. A directory entry, whose name ends in a slash, gives an empty file
					// name and is skipped; two entries with the same file name in different
					// folders write the same file, the later one overwriting the earlier.
					string sEntryFileName = System.IO.Path.GetFileName(entry.Name);
					string sDestinationFile = m_sTempPath + sEntryFileName;

					if (sEntryFileName != String.Empty)
					{
                        using FileStream oStreamWriter = File.Create(sDestinationFile);

                        // Copy the contents of the file
						count = 2048;
						while (true)
						{
							// After GetNextEntry, Read returns only the current entry's
							// decompressed bytes and 0 at that entry's end, so this loop copies
							// exactly one file.
							count = oZipInputStream.Read(data, 0, data.Length);
							if (count > 0)
							{
								// Write the data to the output file.
								oStreamWriter.Write(data, 0, count);
							}
							else
							{
								break;
							}
						}
						// Closed explicitly; the using declaration disposes it again at the end of
						// the if block, which has no further effect.
						oStreamWriter.Close();
					}
				}
                oZipInputStream.Close();

				// If the Stamp2.xml file exists, we have a new style stamp
				// Otherwise, we need to read the V01 Stamp
				string sXMLFile = m_sTempPath + "Stamp2.xml";
				// The presence of Stamp2.xml selects the current format; any other archive goes to
				// the older-format reader.
				if (File.Exists(sXMLFile))
				{
					XmlRead(sXMLFile);
				}
				else
				{
					// The older reader is given the original archive path, not the extracted
					// files.
					LoadOldStampFormat(pFileName);
				}

				// Reaching here returns true whichever branch ran; XmlRead reports its own errors
				// through its own message box.
				return true;
			}
			catch (System.Exception error)
			{
				// Any exception during extraction or reading is reported with its message text,
				// shown in editable mode only.
				string sMessage = error.Message;
				string sTitle = Mirilix.Stamp.Properties.Resources.ErrorTitle;
                MessageBoxButton oButtons = MessageBoxButton.OK;
                MessageBoxImage oImage = MessageBoxImage.Hand;
                if (!m_bIsReadOnly) MessageBox.Show(sMessage, sTitle, oButtons, oImage);
                return false;
			}
            finally
            {
                // Runs on every exit, the early return included: property change recording is
                // switched on, the element flag gets its saved value back, and SetInitialState is
                // called on whatever StampProperties now holds, which may be the object XmlRead
                // installed.
                StampData.ShouldIgnoreChange = false;
                StampElementData.ShouldIgnoreChange = bIgnoreChange;
                StampProperties.SetInitialState();
            }

		}

        /// <summary>
        /// Converts an older-format stamp into the current element types. The older data counts Y
        /// from the bottom, so each vertical coordinate is mirrored as Size.Height minus Y, with a
        /// per-shape offset; the stamp-wide values are copied into StampProperties with units set
        /// to pixels and a transparent background.
        /// </summary>
        private void LoadOldStampFormat(string pStampFile)
        {
            // When the older reader returns null, neither Items nor StampProperties is changed.
            TSAnnotation tsAnn = TSAnnotation.LoadFromFile(pStampFile);
            if (tsAnn != null)
            {
                StampProperties.Author = tsAnn.Author;
                // The blend mode is carried over by its numeric value, so both enumerations need
                // the same numbering.
                StampProperties.BlendMode = (StampData.BlendModeStampEnum)tsAnn.BlendMode;
                StampProperties.HeightInPixels = tsAnn.Size.Height;
                StampProperties.WidthInPixels = tsAnn.Size.Width;
                StampProperties.Name = tsAnn.Name;
                // The older opacity is a percentage: 75 becomes 0.75.
                StampProperties.Opacity = tsAnn.Opacity / 100.0;
                StampProperties.Rotation = tsAnn.Rotation;
                StampProperties.Units = UnitsEnum.pixels;
                StampProperties.BackgroundBrush = Brushes.Transparent;

                // Existing elements are dropped before the converted ones are added, so Items ends
                // up in the sorted older order.
                Items.Clear();

                // Need to put these objects in the 'right' layerorder since the TSAnnotation code is just putting them in their read order
                tsAnn.TSObjects.Sort();

                ArrayList TSItems = tsAnn.TSObjects;
                foreach (object anObject in TSItems)
                {
                    // Now translate each of the elements into their WPF version

                    // Pen type Bezier Curve conversion
                    if (anObject is TSCurve)
                    {
                        // Each curve becomes one StampPath with a single cubic Bezier segment,
                        // placed at canvas origin (0, 0) with its points in absolute stamp
                        // coordinates.
                        TSCurve tsCurve = anObject as TSCurve;

                        // The object needs to be flipped vertically
                        // size.Height - (coord.Y)
                        BezierSegment aBez = new BezierSegment();

                        // Create the stamp curve
                        StampPath aCurve = new StampPath();
                        aCurve.TransactionManager = m_oTransactionManager;
                        aCurve.Tag = "Curve";
                        aCurve.BorderBrush = new SolidColorBrush(ConvertColor(tsCurve.StrokeColor));
                        Canvas.SetTop(aCurve, 0);
                        Canvas.SetLeft(aCurve, 0);

                        System.Drawing.PointF Point1 = tsCurve.Point1;
                        // Mirroring example: with a stamp height of 200, an older Y of 50 becomes
                        // 150.
                        double newY = tsAnn.Size.Height - Point1.Y;
                        aCurve.StartPoint = new Point(Point1.X, newY);

                        newY = tsAnn.Size.Height - tsCurve.Control1.Y;
                        aBez.Point1 = new Point(tsCurve.Control1.X, newY);

                        newY = tsAnn.Size.Height - tsCurve.Control2.Y;
                        aBez.Point2 = new Point(tsCurve.Control2.X, newY);

                        newY = tsAnn.Size.Height - tsCurve.Point2.Y;
                        aBez.Point3 = new Point(tsCurve.Point2.X, newY);

                        aCurve.LineWidth = tsCurve.PenWidth;

                        // Append the segment to the list of existing segments from the XAML
                        PathSegmentCollection baseCollection = aCurve.Segments.Clone();
                        baseCollection.Add(aBez);
                        aCurve.Segments = baseCollection;

                        // NaN width and height let layout size the path from its geometry.
                        aCurve.Width = aCurve.Height = double.NaN;

                        Items.Add(aCurve);
                    }
 
                    // Ellipse and circle conversion
                    else if (anObject is TSEllipse)
                    {
                        // Ellipses become StampEllipse elements sized directly from the older
                        // width and height.
                        TSEllipse tsEllipse = anObject as TSEllipse;

                        // The object needs to be flipped vertically
                        // size.Height - (coord.Y)
                        StampEllipse aCircle = new StampEllipse(m_oTransactionManager);

                        aCircle.Tag = "Ellipse";
                        aCircle.Width = tsEllipse.Width;
                        aCircle.Height = tsEllipse.Height;
                        // The left edge is X minus Width. Example: X 60 and Width 40 put the left
                        // edge at 20.
                        Canvas.SetLeft(aCircle, tsEllipse.X - tsEllipse.Width);

                        // The top is height minus Y minus half the ellipse height. Example: stamp
                        // height 200, Y 100 and ellipse height 30 give 200 - 100 - 15 = 85.
                        double newY = tsAnn.Size.Height - tsEllipse.Y - tsEllipse.Height / 2;
                        Canvas.SetTop(aCircle, newY);

                        // An unfilled ellipse is outline only, drawn with the older pen width.
                        if (!tsEllipse.Fill)
                        {
                            // If not filled, then set the background to transparent
                            aCircle.Background = Brushes.Transparent;
                            aCircle.LineWidth = tsEllipse.PenWidth;
                        }
                        else
                        {
                            // If the object is filled, then check for gradients, then check for the other properties
                            System.Drawing.PointF startPoint;
                            System.Drawing.PointF endPoint;
                            System.Drawing.Color startColor;
                            System.Drawing.Color endColor;

                            // A gradient takes priority over the plain fill color; its end points
                            // are mirrored like all other Y values and then made relative to a
                            // rect built from the element's X, Y, Width and Height.
                            if (tsEllipse.TryGetGradient(out startPoint, out endPoint, out startColor, out endColor))
                            {
                                // flip the points for the destination
                                startPoint.Y = tsAnn.Size.Height - startPoint.Y;
                                endPoint.Y = tsAnn.Size.Height - endPoint.Y;

                                aCircle.Background = GetGradientBrush(startPoint, endPoint, startColor, endColor, new Rect(aCircle.X, aCircle.Y, aCircle.Width, aCircle.Height));
                            }
                            else
                            {
                                aCircle.Background = new SolidColorBrush(ConvertColor(tsEllipse.FillColor));
                            }

                            // A filled shape without outline gets a line width of 0; the stroke
                            // color is still assigned below.
                            if (!tsEllipse.Outline)
                            {
                                aCircle.LineWidth = 0;
                            }
                            else
                            {
                                aCircle.LineWidth = tsEllipse.PenWidth;
                            }
                        }

                        // BorderBrush is the stroke color
                        aCircle.BorderBrush = new SolidColorBrush(ConvertColor(tsEllipse.StrokeColor));

                        // Add the ellipse to the canvas
                        Items.Add(aCircle);
                    }
 
                    // Rectangle conversion
                    else if (anObject is TSRectangle)
                    {
                        // Rectangles become StampRectangle elements with the older rectangle's
                        // size and X position.
                        TSRectangle tsRect = anObject as TSRectangle;

                        // The rectangle with the points need to be flipped vertically
                        // size.Height - (coord.Y)
                        StampRectangle aRect = new StampRectangle(m_oTransactionManager);
                        aRect.Tag = "Rectangle";

                        aRect.Width = (double)tsRect.Rect.Width;
                        aRect.Height = (double)tsRect.Rect.Height;
                        Canvas.SetLeft(aRect, (double)tsRect.Rect.X);

                        // Unlike the circle, the coordinate is upper left to lower right
                        double newY = tsAnn.Size.Height - tsRect.Rect.Y - tsRect.Rect.Height;
                        // The top is height minus Y minus the rectangle height. Example: stamp
                        // height 200, Y 20 and height 50 give a top of 130, so the rectangle
                        // covers 130 to 180.
                        Canvas.SetTop(aRect, newY);

                        // BorderBrush is the stroke color
                        aRect.BorderBrush = new SolidColorBrush(ConvertColor(tsRect.StrokeColor));

                        // Fill, gradient and outline follow the same rules as the ellipse
                        // conversion.
                        if (!tsRect.Fill)
                        {
                            aRect.Background = Brushes.Transparent;
                            aRect.LineWidth = tsRect.PenWidth;
                        }
                        else
                        {
                            System.Drawing.PointF startPoint;
                            System.Drawing.PointF endPoint;
                            System.Drawing.Color startColor;
                            System.Drawing.Color endColor;

                            if (tsRect.TryGetGradient(out startPoint, out endPoint, out startColor, out endColor))
                            {
                                // flip the points for the destination
                                startPoint.Y = tsAnn.Size.Height - startPoint.Y;
                                endPoint.Y = tsAnn.Size.Height - endPoint.Y;

                                aRect.Background = GetGradientBrush(startPoint, endPoint, startColor, endColor, new Rect(aRect.X, aRect.Y, aRect.Width, aRect.Height));
                            }
                            else
                            {
                                aRect.Background = new SolidColorBrush(ConvertColor(tsRect.FillColor));
                            }

                            if (!tsRect.Outline)
                            {
                                aRect.LineWidth = 0;
                            }
                            else
                            {
                                aRect.LineWidth = tsRect.PenWidth;
                            }
                        }

                        Items.Add(aRect);
                    }

                    // Text conversion
                    else if (anObject is TSText)
                    {
                        // Text becomes a borderless StampTextBox with a transparent background and
                        // no wrapping.
                        TSText tsText = anObject as TSText;

                        StampTextBox aText = new StampTextBox();
                        aText.TransactionManager = m_oTransactionManager;
                        aText.BorderThickness = new System.Windows.Thickness(0);
                        aText.Background = Brushes.Transparent;
                        aText.Text = tsText.Text;
                        aText.TextWrapping = TextWrapping.NoWrap;
                        aText.Tag = "TextBox";

                        // No attempt at font size mapping
                        string aFontName;
                        FontStyle aFontStyle;
                        FontWeight aFontWeight;

                        // Maps each older font name to a family, style and weight. Any name not
                        // listed, null included, reaches the default label and gets the same
                        // result as Helvetica.
                        switch (tsText.FontName)
                        {
                            case "Courier":
                                aFontName = "Courier New";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "Courier-Bold":
                                aFontName = "Courier New";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Bold;
                                break;

                            case "Courier-Oblique":
                                aFontName = "Courier New";
                                aFontStyle = FontStyles.Italic;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "Courier-BoldOblique":
                                aFontName = "Courier New";
                                aFontStyle = FontStyles.Italic;
                                aFontWeight = FontWeights.Bold;
                                break;

                            case "Helvetica":
                            default:
                                aFontName = "Arial";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "Helvetica-Bold":
                                aFontName = "Arial";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Bold;
                                break;

                            case "Helvetica-Oblique":
                                aFontName = "Arial";
                                aFontStyle = FontStyles.Italic;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "Helvetica-BoldOblique":
                                aFontName = "Arial";
                                aFontStyle = FontStyles.Italic;
                                aFontWeight = FontWeights.Bold;
                                break;

                            case "Times-Roman":
                                aFontName = "Times New Roman";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "Times-Bold":
                                aFontName = "Times New Roman";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Bold;
                                break;

                            case "Times-Italic":
                                aFontName = "Times New Roman";
                                aFontStyle = FontStyles.Italic;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "Times-BoldItalic":
                                aFontName = "Times New Roman";
                                aFontStyle = FontStyles.Italic;
                                aFontWeight = FontWeights.Bold;
                                break;

                            case "Symbol":
                                aFontName = "Symbol";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Normal;
                                break;

                            case "ZapfDingBats":
                                aFontName = "Wingdings 3";
                                aFontStyle = FontStyles.Normal;
                                aFontWeight = FontWeights.Normal;
                                break;
                        }
                        
                        // Marked as a standard font so that XmlRead re-resolves its family through
                        // StandardFontFamily when the stamp is loaded again.
                        aText.FontFamily = StandardFontFamily.FromFontName(aFontName);
                        aText.IsStandardFont = true;
                        aText.FontStyle = aFontStyle;
                        aText.FontWeight = aFontWeight;
                        // The size arrives as a string and is parsed with the format provider
                        // StampData.NFI; a value that fails to parse throws, and LoadFromFile then
                        // reports the whole load as failed.
                        aText.FontSize = double.Parse(tsText.FontSize, StampData.NFI);
                        aText.Foreground = new SolidColorBrush(ConvertColor(tsText.StampColor));

                        // Need to 'center' the text in the y axis because of the text box padding
                        // The 'X' position is left padded, so the 'X' position reads right
                        double x = 2;
                        double y = 1;

                        // The text box's own padding is offset by shifting left 2 and up 1, one
                        // more each when the text box has a positive LineWidth.
                        if (aText.LineWidth > 0)
                        {
                            x++;
                            y++;
                        }
                        // Example: an older X of 50 with no line width gives a left of 48.
                        Canvas.SetLeft(aText, tsText.X - x);

                        // The top subtracts the font size as well as Y. Example: stamp height 200,
                        // Y 30 and size 12 give 158, and the top is set to 157.
                        double newY = tsAnn.Size.Height - tsText.Y - double.Parse(tsText.FontSize, StampData.NFI);
                        Canvas.SetTop(aText, newY - y);

                        Items.Add(aText);

                        // Element was added directly through the canvas items
                        // so it needs to be resized here
                        aText.Width = StampProperties.WidthInPixels - aText.X;
                        // The box is stretched from its position to the stamp's right and bottom
                        // edges. Example: stamp width 300 and X 48 give a Width of 252.
                        aText.Height = StampProperties.HeightInPixels - aText.Y;
                    }

                    // Image conversion
                    else if (anObject is TSImage)
                    {
                        // Images are loaded from the path stored in the older data and sized to
                        // their pixel dimensions.
                        TSImage tsImage = anObject as TSImage;

                        StampImage aImage = new StampImage();
                        aImage.TransactionManager = m_oTransactionManager;
                        aImage.Tag = "Image";
                        aImage.FilePath = tsImage.Image;
                        aImage.LoadNewImage(aImage.FilePath);

                        // LoadNewImage must have filled SourceImage by now; its pixel height and
                        // width become the element size.
                        aImage.Height = (double)aImage.SourceImage.PixelHeight;
                        aImage.Width = (double)aImage.SourceImage.PixelWidth;

                        Canvas.SetLeft(aImage, (double)tsImage.X);

                        // The top is height minus Y minus the image height. Example: stamp height
                        // 200, Y 10 and an image 64 pixels high give 126.
                        double newY = tsAnn.Size.Height - tsImage.Y - aImage.Height;
                        Canvas.SetTop(aImage, newY);

                        // The older stamp's transparent color becomes the image's mask color, each
                        // channel cast to a byte.
                        aImage.MaskColor = System.Windows.Media.Color.FromRgb((Byte)tsAnn.TransparentColorR, (Byte)tsAnn.TransparentColorG, (Byte)tsAnn.TransparentColorB);

                        Items.Add(aImage);
                    }

                    // Line conversion
                    else if (anObject is TSLine)
                    {
                        // Lines become a StampPath placed at the mirrored first point, with the
                        // second point stored relative to it.
                        TSLine tsLine = anObject as TSLine;

                        // The object needs to be flipped vertically
                        // size.Height - (coord.Y)
                        StampPath aLine = new StampPath();
                        aLine.Tag = "Line";
                        aLine.TransactionManager = m_oTransactionManager;
                        aLine.BorderBrush = new SolidColorBrush(ConvertColor(tsLine.LineColor));
                        aLine.LineWidth = tsLine.PenWidth;

                        // First point is the start point
                        double startX = tsLine.Point1.X;
                        double startY = tsAnn.Size.Height - tsLine.Point1.Y;
                        Canvas.SetLeft(aLine, startX);
                        Canvas.SetTop(aLine, startY);

                        // Need to adjust for the start point before adding the end point
                        double aY = tsAnn.Size.Height - tsLine.Point2.Y;
                        // Example: stamp height 200, Point1 (10, 20) and Point2 (50, 80) place the
                        // path at (10, 180) and add the point (40, -60).
                        Point alteredPoint = new Point(tsLine.Point2.X - tsLine.Point1.X, aY - startY);
                        aLine.AddPoint(alteredPoint);

                        Items.Add(aLine);
                    }

                    // Polygon and Polyline (Attribute Style) conversion
                    else if (anObject is TSLinePath)
                    {
                        // Polylines and polygons become a StampPath; IsClosed comes from the older
                        // Close flag and the tag records which kind it is.
                        TSLinePath tsPath = anObject as TSLinePath;

                        // The object needs to be flipped vertically
                        // size.Height - (coord.Y)
                        StampPath aPath = new StampPath();
                        aPath.TransactionManager = m_oTransactionManager;
                        aPath.IsClosed = tsPath.Close;
                        if (aPath.IsClosed)
                        {
                            aPath.Tag = "Polygon";
                        }
                        else
                        {
                            aPath.Tag = "Polyline";
                        }

                        // Placed at canvas origin, so the points below are absolute mirrored
                        // coordinates.
                        Canvas.SetTop(aPath, 0);
                        Canvas.SetLeft(aPath, 0);

                        // Start Point is always set
                        System.Drawing.PointF point1 = tsPath.StartPoint;
                        double newY = tsAnn.Size.Height - point1.Y;
                        aPath.StartPoint = new Point(point1.X, newY);

                        // Need to adjust the extents after doing the conversion, so 
                        // we set the first point first
                        double x1, x2, y1, y2;
                        // The extents start at the first point and grow with every further point,
                        // giving the bounding box used for a gradient fill.
                        x1 = x2 = point1.X;
                        y1 = y2 = newY;

                        List<System.Drawing.PointF> points = tsPath.GetPoints();
                        // Example: stamp height 100, start (10, 80) and points (0, 90), (40, 60),
                        // (20, 10) give mirrored Y values 20, 10, 40 and 90, so the box spans X 0
                        // to 40 and Y 10 to 90.
                        foreach (System.Drawing.PointF point in points)
                        {
                            newY = tsAnn.Size.Height - point.Y;
                            aPath.AddPoint(new Point(point.X, newY));

                            // Check the extents
                            if (point.X < x1) x1 = point.X;
                            if (point.X > x2) x2 = point.X;
                            if (newY < y1) y1 = newY;
                            if (newY > y2) y2 = newY;
                        }

                        // The line width is set from the older pen width in every case; for paths
                        // the outline is controlled through the border brush instead.
                        aPath.LineWidth = tsPath.PenWidth;
                        if (tsPath.Fill)
                        {
                            System.Drawing.PointF startPoint;
                            System.Drawing.PointF endPoint;
                            System.Drawing.Color startColor;
                            System.Drawing.Color endColor;

                            if (tsPath.TryGetGradient(out startPoint, out endPoint, out startColor, out endColor))
                            {
                                // flip the points for the destination
                                startPoint.Y = tsAnn.Size.Height - startPoint.Y;
                                endPoint.Y = tsAnn.Size.Height - endPoint.Y;

                                // The gradient is made relative to the bounding box of the
                                // mirrored points.
                                aPath.Background = GetGradientBrush(startPoint, endPoint, startColor, endColor, new Rect(new Point(x1, y1), new Point(x2, y2)));
                            }
                            else
                            {
                                aPath.Background = new SolidColorBrush(ConvertColor(tsPath.FillColor));
                            }

                            // A filled path without outline gets a transparent border.
                            if (tsPath.Outline)
                            {
                                aPath.BorderBrush = new SolidColorBrush(ConvertColor(tsPath.StrokeColor));
                            }
                            else
                            {
                                aPath.BorderBrush = Brushes.Transparent;
                            }
                        }
                        else
                        {
                            // An unfilled path is stroke only.
                            aPath.Background = Brushes.Transparent;
                            aPath.BorderBrush = new SolidColorBrush(ConvertColor(tsPath.StrokeColor));
                        }
                        Items.Add(aPath);
                    }
                }

            }
        }

		// This function loads an instance of this control from an XML file
		public bool XmlRead(string pFileName)
		{
            // Rebuilds Items, and StampProperties if present, from a version 2.0 XML file. The
            // reader is declared outside the try so finally can close it on every path.
            XmlTextReader oXmlTextReader = null;
			try
			{
				// Clear the element list, create a new XmlTextReader to read the Xml file
				this.Items.Clear();
				// Items and the list of files to zip are cleared before parsing, so a failure part
				// way leaves only the elements read so far.
				m_oIncludedFiles.Clear();

                // The file is decoded as UTF-8, which is what XmlWrite writes.
                oXmlTextReader = new XmlTextReader(new StreamReader(pFileName, System.Text.Encoding.UTF8));

				oXmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
				// Whitespace nodes are dropped, so the FirstChild and ChildNodes walks in
				// ProcessStampElement meet only content nodes; a document containing a DTD throws
				// and ends in the catch below.
				oXmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(oXmlTextReader);

				// Page root
				if (xmlDoc.DocumentElement.Name == "MirilixStamp")
				{
					// Only accept for version 2.0 files
					if (xmlDoc.DocumentElement.Attributes.GetNamedItem("Version").Value != "2.0")
					{
                        // A Version other than 2.0 stops the read with a message; a missing
                        // Version attribute throws instead and is reported through the catch. A
                        // root with another name is passed over entirely and the method still
                        // returns true, with Items empty.
                        string sMessage = Mirilix.Stamp.Properties.Resources.WrongVersion;
                        string sTitle = Mirilix.Stamp.Properties.Resources.ErrorTitle;
                        MessageBoxButton oButtons = MessageBoxButton.OK;
                        MessageBoxImage oImage = MessageBoxImage.Hand;
                        if (!m_bIsReadOnly) MessageBox.Show(sMessage, sTitle, oButtons, oImage);
                        return false;
					}

					// Iterate through all the nodes, there are basically two:
					// StampData and Elements

					XmlNodeList oNodes = xmlDoc.DocumentElement.ChildNodes;
					// Only element children are handled; StampData and Elements are recognised by
					// name and any other element is ignored.
					foreach (XmlNode oNode in oNodes)
					{
						if (oNode.NodeType == XmlNodeType.Element)
						{
                            if (oNode.Name == "StampData")
                            {
                                // The old properties object is unhooked so its changes no longer
                                // reach StampProperties_PropertyChanged. If parsing gives
                                // something that is not a StampData, a default object is used; the
                                // handler is hooked to the new object and its initial state set.
                                StampProperties.PropertyChanged -= StampProperties_PropertyChanged;
                                StampProperties = XamlReader.Parse(oNode.OuterXml) as StampData;
                                if (StampProperties == null) StampProperties = new StampData();
                                StampProperties.PropertyChanged += StampProperties_PropertyChanged;
                                StampProperties.SetInitialState();
                            }
                            else if (oNode.Name == "Elements")
							{
								XmlNodeList oElements = oNode.ChildNodes;
							
                                FrameworkElement oFrameworkElement;
                                foreach (XmlNode oElement in oElements)
                                {
                                    // Elements that ProcessStampElement cannot turn into an
                                    // element are skipped.
                                    oFrameworkElement = ProcessStampElement(oElement);
                                    if (oFrameworkElement == null) continue;
                                    // The saved Index is clamped to the current count so Insert
                                    // cannot go out of range. Example: with two elements loaded,
                                    // an element saved with Index 3 is inserted at position 2.
                                    int index = Math.Min((oFrameworkElement as StampElementData).Index, this.Items.Count);
                                    this.Items.Insert(index, oFrameworkElement);
                                    // Each loaded element is given this control's transaction
                                    // manager.
                                    if (oFrameworkElement is StampElementData)
                                    {
                                        (oFrameworkElement as StampElementData).TransactionManager = m_oTransactionManager;
                                        if (oFrameworkElement is StampTextBox)
                                        {
                                            StampTextBox oTextBox = oFrameworkElement as StampTextBox;
                                            
                                            // This was found to mitigate a memory leak related to TextFormattingMode.
                                            // It also helps us avoid jagged text and gross thickness scaling. Particularly at small sizes. T32834
                                            if (oTextBox.IsStandardFont)
                                            {
                                                // Standard fonts are re-resolved by their family
                                                // name string through StandardFontFamily instead of
                                                // keeping the family object the parser produced.
                                                oTextBox.FontFamily = StandardFontFamily.FromFontName(oTextBox.FontFamily.ToString());
                                            }
                                        }
                                    }
                                }
							}
						}
					}
				}

				return true;
			}
			catch (System.Exception error)
			{
				// Parsing and XAML errors are reported with their message, in editable mode only,
				// and return false.
				string sMessage = error.Message;
				string sTitle = Mirilix.Stamp.Properties.Resources.ErrorTitle;
                MessageBoxButton oButtons = MessageBoxButton.OK;
                MessageBoxImage oImage = MessageBoxImage.Hand;
                if (!m_bIsReadOnly) MessageBox.Show(sMessage, sTitle, oButtons, oImage);
				return false;
			}
            finally
            {
                // Closes the reader whether parsing succeeded or not.
                if (oXmlTextReader != null)
                {
					oXmlTextReader.Close();
				}
            }
		}

        /// <summary>
        /// Turns one child of the Elements node into a stamp element. Text boxes, paths, pen
        /// strokes and images have their XML edited or split before XamlReader parses them; an
        /// element still null after that, and every other element type, is parsed as-is at the end.
        /// The node passed in is modified in place.
        /// </summary>
        public StampElementData ProcessStampElement(XmlNode element)
        {
            bool bCurrentState = StampElementData.ShouldIgnoreChange;
            // The element flag is raised while parsing and put back to its earlier value at the
            // end.
            StampElementData.ShouldIgnoreChange = true;

            StampElementData oElement = null;
            PathSegmentCollection oSegments = null;
            if (element.Name == "StampTextBox")
            {

                try
                {
                    XmlNodeList nodes = element.ChildNodes;
                    foreach (XmlNode oNode in nodes)
                    {
                        // A TextDecorations property whose first child is x:Null is removed before
                        // parsing. Any exception here, from this check or from parsing, is
                        // swallowed and leaves oElement null for the generic parse at the end.
                        if (oNode.Name == "StampTextBox.TextDecorations" && oNode.FirstChild.Name == "x:Null")
                        {
                            element.RemoveChild(oNode);
                        }
                    }
                    
                    oElement = XamlReader.Parse(element.OuterXml) as StampElementData;
                }
                catch { }
            }

            // The segments are parsed separately and replayed through AddPoint and
            // AddBezierSegment, so the path builds its geometry through its own methods rather
            // than from the parsed segment list.
            if (element.Name == "StampPath")
            {
                oSegments = new PathSegmentCollection();

                // The first child element holds the segments, one XAML fragment per child.
                XmlNodeList nodes = element.FirstChild.ChildNodes;
                foreach (XmlNode oNode in nodes)
                {
                    object oObject = XamlReader.Parse(oNode.OuterXml);

                    PathSegment oPathSegment = oObject as PathSegment;
                    oSegments.Add(oPathSegment);
                }
                // The segment block is removed before the rest of the path is parsed. This branch
                // has no try block, so an exception here reaches XmlRead's catch.
                element.RemoveChild(element.FirstChild);
                oElement = XamlReader.Parse(element.OuterXml) as StampElementData;
                foreach (PathSegment oPathSeg in oSegments)
                {
                    // Line segments add a point, Bezier segments are copied with their three
                    // points and stroke flag, and any other segment type is dropped.
                    if (oPathSeg is LineSegment)
                    {
                        LineSegment oLineSegment = oPathSeg as LineSegment;
                        (oElement as StampPath).AddPoint(oLineSegment.Point);
                    }
                    else if (oPathSeg is BezierSegment)
                    {
                        BezierSegment oBezSegment = oPathSeg as BezierSegment;
                        (oElement as StampPath).AddBezierSegment(new BezierSegment(oBezSegment.Point1, oBezSegment.Point2, oBezSegment.Point3, oBezSegment.IsStroked));
                    }
                }
            }

            else if (element.Name == "StampPenStroke")
            {
                try
                {
                    StylusPointCollection oPoints = new StylusPointCollection();

                    // Get the drawingAttributes
                    XmlNode penAttributesParent = element.FirstChild.FirstChild.FirstChild;
                    // The pen data nests three levels deep: the first child of that inner node is
                    // the DrawingAttributes fragment, and its next sibling holds one StylusPoint
                    // fragment per child.
                    XmlNode aNode = penAttributesParent.FirstChild;
                    DrawingAttributes drawingAttributes = (DrawingAttributes)XamlReader.Parse(aNode.OuterXml);

                    // Get the stroke
                    XmlNode sps = penAttributesParent.NextSibling;
                    XmlNodeList nodes = sps.ChildNodes;

                    foreach (XmlNode oNode in nodes)
                    {
                        string aString = oNode.OuterXml;
                        StylusPoint point = (StylusPoint)System.Windows.Markup.XamlReader.Parse(aString);
                        oPoints.Add(point);
                    }

                    // With the stroke block removed the rest parses as a StampPenStroke, which
                    // then gets the rebuilt stroke, its drawing attributes and the ink canvas, and
                    // is made visible.
                    element.RemoveChild(element.FirstChild);
                    oElement = XamlReader.Parse(element.OuterXml) as StampElementData;
                    StampPenStroke aSPS = oElement as StampPenStroke;
                    aSPS.SetPenStroke(new Stroke(oPoints), InkCanvasMain, false);
                    aSPS.PenStroke.DrawingAttributes = drawingAttributes;
                    aSPS.Visibility = Visibility.Visible;
                }
                catch
                {
                    // Any failure returns null at once, without the generic parse, so XmlRead
                    // skips this element.
                    return null;
                }
            }

            else if (element.Name == "StampImage")
            {
                try
                {
                    XmlNodeList nodes = element.ChildNodes;
                    foreach (XmlNode oNode in nodes)
                    {
                        // The serialized SourceImage is dropped; the bitmap is reloaded from the
                        // extracted file instead.
                        if (oNode.Name == "StampImage.SourceImage")
                        {
                            element.RemoveChild(oNode);
                        }
                    }

                    oElement = XamlReader.Parse(element.OuterXml) as StampElementData;

                    // Only the file name of the saved path is used; the image is loaded from the
                    // folder LoadFromFile extracted into.
                    string fileName = System.IO.Path.GetFileName((oElement as StampImage).FilePath);
                    string finalImagePath = m_sTempPath + fileName;
                    (oElement as StampImage).LoadNewImage(finalImagePath);

                }
                catch
                {
                    // A failed image falls through to the generic parse below.
                    oElement = null;
                }
            }

            // Generic parse for every other element type and for text boxes or images that failed
            // above; an error leaves null, which XmlRead skips.
            if (oElement == null)
            {
                try
                {
                    oElement = XamlReader.Parse(element.OuterXml) as StampElementData;
                }
                catch { }
            }

            StampElementData.ShouldIgnoreChange = bCurrentState;
            return oElement;
        }

        // This function stores the stamp in a V2.0 .stamp file
		public bool SaveToFile(string pFileName)
		{
			// Everything is built in a new temp folder and then zipped over pFileName; this folder
			// is separate from the one a load extracted into, which is left untouched.
			try
			{
				// Create a temporary folder, change the path
				Guid guid = Guid.NewGuid();
				string hash = guid.ToString().Replace("-", "");

				string aPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software");
				aPath = System.IO.Path.Combine(aPath, string.Format("Stamp-{0}", hash));
				// A backslash is appended here, while LoadFromFile appends the platform separator.
				aPath += "\\";
				// An existing folder with this name is emptied first.
				if (Directory.Exists(aPath))
				{
					Directory.Delete(aPath, true);
				}
				Directory.CreateDirectory(aPath);

				// Create an Xml file with the name Stamp2.xml as the base stamp
				string xmlFilePath = aPath + "Stamp2.xml";
				// XmlWrite writes the XML and also copies images into this folder, adding them to
				// the include list; when it fails it has already shown its own message.
				if (!XmlWrite(xmlFilePath))
				{
					return false;
				}
				m_oIncludedFiles.Add(xmlFilePath);

				string v1StampFilePath = aPath + "Stamp.xml";
				// Generates a tiny reader compatible stamp that says, don't open this in a reader, use a writer
				FileStream oFileStream = new FileStream(v1StampFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				// The resource string is written one byte per character, each cast keeping only
				// the low 8 bits in the default unchecked context, so only characters up to U+00FF
				// are stored unchanged.
				string data = Mirilix.Stamp.Properties.Resources.Stamp;
				byte[] theBytes = new byte[data.Length];

				for (int i = 0; i < data.Length; i++)
					theBytes[i] = (byte)data[i];

				oFileStream.Write(theBytes, 0, theBytes.Length);
				oFileStream.Close();

				// Add it to the files to be zipped
				m_oIncludedFiles.Add(v1StampFilePath);

				// Zip it up in the destination path

				// Stampish error checking
				if (File.Exists(pFileName) && (File.GetAttributes(pFileName) & FileAttributes.ReadOnly) != 0)
				{
					// A read-only target stops the save before the target is touched.
					string sMessage = Mirilix.Stamp.Properties.Resources.ReadOnly;
					string sTitle = "Mirilix Stamp Editor";
					MessageBoxButton oButtons = MessageBoxButton.OK;
					MessageBoxImage oImage = MessageBoxImage.Hand;
                    if (!m_bIsReadOnly) MessageBox.Show(sMessage, sTitle, oButtons, oImage);
					return false;
				}

                try
                {
                    // The held stream is closed so the target can be recreated with exclusive
                    // access; FileMode.Create truncates an existing file.
                    if (m_oFileStream != null) m_oFileStream.Close();
                    m_oFileStream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    string aMessage = Mirilix.Stamp.Properties.Resources.CantSaveErrorMessage;
                    aMessage = string.Format(aMessage, pFileName);
                    string aTitle = Mirilix.Stamp.Properties.Resources.ErrorTitle;
                    if (!m_bIsReadOnly) MessageBox.Show(aMessage, aTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    // When the target cannot be opened, it is reopened for reading so the control
                    // again holds it as after a load.
                    m_oFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return false;
                }

                using ZipOutputStream oZipOutputStream = new ZipOutputStream(m_oFileStream);
				// Level 9 is the strongest compression the zip library offers.
				oZipOutputStream.SetLevel(9);

				// Files that no longer exist are skipped; every existing file becomes one entry
				// named by its file name only, matching the flat extraction in LoadFromFile.
				foreach (string sFile in m_oIncludedFiles)
				{
					if (File.Exists(sFile))
					{
						// Get the file contents in a byte array
						FileStream fs = File.OpenRead(sFile);
						// Each file is read whole into memory before it is written to the archive.
						byte[] buf = new byte[fs.Length];
						fs.Read(buf, 0, buf.Length);
						ZipEntry entry = new ZipEntry(System.IO.Path.GetFileName(sFile));
						entry.DateTime = System.DateTime.Now;
						fs.Close();

						// Write it into the Zip Stream
						oZipOutputStream.PutNextEntry(entry);
						oZipOutputStream.Write(buf, 0, buf.Length);
					}
				}
				// Finish writes the zip directory; with the library's default stream ownership,
				// Close also closes m_oFileStream, which is why it is reopened below.
				oZipOutputStream.Finish();
                oZipOutputStream.Close();

                // The saved file is reopened for reading and held, as after a load.
                m_oFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                // The include list is emptied only after a successful save.
                m_oIncludedFiles.Clear();
				return true;
			}
			catch
			{
				// Any other failure returns false without a message.
				return false;
			}
		}

		// This function writes the elements as an xml file
        private bool XmlWrite(string xmlFilePath)
		{
            // Writes the root element with a Version attribute of 2.0, then the XAML of
            // StampProperties, then an Elements node with one XAML fragment per item, which is the
            // layout XmlRead reads back.
            XmlTextWriter oXmlTextWriter = null;
            try
            {
                // Overwrites any existing file and writes UTF-8, which XmlRead decodes.
                oXmlTextWriter = new XmlTextWriter(new StreamWriter(xmlFilePath, false, System.Text.Encoding.UTF8));
                oXmlTextWriter.Formatting = Formatting.Indented;
                oXmlTextWriter.Indentation = 2;

                // Serialize the stampData
                XamlDesignerSerializationManager serializationManager = new XamlDesignerSerializationManager(oXmlTextWriter);
                // Expression mode makes XamlWriter write expressions such as bindings rather than
                // their current values.
                serializationManager.XamlWriterMode = XamlWriterMode.Expression;
                oXmlTextWriter.WriteStartDocument();
                // The root element
                oXmlTextWriter.WriteStartElement("MirilixStamp");
                {
                    oXmlTextWriter.WriteStartAttribute("Version");
                    oXmlTextWriter.WriteValue("2.0");
                    oXmlTextWriter.WriteEndAttribute();

                    // XamlWriter names the element after the object's type, which is how XmlRead
                    // finds the StampData node.
                    XamlWriter.Save(StampProperties, serializationManager);

                    // The second part of the XML contains all stamp elements
                    oXmlTextWriter.WriteStartElement("Elements");
                    {
                        // Each item's Index is set to its position before it is saved, so XmlRead
                        // can reinsert elements in the same order. Example: the third item is
                        // saved with Index 2.
                        for (int n = 0; n < Items.Count; n++)
                        {
                            // A new serialization manager is made for each item, all writing to
                            // the same writer.
                            serializationManager = new XamlDesignerSerializationManager(oXmlTextWriter);
                            serializationManager.XamlWriterMode = XamlWriterMode.Expression;

                            FrameworkElement oXaml = Items[n] as FrameworkElement;
                            if (oXaml != null)
                            {
                                (oXaml as StampElementData).Index = n;

                                // An image is copied into the save folder and saved without its
                                // bitmap: SourceImage is nulled for serialization and then
                                // restored, so the XAML carries only the file path and the image
                                // travels as its own zip entry.
                                if (oXaml is StampImage)
                                {
                                    StampImage oStampImage = oXaml as StampImage;
                                    string aPath = Path.GetDirectoryName(xmlFilePath);
                                    string finalImagePath = aPath + Path.DirectorySeparatorChar + Path.GetFileName(oStampImage.FilePath);
                                    oStampImage.SaveOriginal(finalImagePath);
                                    // FilePath stays pointing at the copy in the save folder
                                    // afterwards.
                                    oStampImage.FilePath = finalImagePath;

                                    m_oIncludedFiles.Add(oStampImage.FilePath);
                                    BitmapSource aImage = oStampImage.SourceImage;
                                    oStampImage.SourceImage = null;
                                    XamlWriter.Save(oXaml, serializationManager);
                                    oStampImage.SourceImage = aImage;
                                }
                                else if (oXaml is StampPenStroke)
                                {
                                    // Pen strokes and all other items are saved the same way.
                                    XamlWriter.Save(oXaml, serializationManager);
                                }
                                else
                                {
                                    XamlWriter.Save(oXaml, serializationManager);
                                }
                            }
                        }
                    }
                    oXmlTextWriter.WriteEndElement();
                }
                // Closes the root element; the Elements element was closed just before.
                oXmlTextWriter.WriteEndElement();
                oXmlTextWriter.WriteEndDocument();

                // Closed here so the file is complete before SaveToFile zips it; the finally block
                // closes it again on every path.
                oXmlTextWriter.Close();
                return true;
            }
            catch (Exception oException)
            {
                // A failure is reported as the generic save message plus the exception text, in
                // editable mode only.
                string sMessage = Mirilix.Stamp.Properties.Resources.CantSaveGeneric + " " + oException.Message;
                string sTitle = Mirilix.Stamp.Properties.Resources.ErrorTitle;
                MessageBoxButton oButtons = MessageBoxButton.OK;
                MessageBoxImage oImage = MessageBoxImage.Hand;
                if (!m_bIsReadOnly) MessageBox.Show(sMessage, sTitle, oButtons, oImage);
                return false;
            }
            finally
            {
                if (oXmlTextWriter != null)
                {
                    oXmlTextWriter.Close();
                }
            }

		}

		/// <summary>
		/// Renders the template's canvas to a PNG file at 96 DPI, sized from Width and Height
		/// truncated to whole pixels, so 300.7 becomes 300. A non-solid canvas background is
		/// swapped for transparent while rendering, then the old brush and its MultiBinding are put
		/// back.
		/// </summary>
		public bool exportToImage(string path)
		{
			RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.Width, (int)this.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            
            // The template must already be applied and contain CanvasPanel.
            Canvas canvas = Template.FindName("CanvasPanel", this) as Canvas;
            Brush oldBrush = canvas.Background;
            // The MultiBinding is captured because assigning a local Background replaces the
            // binding, so it has to be set again afterwards.
            System.Windows.Data.MultiBinding oldMultiBinding = System.Windows.Data.BindingOperations.GetMultiBinding(canvas, System.Windows.Controls.Control.BackgroundProperty);
            if (!(canvas.Background is SolidColorBrush))
            {
                canvas.Background = Brushes.Transparent;
            }
            // Layout is updated after the background swap so the render picks it up.
            canvas.UpdateLayout();
            bmp.Render(canvas);

			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bmp));
			// FileMode.Create overwrites an existing file.
			using (var stream = File.Open(path, FileMode.Create))
			{
				encoder.Save(stream);
			}

            canvas.Background = oldBrush;
            canvas.SetBinding(System.Windows.Controls.Control.BackgroundProperty, oldMultiBinding);
            return true;
		}

        /// <summary>
        /// Renders the stamp into a GDI+ bitmap of the given size on a white, optionally rounded
        /// background: the control is placed in a uniformly stretched Viewbox inside a Border, laid
        /// out by hand, rendered, encoded as PNG and decoded into a System.Drawing.Bitmap.
        /// </summary>
        public System.Drawing.Bitmap GetGDIBitmap(double pWidth, double pHeight, int pCornerRadius)
        {
            // The size is truncated to whole pixels; 64.9 by 32 gives a 64 by 32 bitmap.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)pWidth, (int)pHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

            Viewbox viewbox = new Viewbox();
            // Uniform stretch scales the stamp to fit without distortion, leaving any spare space
            // as the border's white background.
            viewbox.Stretch = Stretch.Uniform;

            Border border = new Border();
            border.Background = Brushes.White;
            border.Width = pWidth;
            border.Height = pHeight;
            // The corner radius only rounds the white border background.
            border.CornerRadius = new CornerRadius(pCornerRadius);
            border.Child = viewbox;

            // and Viewbox.Child the StampRenderer
            viewbox.Child = this;

            // Render the images
            // Had to add this because they weren't being rendered if not on canvas
            System.Windows.Size desiredSize = new System.Windows.Size(pWidth, pHeight);
            // The border tree is not hosted anywhere, so Measure and Arrange on the full size are
            // what give it a layout before rendering.
            border.Measure(desiredSize);
            border.Arrange(new Rect(desiredSize));
            border.UpdateLayout();

            // The background is swapped and restored the same way as in exportToImage.
            Canvas canvas = Template.FindName("CanvasPanel", this) as Canvas;
            Brush oldBrush = canvas.Background;
            System.Windows.Data.MultiBinding oldMultiBinding = System.Windows.Data.BindingOperations.GetMultiBinding(canvas, System.Windows.Controls.Control.BackgroundProperty);
            if (!(canvas.Background is SolidColorBrush))
            {
                canvas.Background = Brushes.Transparent;
            }
            
            // Each item is arranged at its own X and Y with its current actual size before
            // rendering, and the loop after rendering arranges it back at the origin.
            foreach (StampElementData element in this.Items)
            {
                System.Windows.Size desiredSize2 = new System.Windows.Size(element.ActualWidth, element.ActualHeight);
                element.Measure(desiredSize2);
                element.Arrange(new Rect(new System.Windows.Point(element.X, element.Y), desiredSize2));
                element.UpdateLayout();
            }
            
            bmp.Render(border);

            foreach (StampElementData element in this.Items)
            {
                System.Windows.Size desiredSize2 = new System.Windows.Size(element.ActualWidth, element.ActualHeight);
                element.Measure(desiredSize2);
                element.Arrange(new Rect(desiredSize2));
                element.UpdateLayout();
            }

            PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bmp));
			// The PNG round trip turns the WPF bitmap into bytes System.Drawing can decode.
			MemoryStream stream = new MemoryStream();
			encoder.Save(stream);
			System.Drawing.Bitmap bitmap;
			// A GDI+ bitmap built from a stream needs that stream for its whole lifetime, so it is
			// copied into a new Bitmap and the stream can then be closed.
			using (System.Drawing.Bitmap oStreamBitmap = new System.Drawing.Bitmap(stream))
			{
				bitmap = new System.Drawing.Bitmap(oStreamBitmap);
			}
			stream.Close();
			stream.Dispose();

			canvas.Background = oldBrush;
            canvas.SetBinding(System.Windows.Controls.Control.BackgroundProperty, oldMultiBinding);
            // The control is detached from the Viewbox so it can be given another parent; a WPF
            // element can have only one.
            viewbox.Child = null;
            return bitmap;
        }

		#region Dependency Properties and Wraper Functions
        /// <summary>
        /// Dependency property backing StampProperties, which makes the stamp-wide settings
        /// available to bindings and styles.
        /// </summary>
        public static readonly DependencyProperty StampPropertiesProperty = 
            DependencyProperty.Register("StampProperties", typeof(StampData), typeof(StampControl));

		public StampData StampProperties
		{
			get { return (StampData)GetValue(StampPropertiesProperty); }
			set { SetValue(StampPropertiesProperty, value); }
		}

        /// <summary>
        /// Records StampProperties.LastTransaction for each property change, except the unit-based
        /// width and height and except while the static ignore flag is set.
        /// </summary>
        private void StampProperties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HeightInUnits" || e.PropertyName == "WidthInUnits") return;
            if (StampData.ShouldIgnoreChange) return;
            m_oTransactionManager.AddTransaction(StampProperties.LastTransaction);
        }

        public StampData GetStampData()
        {
            return StampProperties;
        }

        /// <summary>
        /// Replaces the properties object and calls SetInitialState on the new one.
        /// </summary>
        public void SetStampData(StampData pData)
        {
            StampProperties = pData;
            StampProperties.SetInitialState();
        }

        // Ink Canvas
        public static readonly DependencyProperty InkCanvasMainProperty =
            DependencyProperty.Register("InkCanvasMain", typeof(InkCanvas), typeof(StampControl));
        /// <summary>
        /// Creates the separate ink canvas used for pen editing. It starts collapsed and
        /// transparent, clips to its bounds and takes its width, height and opacity from this
        /// control by binding; showing or collapsing it later runs InkCanvasMain_IsVisibleChanged.
        /// </summary>
        public void InitInkCanvas()
        {
            InkCanvasMain = new InkCanvas();
            InkCanvasMain.Visibility = Visibility.Collapsed;
            InkCanvasMain.Background = Brushes.Transparent;
            InkCanvasMain.ClipToBounds = true;

            // The eraser is a 5 by 5 ellipse; the inverted editing mode, used by a pen's eraser
            // end, erases by point, which splits strokes instead of removing them whole.
            InkCanvasMain.EraserShape = new EllipseStylusShape(5.0, 5.0);
            InkCanvasMain.EditingModeInverted = InkCanvasEditingMode.EraseByPoint;

            // New strokes default to 1 by 1 units.
            InkCanvasMain.DefaultDrawingAttributes.Width = 1.0;
            InkCanvasMain.DefaultDrawingAttributes.Height = 1.0;

            InkCanvasMain.StrokeCollected += InkCanvasMain_StrokeCollected;
            InkCanvasMain.StrokeErased += InkCanvasMain_StrokeErased;
            InkCanvasMain.IsVisibleChanged += InkCanvasMain_IsVisibleChanged;

            InkCanvasMain.MouseLeftButtonDown += InkCanvasMain_MouseLeftButtonDown;
            InkCanvasMain.MouseLeftButtonUp += InkCanvasMain_MouseLeftButtonUp;
            InkCanvasMain.PreviewMouseLeftButtonDown += InkCanvasMain_PreviewMouseLeftButtonDown;

            InkCanvasMain.StylusDown += InkCanvasMain_StylusDown;
            InkCanvasMain.StylusUp += InkCanvasMain_StylusUp;

            // A fresh canvas starts with no pending erase.
            m_bInkEraseOccured = false;

            Binding oBindingWidth = new Binding("Width");
            oBindingWidth.Source = this;
            InkCanvasMain.SetBinding(InkCanvas.WidthProperty, oBindingWidth);

            Binding oBindinHeight = new Binding("Height");
            oBindinHeight.Source = this;
            InkCanvasMain.SetBinding(InkCanvas.HeightProperty, oBindinHeight);

            Binding oBindingOpacity = new Binding("Opacity");
            oBindingOpacity.Source = this;
            InkCanvasMain.SetBinding(InkCanvas.OpacityProperty, oBindingOpacity);
        }
        /// <summary>
        /// Holds the ink canvas made by InitInkCanvas, which is also handed to pen strokes as their
        /// linked canvas.
        /// </summary>
        public InkCanvas InkCanvasMain
        {
            get { return (InkCanvas)GetValue(InkCanvasMainProperty); }
            set { SetValue(InkCanvasMainProperty, value); }
        }

        /// <summary>
        /// Static, so shared by every StampControl: IsInkDirty is set when a stroke is collected or
        /// erased, and IsActivelyWriting is cleared when a stroke is collected and checked by
        /// CleanupFromEscape.
        /// </summary>
        public static bool IsInkDirty = false;
        public static bool IsActivelyWriting = false;
        // Used to ignore mouse clicks when using pen, allows to test if a new stroke should be added or erased (since can discriminate between the two)
        private bool bHideStroke = true; // Prevent issues with the stroke stuck in the collected state

        /// <summary>
        /// Three parallel lists filled by HideAndSyncAllNormalCanvasStrokes: entry i of each holds
        /// one pen stroke item's index in Items, its point count and its first stylus point, which
        /// UpdateFromErasure uses to recognise strokes that are still unchanged on the canvas.
        /// </summary>
        private List<int> m_oCachedInkIndices = new List<int>();
        private List<int> m_oCachedInkPointCounts = new List<int>();
        private List<StylusPoint> m_oCachedInkFirstPoints = new List<StylusPoint>();

        /// <summary>
        /// Strokes added on the canvas during this ink session, in order, and strokes taken off it
        /// by undo; both act as stacks for UndoRedoAddInk and UndoRedoRemoveInk and are emptied
        /// whenever the canvas is shown or hidden.
        /// </summary>
        private List<Stroke> m_oOrderedInkStrokes = new List<Stroke>();
        private List<Stroke> m_oRemovedOrderedInkStrokes = new List<Stroke>();

        /// <summary>
        /// Mouse events are explicitly left unhandled so they keep routing.
        /// </summary>
        void InkCanvasMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { e.Handled = false; }
        void InkCanvasMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { e.Handled = false; }
        void InkCanvasMain_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) { e.Handled = false; }

        void InkCanvasMain_StylusDown(object sender, StylusDownEventArgs e)
        {
        }

        void InkCanvasMain_StylusUp(object sender, StylusEventArgs e)
        {
        }

        /// <summary>
        /// Pairs a newly drawn stroke with the last item in Items when that item is a
        /// StampPenStroke: the item gets a clone of the stroke, an Add transaction is recorded at
        /// its index, and the original stroke goes on the ordered list for undo and redo.
        /// </summary>
        void InkCanvasMain_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            IsInkDirty = true;
            IsActivelyWriting = false;

            // Only the last item is examined; when it is not a pen stroke nothing is recorded.
            int index = Items.Count - 1;
            StampPenStroke spsNew = Items[index] as StampPenStroke;
            if (spsNew != null)
            {
                // The item holds a clone, while the canvas keeps the original stroke object.
                spsNew.SetPenStroke(e.Stroke.Clone(), InkCanvasMain, true);

                // add the stroke to the transaction
                TransactionManager.AddTransaction(new ElementTransaction(TransactionTypes.Add, spsNew, null, null, index, "Add Element"));

                // we must keep a running collected stroke list, to judge changed events
                m_oOrderedInkStrokes.Add(e.Stroke);

                // Normally the item is hidden because the canvas already draws the stroke; after
                // CleanupFromEscape cleared bHideStroke, this one stroke stays visible and the
                // flag is set back to true.
                if (bHideStroke)
                {
                    spsNew.Visibility = Visibility.Hidden;
                }
                else
                {
                    // reset for the next click
                    bHideStroke = true;
                }
            }
        }

        /// <summary>
        /// Only marks that an erase happened; the items are rebuilt later in UpdateFromErasure.
        /// </summary>
        void InkCanvasMain_StrokeErased(object sender, RoutedEventArgs e)
        {
            m_bInkEraseOccured = true;
            IsInkDirty = true;
        }

        // Works with the Undo/Redo events
        void InkCanvasMain_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // because we never know when we get a remapping sequence, 
            // that elements aren't moved since the last translation
            // always refresh when we enter/exit ink mode

            // clear our state collections on edit mode state change
            if (m_oOrderedInkStrokes != null)
                m_oOrderedInkStrokes.Clear();
            // Both stroke stacks are emptied on each show or hide, so undo and redo can only
            // replay strokes from the current visibility period.
            if (m_oRemovedOrderedInkStrokes != null)
                m_oRemovedOrderedInkStrokes.Clear();

            // Leaving ink mode turns the canvas contents back into items and shows all pen strokes
            // again.
            if (InkCanvasMain.Visibility == Visibility.Collapsed)
            {
                UpdateFromErasure(true);
            }
        }

        //handles when we undo an add
        internal void AddPen_Undo()
        {
            try
            {
                // Undoing an add and redoing a delete both take the newest stroke off the canvas;
                // exceptions are swallowed.
                UndoRedoRemoveInk();
            }
            catch (Exception)
            {
            }
        }

        //handles when we redo an add
        internal void AddPen_Redo(StampPenStroke pPenStroke)
        {
            try
            {
                // Redoing an add and undoing a delete both put the last removed stroke back;
                // exceptions are swallowed here too.
                UndoRedoAddInk(pPenStroke);
            }
            catch (Exception)
            {
            }
        }

        //handles when we redo a delete
        internal void DeletePen_Redo()
        {
            try
            {
                UndoRedoRemoveInk();
            }
            catch (Exception)
            {
            }
        }

        //handles when we undo a delete
        internal void DeletePen_Undo(StampPenStroke pPenStroke)
        {
            try
            {
                UndoRedoAddInk(pPenStroke);
            }
            catch (Exception)
            {
            }
        }

        //handles when we redo an add or undo a delete
        private void UndoRedoAddInk(StampPenStroke pPenStroke)
        {
            // While the ink canvas is visible, the last removed stroke goes back onto the canvas
            // and the ordered list, and the element is hidden since the canvas draws it; outside
            // ink mode only the element is made visible.
            if( InkCanvasMain.Visibility == Visibility.Visible )
            {
                //note: these cannot physically be moved on the canvas with only strokes.  Undo/Redo only affects UP and DOWN order of the stack

                //the Undo Redo will always store the exact stroke, so just add the same one back in.  
                if (m_oRemovedOrderedInkStrokes != null && m_oRemovedOrderedInkStrokes.Count > 0)
                {
                    //we want to grab the removed stroke
                    Stroke stroke = m_oRemovedOrderedInkStrokes[m_oRemovedOrderedInkStrokes.Count - 1];

                    if( stroke != null  &&  m_oOrderedInkStrokes != null )
                    {
                        m_oOrderedInkStrokes.Add(stroke);
                        InkCanvasMain.Strokes.Add(stroke);

                        // The restored stroke leaves the removed stack, so each redo consumes one
                        // entry.
                        m_oRemovedOrderedInkStrokes.Remove(stroke);
                    }
                }

                if (pPenStroke != null)
                {
                    pPenStroke.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                if (pPenStroke != null)
                {
                    pPenStroke.Visibility = Visibility.Visible;
                }
            }
        }

        //handles when we redo a delete or undo an add
        private void UndoRedoRemoveInk()
        {
            // Acts only while the ink canvas is visible: the newest stroke in the ordered list is
            // taken off the canvas and the list, and a clone goes on the removed stack. Example:
            // ordered A, B becomes ordered A with a copy of B removed; a later redo adds that
            // copy, so the canvas then holds the copy rather than B itself.
            if (InkCanvasMain.Visibility == Visibility.Visible)
            {
                //we never need to take into account the UnitScale etc
                //we just traverse all the strokes - get the last stroke removed, and set it on the ink

                if (m_oOrderedInkStrokes != null && m_oOrderedInkStrokes.Count > 0)
                {
                    Stroke stroke = m_oOrderedInkStrokes[m_oOrderedInkStrokes.Count - 1];

                    if (stroke != null && m_oRemovedOrderedInkStrokes != null)
                    {
                        m_oRemovedOrderedInkStrokes.Add(stroke.Clone());

                        // This shouldn't ever be the case, since we handle it through the erasure logic
                        // but extra protection doens't hurt - A sudden stroke added to the collection doesn't hurt either.
                        if (InkCanvasMain.Strokes.Contains(stroke))
                        {
                            InkCanvasMain.Strokes.Remove(stroke);
                        }

                        if (stroke != null)
                        {
                            m_oOrderedInkStrokes.Remove(stroke);
                        }

                    }

                }
            }
        }

		/// <summary>
		/// Reconciles pen stroke items with the ink canvas. After an erase, each cached stroke is
		/// looked for on the canvas; items whose stroke is gone are deleted, and canvas strokes not
		/// matched to a cached one become new pen stroke items, all in one transaction group. When
		/// exiting ink mode the matched strokes leave the canvas, the caches are cleared and every
		/// pen stroke item is shown again.
		/// </summary>
		public void UpdateFromErasure ( bool bExitingInkMode )
        {
            // The element flag is saved here and restored at the end, with it raised for the whole
            // rebuild.
            bool bIgnoreChange = StampElementData.ShouldIgnoreChange;
			StampElementData.ShouldIgnoreChange = true;
            
            // only remove those items that are in the stroke list
            if ( m_bInkEraseOccured )
            {
                // Start the Undo logging
                this.TransactionManager.StartTransactionGroup ( Mirilix.Stamp.Properties.Resources.Erase );

                // aPreventRemoval collects the Items indices of strokes found unchanged;
                // aLockedStrokes collects their canvas strokes when staying in ink mode so they
                // are not added a second time.
                List<int> aPreventRemoval = new List<int>();
                List<Stroke> aLockedStrokes = new List<Stroke>();

                try
                {
                    bool bIsStrokeStillSelected = false;

                    // use m_oCachedInkIndices to infer which element are still present
                    for (int anInkStrokeIndex = 0; anInkStrokeIndex < m_oCachedInkIndices.Count; anInkStrokeIndex++)
                    {
                        bIsStrokeStillSelected = false;

                        // Canvas strokes are scanned from the end and the first match ends the
                        // scan; a match needs the same point count and the same first point.
                        // Example: a cached 40-point stroke erased in the middle splits into
                        // pieces of, say, 15 and 20 points; neither has 40 points, so the item is
                        // deleted below and the pieces become new items.
                        for (int n = InkCanvasMain.Strokes.Count - 1; n >= 0; n--)
                        {
                            Stroke stroke = InkCanvasMain.Strokes[n];

                            // If our pen lists are accurate this should be pretty accurate but not 100% so
								// carefully observe the behaviour if you have to modify it
                                                
								if (stroke.StylusPoints.Count == m_oCachedInkPointCounts[anInkStrokeIndex] && stroke.StylusPoints[0] == m_oCachedInkFirstPoints[anInkStrokeIndex])
                                {
                                    bIsStrokeStillSelected = true;

                                    // Normal Behaviour for when you are exiting the canvas
                                    if (bExitingInkMode)
                                    {
                                        // On exit a matched stroke leaves the canvas, so the add
                                        // step below sees only new or changed strokes; the break
                                        // right after keeps the backward scan from skipping
                                        // anything.
                                        InkCanvasMain.Strokes.Remove(stroke);
                                        break;
                                    }

                                    // Otherwise, we are not going to be removing the stroke, so we want to remember it's state
                                    else
                                    {
                                        // First add the stroke to the 'do not remove' list
                                        aLockedStrokes.Add(stroke);

                                        break;
                                    }
                                }
                            }

                        // anything not marked as still present gets removed below
                        if (bIsStrokeStillSelected)
                        {
                            // The value recorded is the item's index in Items at caching time.
                            aPreventRemoval.Add(m_oCachedInkIndices[anInkStrokeIndex]);
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Exceptions during the comparison are swallowed; on exit the caches are
                    // cleared whether or not it succeeded.
                    if (bExitingInkMode)
                    {
                        // clear the last selected strokes, but don't clear them when moving the elements
                        m_oCachedInkIndices.Clear();
                        m_oCachedInkPointCounts.Clear();
                        m_oCachedInkFirstPoints.Clear();
                    }
                }


					 // Find any element index not referenced in m_oCachedInkIndices, remove them as we go..

                    // remove those pen strokes that have been erased
                    for (int i = this.Items.Count - 1; i >= 0; i--)
                    {
                        // Items are walked from the end so removing one does not shift the lower
                        // indices still to be checked against aPreventRemoval.
                        object oObject = this.Items[i];
                        if (oObject is StampPenStroke)
                        {
                            StampPenStroke oPenStroke = oObject as StampPenStroke;

                            // Only hit-testable pen strokes take part, as in
                            // HideAndSyncAllNormalCanvasStrokes; one not found unchanged on the
                            // canvas counts as erased.
                            if (oPenStroke.IsHitTestVisible && aPreventRemoval.Contains(i) == false)
                            {
                                // Record the removal in the transaction log
                                oPenStroke.Visibility = Visibility.Visible;
                                // The item is made visible and its index taken before removal, so
                                // the Delete transaction records where it sat.
                                this.TransactionManager.AddTransaction(new ElementTransaction(TransactionTypes.Delete, oPenStroke, null, null, this.Items.IndexOf(oPenStroke), "Delete Element"));
                                this.Items.Remove(oObject);

                                // adjust the positioning thus far so that when we leave/re-enter ink mode,
                                // we have the right concept of the world -- pre-pixel-locked
                                if (!bExitingInkMode)
                                {
                                    // When staying in ink mode, the deleted item's stroke is moved
                                    // into canvas coordinates and kept on the removed stack so an
                                    // undo can put it back on the canvas.
                                    Stroke gAdjustable = oPenStroke.PenStroke.Clone();
                                    AdjustStrokeForInkCanvas(ref gAdjustable, oPenStroke);

                                    m_oRemovedOrderedInkStrokes.Add(gAdjustable);
                                }

                            }
                        }
                    }

                    // Step three - Add the modified ink strokes if we aren't killing the ink stuff
                    foreach (Stroke aStroke in InkCanvasMain.Strokes)
                    {
                        // On exit every stroke still on the canvas is new or changed, since
                        // matches were removed above; otherwise the locked, unchanged strokes are
                        // skipped.
                        if ( bExitingInkMode || !aLockedStrokes.Contains(aStroke) )
                        {
                            StampPenStroke oPenStroke = new StampPenStroke();

                            // Log the addition in the transaction log
                            oPenStroke.TransactionManager = TransactionManager;
                            oPenStroke.LineWidth = aStroke.DrawingAttributes.Width;
                            oPenStroke.Tag = Mirilix.Stamp.Properties.Resources.Pen;

                            // The item is appended before SetPenStroke receives a clone of the
                            // canvas stroke, and its Add transaction uses the last index, where
                            // Add placed it.
                            this.Items.Add(oPenStroke);
                            oPenStroke.SetPenStroke(aStroke.Clone(), InkCanvasMain, true);

                            // adjust the positioning thus far so that when we leave/re-enter mode,
                            // we have the right concept of the world -- pre-pixel-locked
                            if (!bExitingInkMode)
                            {
                                // In ink mode the canvas keeps drawing the stroke, so the item is
                                // hidden and the canvas stroke joins the ordered list for undo and
                                // redo.
                                m_oOrderedInkStrokes.Add(aStroke);
                                oPenStroke.Visibility = Visibility.Hidden;
                            }

                            // Record the addition in the transaction log
                            this.TransactionManager.AddTransaction(new ElementTransaction(TransactionTypes.Add, oPenStroke, null, null, this.Items.Count - 1, "Add Element"));

                        }
                    }

            
				// The erase flag is cleared here and the transaction group opened above is closed.
				m_bInkEraseOccured = false;
                    //End the Undo logging
                    this.TransactionManager.EndTransactionGroup ();
                }

			// only do it if we are exiting ink mode
			if (bExitingInkMode)
			{
                // show all pen strokes again
				foreach (object oObject in this.Items)
				{
					// Exiting ink mode shows every pen stroke item, including those hidden while
					// the canvas drew them.
					if (oObject is StampPenStroke)
					{
						((StampPenStroke)oObject).Visibility = Visibility.Visible;
					}
				}
			}

            StampElementData.ShouldIgnoreChange = bIgnoreChange;
        }

        /// <summary>
        /// Starts an ink session: empties the canvas and the caches, then copies each hit-testable
        /// pen stroke item onto the canvas in canvas coordinates and hides the item. The three
        /// caches get one entry per copied stroke, in the same order, for UpdateFromErasure to
        /// compare against.
        /// </summary>
        public void HideAndSyncAllNormalCanvasStrokes() 
        {
            InkCanvasMain.Strokes.Clear(); // this clears, so that future check methods work, so if calling from leave, the strokes are refreshed and can be accessed right away
            m_oCachedInkIndices.Clear();
            m_oCachedInkPointCounts.Clear();
            m_oCachedInkFirstPoints.Clear();

            // sync and hide any existing strokes that have already been committed
            foreach (object oObject in this.Items)
            {
                if (oObject is StampPenStroke)
                {
                    StampPenStroke oPenStroke = oObject as StampPenStroke;

                    if (oPenStroke.IsHitTestVisible)
                    {
                        // A clone is moved, so the item's own stroke keeps its local coordinates.
                        Stroke gAdjustable = oPenStroke.PenStroke.Clone();
                        AdjustStrokeForInkCanvas(ref gAdjustable, oPenStroke);

                        // An item without a linked canvas is linked to this one.
                        if (oPenStroke.LinkedInkCanvas == null)
                        {
                            oPenStroke.SetInkCanvas(InkCanvasMain);
                        }

                        // This stuff takes care of letting us know which flattened down strokes we need to delete in indices during the later update
                        m_oCachedInkIndices.Add(this.Items.IndexOf(oPenStroke));
                        // Point count and first point are taken after the transform, matching what
                        // the canvas will hold.
                        m_oCachedInkPointCounts.Add(gAdjustable.StylusPoints.Count);
                        m_oCachedInkFirstPoints.Add(gAdjustable.StylusPoints[0]);

                        InkCanvasMain.Strokes.Add(gAdjustable);
                        oPenStroke.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a stroke from an item's local coordinates to ink canvas coordinates: first
        /// translated by the item's X and Y, then, when the item is rotated, turned by Rotation
        /// degrees about the item's center. Example: X 10, Y 20 and a desired size of 100 by 40
        /// give a center of (60, 40).
        /// </summary>
        private void AdjustStrokeForInkCanvas(ref Stroke pStroke, StampPenStroke pSPS)
        {
            // transform point to draw location
            System.Windows.Media.TranslateTransform move = new System.Windows.Media.TranslateTransform(pSPS.X, pSPS.Y);

            // The false argument leaves the stylus tip shape untransformed.
            pStroke.Transform(move.Value, false);

            // apply any RotateTransform since rotation is a custom variable
            if (pSPS.Rotation != 0)
            {
                double dCenterX = pSPS.X + (pSPS.DesiredSize.Width / (double)2);
                double dCenterY = pSPS.Y + (pSPS.DesiredSize.Height / (double)2);

                System.Windows.Media.RotateTransform rotater = new System.Windows.Media.RotateTransform(pSPS.Rotation, dCenterX, dCenterY);
                pStroke.Transform(rotater.Value, false);
            }
        }

        // This hook is run whenever the stamp leaves edit mode -- its job is to clean up
        // the state of the stamp when you escape out of a pen inking operation
        public void CleanupFromEscape()
        {
            // If we were entering a stroke when the escape key was called, we are going to have a bool
            // in the wrong state, and the semantics of the bool are such that we want to set it false
            // so that the strokes will not be immediately hidden as per the bHideStroke logic
            if (IsActivelyWriting && InkCanvasMain.ActiveEditingMode == InkCanvasEditingMode.Ink)
            {
                bHideStroke = false;
                IsActivelyWriting = false;
            }
        }

        #endregion

        #region ITrackStampData
        /// <summary>
        /// Drops the reference to the held file stream without closing it, so later loads and saves
        /// skip their Close call on it.
        /// </summary>
        public void ClearStream()
        {
            m_oFileStream = null;
        }
        #endregion
	}

}
