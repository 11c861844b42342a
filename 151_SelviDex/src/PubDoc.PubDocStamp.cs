using System;
using System.Drawing;
using Mirilix.Brewery;
using Mirilix.Brewery.PDFMark;
using Mirilix.Brewery.Stamp;
using Mirilix.Utilities.Stamp;
using TSAnnotation = Mirilix.Utilities.Stamp.TSAnnotation;
using LiveEnums = Mirilix.BuildEnvironment.LiveEnums;

namespace SelviDex
{
	/// <summary>
	/// Adds and manipulates a stamp annotation in an already loaded PDF document.
	/// </summary>
	[Obsolete("PubDocStamp is obsolete, use PubDoc.AddBrxStamp2 for applying stamps directly")]
	public class PubDocStamp : MarshalByRefObject
	{
		#region constructors

		/// <summary>
		/// Constructs a new empty <see cref="PubDocStamp"/> object.
		/// </summary>
		public PubDocStamp()
		{
			m_Stamp = null;
			m_Annotation = null;
			m_X = 0;
			m_Y = 0;
		}

		/// <summary>
		/// Constructs a new <see cref="PubDocStamp"/> object and loads the specified stamp.
		/// </summary>
		/// <param name="pFileName">The file name of a BRX stamp.</param>
		public PubDocStamp(String pFileName)
		{
			// No null check is made here; if loading fails the instance stays unloaded, as Loaded
			// shows.
			m_Stamp = TSAnnotation.LoadFromFile(pFileName);
			m_Annotation = null;
			m_X = 0;
			m_Y = 0;
		}

		#endregion

		// Modifies the annotation that this instance of the PubDocStamp will write the stamp into.
		internal void SetAnnotation(Annotation pAnnotation)
		{
			m_Annotation = pAnnotation;
		}

		/// <summary>
		/// Loads the specified stamp file from the hard drive.
		/// </summary>
		/// <param name="pFileName">The name of a stamp file.</param>
		/// <returns><c>true</c> if successful, otherwise <c>false</c>.</returns>
		public bool LoadStamp(String pFileName)
		{
			Close();
			m_Stamp = TSAnnotation.LoadFromFile(pFileName);
			if (m_Stamp == null)
				return false;

			// The stamp is drawn at the origin of its own appearance stream; its place on the page
			// comes only from X and Y in Write.
			m_Stamp.Location = new Point(0, 0);

			String name = Name;
			if (!String.IsNullOrEmpty(name) && m_Annotation != null)
			{
				// The name is copied only when m_Annotation has been set through SetAnnotation;
				// with the default constructor it is still null here.
				m_Annotation.SetSubject(name);
				m_Annotation.SetName(name);
			}

			return true;
		}

		/// <summary>
		/// Updates the loaded stamp annotation in the PDF with the ATSAnnotation attributes.
		/// </summary>
		/// <returns><c>true</c> if successful, otherwise <c>false</c>.</returns>
		public bool Write()
		{
			if (m_Stamp != null)
			{
				// The border rectangle spans the unscaled stamp size from X and Y, e.g. X=100,
				// Y=50 with a 200x80 stamp gives (100,50)-(300,130).
				m_Annotation.SetBorderRect(m_X, m_Y, m_X + Width, m_Y + Height, 0);

				// Rotation and scale are passed to the appearance stream here rather than applied
				// to the border rectangle, so changing them after Write has no effect until Write
				// runs again.
				var ap = m_Annotation.GetAppearanceStream("", 0, 0, m_Stamp.Size.Width, m_Stamp.Size.Height, m_Stamp.Rotation, m_Stamp.Scale);

				var channel = new TSPDFMarkChannel(ap);

				// The result of the stamp's own write becomes the result of Write; with no stamp
				// loaded Write returns false without touching the annotation.
				return m_Stamp.TSChannelWrite(channel);
			}

			return false;
		}

		/// <summary>
		/// Closes an in memory BRX stamp and releases any associated ActiveX automation objects.
		/// </summary>
		public void Close()
		{
			if (m_Stamp != null)
			{
				m_Stamp.Close();
				// Clearing the field makes a second Close do nothing and makes Loaded report
				// false.
				m_Stamp = null;
			}
		}

		#region properties

