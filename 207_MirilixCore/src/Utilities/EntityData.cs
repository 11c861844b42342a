using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;

namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// The contract Name and Namespace are part of the serialized form; changing either stops
	/// existing payloads from deserializing into this type.
	/// </summary>
	[DataContract(Name = "EntityData", Namespace = "http://Mirilix.DataContract.Types")]
	public class EntityData
	{
		[DataMember]
		public RectangleF BoundingBox { get; set; }
		[DataMember]
		public PointF LowerLeft { get; set; }
		[DataMember]
		public PointF UpperRight { get; set; }
		/// <summary>
		/// Layout has no DataMember, so it is dropped in a data contract round trip and comes back
		/// null.
		/// </summary>
		public string Layout { get; set; }
		[DataMember]
		public bool IsOnModelSpace { get; set; }
		[DataMember]
		public float ViewportRotation { get; set; }

		/// <summary>
		/// Intersects the text's bounding box with a viewport's
		/// bounding box. This is used when we don't have
		/// access to the view from the AutoCAD side. Since
		/// all we send in is the extents, we have to do the
		/// culling on this end.
		/// </summary>
		/// <param name="viewport"></param>
		public virtual void Intersect(RectangleF viewport)
		{
			// If the boxes do not overlap, RectangleF.Intersect returns RectangleF.Empty and both
			// corners collapse to (0, 0).
			BoundingBox = RectangleF.Intersect(BoundingBox, viewport);
			// The corners are rebuilt from the clipped box with Y as the lower edge and Y + Height
			// as the upper one. Example: box (10, 20, 30, 40) gives LowerLeft (10, 20) and
			// UpperRight (40, 60).
			LowerLeft = new PointF(BoundingBox.X, BoundingBox.Y);
			UpperRight = new PointF(BoundingBox.X + BoundingBox.Width, BoundingBox.Y + BoundingBox.Height);
		}
	}

	[DataContract(Name = "HyperLinkData", Namespace = "http://Mirilix.DataContract.Types")]
	public class HyperLinkData : EntityData
	{
		[DataMember]
		public string URL { get; set; }

		public HyperLinkData()
		{
			URL = string.Empty;
		}

		/// <summary>
		/// Creates the hyper link.
		/// </summary>
		/// <param name="lowerLeft">The lower left.</param>
		/// <param name="upperRight">The upper right.</param>
		/// <param name="link">The link.</param>
		/// <param name="layout">The layout.</param>
		/// <returns></returns>
		public static HyperLinkData CreateHyperLink(double[] lowerLeft, double[] upperRight, string link, string layout)
		{
			// Both arrays need at least two elements: index 0 is X and index 1 is Y.
			HyperLinkData hyperLink = new HyperLinkData();

			// Abs keeps width and height non-negative when the corners arrive swapped, and the box
			// origin is taken at the smaller coordinates. Example: lowerLeft (5, 8) and upperRight
			// (2, 3) give a box at (2, 3) of size 3 by 5.
			float height = (float)System.Math.Abs(upperRight[1] - lowerLeft[1]);
			float width = (float)System.Math.Abs(upperRight[0] - lowerLeft[0]);
			// Coordinates are narrowed from double to float, which keeps about seven significant
			// digits, so large drawing coordinates lose precision.
			hyperLink.BoundingBox = new RectangleF((float)System.Math.Min(lowerLeft[0], upperRight[0]), (float)System.Math.Min(lowerLeft[1], upperRight[1]), width, height);
			hyperLink.LowerLeft = new PointF((float)lowerLeft[0], (float)lowerLeft[1]);
			hyperLink.UpperRight = new PointF((float)upperRight[0], (float)upperRight[1]);
			hyperLink.URL = link;
			hyperLink.Layout = layout;
			return hyperLink;
		}

		/// <summary>
		/// Creates the hyper link.
		/// </summary>
		/// <param name="pX1">The p X1.</param>
		/// <param name="pY1">The p Y1.</param>
		/// <param name="pX2">The p X2.</param>
		/// <param name="pY2">The p Y2.</param>
		/// <param name="link">The link.</param>
		/// <param name="pLayout">The p layout.</param>
		/// <returns></returns>
		public static HyperLinkData CreateHyperLink(double pX1, double pY1, double pX2, double pY2, string link, string pLayout)
		{
			// Packs the scalar corners into the array form so both overloads share one
			// construction path.
			double[] lowerLeft = new double[2];
			double[] upperRight = new double[2];

			lowerLeft[0] = pX1;
			lowerLeft[1] = pY1;
			upperRight[0] = pX2;
			upperRight[1] = pY2;
			return CreateHyperLink(lowerLeft, upperRight, link, pLayout);
		}
	}

	/// <summary>
	/// The serialized name is TextFragment2016, not the class name; the class can be renamed, but
	/// changing Name breaks existing payloads.
	/// </summary>
	[DataContract(Name = "TextFragment2016", Namespace = "http://Mirilix.DataContract.Types")]
	public class TextFragment
	{
		/// <summary>
		/// These fields and the Location and BoundingBox properties are all data members under
		/// different names, so each value is written twice; dropping any of them changes the
		/// contract.
		/// </summary>
		[DataMember]
		private PointF m_oLocation = new PointF();
		[DataMember]
		private RectangleF m_oBoundingBox = new RectangleF();

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <returns></returns>
		public string GetText()
		{
			return this.Text;
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		[DataMember]
		public string Text { get; set; }

		/// <summary>
		/// Gets the name of the file source.
		/// </summary>
		/// <returns></returns>
		public string GetFontFile()
		{
			return FontFile;
		}

		/// <summary>
		/// Gets or sets the name of the file source.
		/// </summary>
		/// <value>The name of the file source.</value>
		[DataMember]
		public string FontFile { get; set; }

		/// <summary>
		/// Gets the height.
		/// </summary>
		/// <returns></returns>
		public float GetHeight()
		{
			return Height;
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		[DataMember]
		public float Height { get; set; }

		/// <summary>
		/// Gets if this Fragment is Italic.
		/// </summary>
		/// <returns></returns>
		public bool GetIsItalics()
		{
			return IsItalics;
		}

		/// <summary>
		/// Gets or sets if this Fragment is Italic.
		/// </summary>
		/// <value><c>true</c> if this instance is italics; otherwise, <c>false</c>.</value>
		[DataMember]
		public bool IsItalics { get; set; }

		/// <summary>
		/// Gets if this Fragment is Underlined.
		/// </summary>
		/// <returns></returns>
		public bool GetIsUnderlined()
		{
			return IsUnderlined;
		}

		/// <summary>
		/// Gets or sets if this Fragment is Underlined.
		/// </summary>
		/// <value><c>true</c> if this instance is underlined; otherwise, <c>false</c>.</value>
		[DataMember]
		public bool IsUnderlined { get; set; }

		/// <summary>
		/// Gets if this Fragment is bold.
		/// </summary>
		/// <returns></returns>
		public bool GetIsBold()
		{
			return IsBold;
		}

		/// <summary>
		/// Gets or sets if this Fragment is bold.
		/// </summary>
		/// <value><c>true</c> if this instance is bold; otherwise, <c>false</c>.</value>
		[DataMember]
		public bool IsBold { get; set; }

		/// <summary>
		/// Gets if this Fragment is Overlined.
		/// </summary>
		/// <returns></returns>
		public bool GetIsOverline()
		{
			return IsOverline;
		}

		/// <summary>
		/// Gets or sets if this Fragment is Overlined.
		/// </summary>
		/// <value><c>true</c> if this instance is overline; otherwise, <c>false</c>.</value>
		[DataMember]
		public bool IsOverline { get; set; }

		/// <summary>
		/// Gets the Location's X Origin Value.
		/// </summary>
		/// <returns></returns>
		public float GetLocationX()
		{
			return Location.X;
		}

		/// <summary>
		/// Gets the Location's Y Origin Value.
		/// </summary>
		/// <returns></returns>
		public float GetLocationY()
		{
			return Location.Y;
		}

		[DataMember]
		public PointF Location
		{
			get { return m_oLocation; }
			set { m_oLocation = value; }
		}

		/// <summary>
		/// Gets how much it is rotated.
		/// </summary>
		/// <returns></returns>
		public float GetRotation()
		{
			return Rotation;
		}

		/// <summary>
		/// Gets or sets how much it is rotated.
		/// </summary>
		/// <value>The rotation.</value>
		[DataMember]
		public float Rotation { get; set; }

		/// <summary>
		/// Gets the width factor that is applied to the Text.
		/// </summary>
		/// <returns></returns>
		public float GetWidthFactor()
		{
			return WidthFactor;
		}

		/// <summary>
		/// Gets or sets the width factor that is applied to the Text.
		/// </summary>
		/// <value>The width factor.</value>
		[DataMember]
		public float WidthFactor { get; set; }

		public float GetBoundingBoxX()
		{
			return this.BoundingBox.X;
		}
		public float GetBoundingBoxY()
		{
			return this.BoundingBox.Y;
		}
		public float GetBoundingBoxWidth()
		{
			return this.BoundingBox.Width;
		}
		public float GetBoundingBoxHeight()
		{
			return this.BoundingBox.Height;
		}

		[DataMember]
		public RectangleF BoundingBox
		{
			get { return m_oBoundingBox; }
			set { m_oBoundingBox = value; }
		}

		/// <summary>
		/// Only FontFile gets a default; Text stays null until set.
		/// </summary>
		public TextFragment()
		{
			this.FontFile = string.Empty;
		}

		/// <summary>
		/// Copies every member. PointF and RectangleF are structs, so the copy's location and box
		/// are independent of the source. pFragment must not be null.
		/// </summary>
		public TextFragment(TextFragment pFragment)
		{
			this.Text = pFragment.Text;
			this.FontFile = pFragment.FontFile;
			this.Height = pFragment.Height;
			this.IsItalics = pFragment.IsItalics;
			this.IsUnderlined = pFragment.IsUnderlined;
			this.IsBold = pFragment.IsBold;
			this.IsOverline = pFragment.IsOverline;
			this.Location = pFragment.Location;
			this.Rotation = pFragment.Rotation;
			this.WidthFactor = pFragment.WidthFactor;
			this.BoundingBox = pFragment.BoundingBox;
		}
	}

	/// <summary>
	/// The EntityData members are serialized along with this type under the same namespace.
	/// </summary>
	[DataContract(Name = "TextData", Namespace = "http://Mirilix.DataContract.Types")]
	public class TextData : EntityData
	{
		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <returns></returns>
		public string GetText()
		{
			return Text;
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		[DataMember]
		public string Text { get; set; }
		/// <summary>
		/// Gets the name of the file source.
		/// </summary>
		/// <returns></returns>
		public string GetFileName()
		{
			return FileName;
		}

		/// <summary>
		/// Gets or sets the name of the file source.
		/// </summary>
		/// <value>The name of the file source.</value>
		[DataMember]
		public string FileName { get; set; }

		/// <summary>
		/// Gets the size of the text.
		/// </summary>
		/// <returns></returns>
		public float GetTextSize()
		{
			return TextSize;
		}

		/// <summary>
		/// Gets or sets the size of the text.
		/// </summary>
		/// <value>The size of the text.</value>
		[DataMember]
		public float TextSize { get; set; }

		/// <summary>
		/// Gets the viewport scale.
		/// </summary>
		/// <returns></returns>
		public float GetViewportScale()
		{
			return ViewportScale;
		}

		/// <summary>
		/// Gets or sets the viewport scale.
		/// </summary>
		/// <value>The viewport scale.</value>
		[DataMember]
		public float ViewportScale { get; set; }

		/// <summary>
		/// Gets the scale factor.
		/// </summary>
		/// <returns></returns>
		public float GetScaleFactor()
		{
			return ScaleFactor;
		}

		/// <summary>
		/// Gets or sets the scale factor.
		/// </summary>
		/// <value>The scale factor.</value>
		[DataMember]
		public float ScaleFactor { get; set; }

		/// <summary>
		/// Gets if using mtext.
		/// </summary>
		/// <returns></returns>
		public bool GetIsMText()
		{
			return IsMText;
		}

		/// <summary>
		/// Gets or sets if using mtext.
		/// </summary>
		/// <value><c>true</c> if this instance is M text; otherwise, <c>false</c>.</value>
		[DataMember]
		public bool IsMText { get; set; }

		/// <summary>
		/// Gets the rotation.
		/// </summary>
		/// <returns></returns>
		public float GetRotation()
		{
			return Rotation;
		}

		/// <summary>
		/// Gets or sets the rotation.
		/// </summary>
		/// <value>The rotation.</value>
		[DataMember]
		public float Rotation { get; set; }

		/// <summary>
		/// Gets if the text is written in modelspace or not.
		/// </summary>
		/// <returns></returns>
		public bool GetIsModelSpace()
		{
			return IsModelSpace;
		}

		/// <summary>
		/// Gets or sets if the text is written in modelspace or not.
		/// </summary>
		/// <value><c>true</c> if this instance is model space; otherwise, <c>false</c>.</value>
		[DataMember]
		public bool IsModelSpace { get; set; }

		/// <summary>
		/// Gets the text fragment count.
		/// </summary>
		/// <returns></returns>
		public int GetTextFragmentCount()
		{
			return Fragments.Count;
		}

		/// <summary>
		/// Gets the text fragment.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public TextFragment GetTextFragment(int index)
		{
			// Throws ArgumentOutOfRangeException when index is outside 0 to GetTextFragmentCount()
			// - 1.
			return Fragments[index];
		}

		/// <summary>
		/// Gets or sets the fragments.
		/// </summary>
		/// <value>The fragments.</value>
		[DataMember]
		public List<TextFragment> Fragments { get; set; }

		/// <summary>
		/// DataContractSerializer does not run this constructor, so after deserialization Text,
		/// FileName and Fragments hold only what the payload carried and may be null.
		/// </summary>
		public TextData()
		{
			Text = string.Empty;
			FileName = string.Empty;
			Fragments = new List<TextFragment>();
		}

		/// <summary>
		/// Deep copy: each fragment is cloned, so editing the copy's fragments leaves pData
		/// untouched. Layout is copied here even though it is not serialized. pData and its
		/// Fragments must not be null.
		/// </summary>
		public TextData(TextData pData)
		{
			Text = pData.Text;
			FileName = pData.FileName;
			TextSize = pData.TextSize;
			ViewportScale = pData.ViewportScale;
			ScaleFactor = pData.ScaleFactor;
			IsMText = pData.IsMText;
			Rotation = pData.Rotation;
			IsModelSpace = pData.IsModelSpace;
			BoundingBox = pData.BoundingBox;
			LowerLeft = pData.LowerLeft;
			UpperRight = pData.UpperRight;
			IsOnModelSpace = pData.IsOnModelSpace;
			Layout = pData.Layout;
			ViewportRotation = pData.ViewportRotation;

			Fragments = new List<TextFragment>();
			foreach (TextFragment frag in pData.Fragments)
			{
				Fragments.Add(new TextFragment(frag));
			}
		}
	}

	/// <summary>
	/// Plain carrier with no data contract attributes, unlike the types above.
	/// </summary>
	public class DSDData
	{
		public string Filename { get; set; }

		public string Layout { get; set; }

		public string PageSetup { get; set; }

		public string PageSetupFile { get; set; }

		public bool IsSheetSet { get; set; }

		public string SheetSetFile { get; set; }

		public DSDData()
		{
		}
	}

	public class LayoutData
	{
		public string Name { get; set; }

		public int TabOrder { get; set; }

		public bool IsSelected { get; set; }

		public LayoutData()
		{
		}
	}

	public class ViewData
	{
		public string Name { get; set; }

		public ViewData()
		{
		}
	}

	public class PlotSettingsData
	{
		// Properties of the Plot Config File
		public string FileName { get; set; }

		public string PlotConfigName { get; set; }

		public string ConfigName { get; set; }

		public string CanonicalMediaName { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		/// <summary>
		/// Units are degress counter-clockwise.
		/// 0       =   0 degrees rotation
		/// 1       =   90 degrees rotation
		/// 2       =   180 degree rotation
		/// 3       =   270 degree rotation
		/// </summary>
		public int PlotRotation { get; set; }

		/// <summary>
		/// The value should be one of :
		/// 0   =   Display
		/// 1   =   Extents
		/// 2   =   Layout
		/// 3   =   Limits
		/// 4   =   View
		/// 5   =   Window
		/// </summary>
		public int PlotType { get; set; }

		public bool CenterPlot { get; set; }

		public double PlotOriginX { get; set; }

		public double PlotOriginY { get; set; }

		/// <summary>
		/// This is mapped to AutoCAD's USESTANDARDSCALE.
		/// </summary>
		public bool UseStandardScale { get; set; }

		/// <summary>
		/// This value is different for different versions of AutoCAD.
		/// AutoCAD 18 and later ( 2004 - later )
		///     In Inches
		/// 
		///       0.0  =   Scaled to Fit
		///       0.125    =   1/128"
		///       0.25 =   1/64"
		///       0.375    =   3/128"
		///       0.5  =   1/32"
		///       0.75 =   3/64"
		///       1.0  =   1/16"
		///       1.5  =   3/32"
		///       2.0  =   1/8"
		///       3.0  =   3/16"
		///       4.0  =   1/4"
		///       6.0  =   3/8"
		///       8.0  =   1/2"
		///      12.0  =   3/4"
		///      16.0  =   1"
		///      24.0  =   1 1/2"
		///      32.0  =   2"
		/// 
		/// AutoCAD 17 and earlier ( 2003 - Earlier )
		/// 
		///       0     =   Custom
		///       1     =   Full
		///       2     =   1/2
		///       3     =   1/4
		///       4     =   1/8
		///       5     =   1/16
		///       6     =   1/32
		///       7     =   1/64
		///       8     =   1/128
		///       9     =   1/48
		///       10    =   1/96
		///       11    =   1/192
		///       12    =   1/100
		///       13    =   1/200
		///       14    =   1/300
		///       15    =   1/400
		///       16    =   1/500
		///       17    =   1/750
		///       18    =   1/800
		///       19    =   1/1000
		///       20    =   1/2000
		///       21    =   1/4
		///       22    =   1/8
		///       23    =   1/16
		///       24    =   1/128
		///       25    =   1/30
		///       26    =   1/60
		///       27    =   1/120
		///       28    =   1/240
		///       29    =   1/360
		///       30    =   1/480
		///       31    =   1/960
		///       32    =   1/1440
		/// </summary>
		public int StandardScale { get; set; }

		/// <summary>
		/// This is the numerator when CUSTOMSCALE is false
		/// UNITSTOSCALE
		/// </summary>
		public double Numerator { get; set; }

		/// <summary>
		/// This is the denominator when CUSTOMSCALE is false
		/// UNITSTOSCALE
		/// </summary>
		public double Denominator { get; set; }

		/// <summary>
		/// This is either 0 for mm or 1 for inches
		/// </summary>
		public int PaperUnits { get; set; }

		/// <summary>
		/// corresponds in the AutoCAD UI to Use Plot Styles
		///  true - "Use Plot Styles"
		///  false - "Use Named Plot Styles"
		/// </summary>
		public bool PlotWithPlotStyles { get; set; }

		/// <summary>
		/// This is the plot style that is appended to the
		/// plot stream.
		/// </summary>
		public string StyleSheet { get; set; }

		/// <summary>
		/// This is the Show Styles property in AutoCAD.  If 
		/// this is true and we switch to Use CTB then the 
		/// STB and the CTB might be mutually exclusive since 
		/// when Use Plot Styles is true Show Plot Styles is 
		/// automatically true as well.
		/// </summary>
		public bool ShowPlotStyles { get; set; }

		/// <summary>
		/// Plot object lines that comprise the object that 
		/// are hidden by other objects
		/// true = "yes"
		/// false = "no" ( Plot as displayed )
		/// </summary>
		public bool PlotHidden { get; set; }

		/// <summary>
		/// Plot paperspace first
		/// </summary>
		public bool PlotViewportsFirst { get; set; }

		/// <summary>
		///  true - "yes"
		///  false - "no"
		/// </summary>
		public bool PlotWithLineweights { get; set; }

		/// <summary>
		/// true - "yes"
		/// false - "no"
		/// </summary>
		public bool PlotTransparency { get; set; }

		/// <summary>
		/// true - "yes"
		/// false - "no"
		/// </summary>
		public bool ScaleLineweights { get; set; }

		/// <summary>
		/// true - "yes"
		/// false - "no"
		/// </summary>
		public bool PlotViewportBorders { get; set; }

		/// <summary>
		/// This represents the lower left corner of what
		/// is actually being plotted and only is valid after
		/// a plot has taken place.
		/// </summary>
		public double LowerLeftX { get; set; }

		/// <summary>
		/// This represents the lower left corner of what
		/// is actually being plotted and only is valid after
		/// a plot has taken place.
		/// </summary>
		public double LowerLeftY { get; set; }

		/// <summary>
		/// This represents the upper right corner of what
		/// is actually being plotted and only is valid after
		/// a plot has taken place.
		/// </summary>
		public double UpperRightX { get; set; }

		/// <summary>
		/// This represents the upper right corner of what
		/// is actually being plotted and only is valid after
		/// a plot has taken place.
		/// </summary>
		public double UpperRightY { get; set; }

		public string ViewToPlot { get; set; }

		public PlotSettingsData()
		{
		}
	}

	public class MediaData
	{
		public string CanonicalMediaName { get; set; }

		public string LocaleName { get; set; }

		public MediaData()
		{
		}
	}

	public class PlotStyleData
	{
		public string Name { get; set; }

		public PlotStyleData()
		{
		}
	}

	public class NativeDocumentData
	{
		public string Name { get; set; }

		public NativeDocumentData()
		{
		}
	}

	/// <summary>
	/// The two dictionaries are inverse maps that callers must keep in step; Clear empties all
	/// three together.
	/// </summary>
	public class LayoutMapping
	{
		public Dictionary<int, string> PageNumberToLayout;
		public Dictionary<string, int> LayoutToPageNumber;
		public List<string> Layouts;

		public LayoutMapping()
		{
			// Layout name lookups here are case-insensitive under the current culture, while
			// LayoutKeyComparer compares names case-sensitively.
			LayoutToPageNumber = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
			PageNumberToLayout = new Dictionary<int, string>();
			Layouts = new List<string>();
		}

		public void Clear()
		{
			PageNumberToLayout.Clear();
			LayoutToPageNumber.Clear();
			Layouts.Clear();
		}
	}

	public class LayoutKey
	{
		public string FileName { get; set; }
		public string LayoutName { get; set; }
		public int Occurrence { get; set; }
		public LayoutKey() { }
	}

	/// <summary>
	/// Two keys are equal only when file name, layout name and occurrence all match, using
	/// case-sensitive culture comparison.
	/// </summary>
	public class LayoutKeyComparer : IEqualityComparer<LayoutKey>
	{
		public bool Equals(LayoutKey x, LayoutKey y)
		{
			return StringComparer.CurrentCulture.Compare(x.FileName, y.FileName) == 0 &&
					StringComparer.CurrentCulture.Compare(x.LayoutName, y.LayoutName) == 0 &&
					x.Occurrence == y.Occurrence;
		}

		public int GetHashCode(LayoutKey obj)
		{
			// The hash is taken over the concatenated parts. Different keys can collide, for
			// example layout "ab" with file "c" and layout "a" with file "bc", which only costs
			// lookup speed because Equals still compares each field.
			return StringComparer.CurrentCulture.GetHashCode(obj.LayoutName + obj.FileName + obj.Occurrence.ToString());
		}
	}

	public class BatchPageMapping
	{
		public Dictionary<LayoutKey, int> LayoutToPage { get; set; }

		public BatchPageMapping()
		{
			// Keys are matched by value through LayoutKeyComparer, so a new LayoutKey with the
			// same fields finds the stored page.
			LayoutToPage = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());
		}
	}
}