		/// <summary>
		/// Gets or sets the stamp annotation's x coordinate in the PDF page.
		/// </summary>
		public double X
		{
			get
			{
				return m_X;
			}
			set
			{
				m_X = value;
			}
		}

		/// <summary>
		/// Gets or sets the stamp annotation's y coordinate in the PDF page.
		/// </summary>
		public double Y
		{
			get
			{
				return m_Y;
			}
			set
			{
				m_Y = value;
			}
		}

		/// <summary>
		/// Gets or sets the loaded stamp's file name.
		/// </summary>
		public String FileName
		{
			get
			{
				return m_Stamp == null ? null : m_Stamp.FileName;
			}
			set
			{
				if (m_Stamp != null)
				{
					m_Stamp.FileName = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the loaded stamp's absolute file path.
		/// </summary>
		public String PathName
		{
			get
			{
				return m_Stamp == null ? null : m_Stamp.PathName;
			}
			set
			{
				if (m_Stamp != null)
				{
					m_Stamp.PathName = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether a stamp has been loaded into this instance.
		/// </summary>
		/// <returns><c>true</c> if there is a stamp loaded, otherwise <c>false</c>.</returns>
		public bool Loaded
		{
			get
			{
				return m_Stamp != null;
			}
		}

		#endregion properties

		/// <summary>
		/// Returns the underlying <see cref="TSAnnotation"/> object.
		/// </summary>
		internal TSAnnotation AsTSAnnotation()
		{
			return m_Stamp;
		}

		/// <summary>
		/// Gets or sets the stamp's opacity value in the range 0-100.
		/// </summary>
		public int Opacity
		{
			get
			{
				// -1 means no stamp is loaded; callers cannot tell it apart from a value only by
				// the type.
				return m_Stamp == null ? -1 : m_Stamp.Opacity;
			}
			set
			{
				// Values outside 0-100 are dropped without an error, so the previous opacity stays
				// in effect.
				if (m_Stamp != null && value >= 0 && value <= 100)
				{
					m_Stamp.Opacity = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the stamp's blend mode in the range 0-12.
		/// </summary>
		public int BlendMode
		{
			get
			{
				return m_Stamp == null ? -1 : (int)m_Stamp.BlendMode;
			}
			set
			{
				// Values outside 0-12 are dropped without an error and are never cast to the blend
				// mode enumeration.
				if (m_Stamp != null && value >= 0 && value <= 12)
				{
					m_Stamp.BlendMode = (int)(LiveEnums.bcePDFTransparencyBlendMode) value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the stamp's scale value in the range 0(0%) - 1(100%).
		/// </summary>
		public double Scale
		{
			get
			{
				return m_Stamp == null ? -1 : m_Stamp.Scale;
			}
			set
			{
				// No range check is done here, unlike Opacity and BlendMode.
				if (m_Stamp != null)
				{
					m_Stamp.Scale = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the stamp's page rotation in degrees.
		/// </summary>
		public double Rotation
		{
			get
			{
				return m_Stamp == null ? -1 : m_Stamp.Rotation;
			}
			set
			{
				if (m_Stamp != null)
				{
					m_Stamp.Rotation = value;
				}
			}
		}

		/// <summary>
		/// Gets a readonly property of the stamp's width.
		/// </summary>
		public int Width
		{
			get
			{
				return m_Stamp == null ? -1 : m_Stamp.Size.Width;
			}
		}

		/// <summary>
		/// Gets a readonly property of the stamp's height.
		/// </summary>
		public int Height
		{
			get
			{
				return m_Stamp == null ? -1 : m_Stamp.Size.Height;
			}
		}

		/// <summary>
		/// Gets a readonly property of the stamp's name.
		/// </summary>
		public String Name
		{
			get
			{
				return m_Stamp == null ? null : m_Stamp.Name;
			}
		}

		/// <summary>
		/// Gets a readonly property of the stamp's author.
		/// </summary>
		public String Author
		{
			get
			{
				return m_Stamp == null ? null : m_Stamp.Author;
			}
		}

		#region member variables

		// An in memory BRX stamp
		TSAnnotation m_Stamp;

		// Tie back to the Brewery annotation object we will write into.
		Annotation m_Annotation;

		// Page coords
		double m_X;
		double m_Y;

		#endregion member variables
	}
}
