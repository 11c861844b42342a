using System;
using Mirilix.Core.Utilities.Dependencies;

namespace SelviDex
{
	/// <summary>
	/// Represents a paper size.
	/// </summary>
	public sealed class Media : MarshalByRefObject, IComparable
	{
		#region	Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pAppName">Application name.</param>
		/// <param name="pMediaName">Media name.</param>
		/// <param name="pLocalName">Local name.</param>
		/// <param name="pWidth">Media width in inches.</param>
		/// <param name="pHeight">Media height in inches.</param>
		/// <param name="pDisplay">Display this media name.</param>
		public Media(string pAppName, string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay)
		{
			init(pAppName, pMediaName, pLocalName, pWidth, pHeight, pDisplay);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pAppName">Application name.</param>
		/// <param name="pMediaName">Media name.</param>
		/// <param name="pMediaUnits">The units used in the media name.</param>
		/// <param name="pHeight">Media height in inches.</param>
		/// <param name="pWidth">Media width in inches.</param>
		/// <param name="pDisplay">Display this media name.</param>
		public Media(string pAppName, string pMediaName, double pWidth, double pHeight, bool pDisplay, MediaUnits pMediaUnits)
		{
			// The local name is derived from the media name by turning underscores into spaces, so
			// "Letter_(8.5_x_11_Inches)" gets the local name "Letter (8.5 x 11 Inches)". Init must
			// run first: it resets the units from that local name, and the passed units are used
			// only when init found no "Inches" or "MM" text.
			init(pAppName, pMediaName, pMediaName.Replace('_', ' '), pWidth, pHeight, pDisplay);
			if(m_eUnits == MediaUnits.Unknown)
			{
				m_eUnits = pMediaUnits;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pAppName">Application name.</param>
		/// <param name="pMediaName">Media name.</param>
		/// <param name="pMediaUnits">The units used in the media name.</param>
		/// <param name="pHeight">Media height in inches.</param>
		/// <param name="pWidth">Media width in inches.</param>
		/// <param name="pDisplay">Display this media name.</param>
		/// <param name="id">The unique id assigned to this media from the driver info file.</param>
		public Media(string pAppName, string pMediaName, double pWidth, double pHeight, bool pDisplay, MediaUnits pMediaUnits, int id)
		{
			init(pAppName, pMediaName, pMediaName.Replace('_', ' '), pWidth, pHeight, pDisplay);
			if(m_eUnits == MediaUnits.Unknown)
			{
				m_eUnits = pMediaUnits;
			}

			ID = id;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pAppName">Application name.</param>
		/// <param name="pMediaName">Media name.</param>
		public Media(string pAppName, string pMediaName)
		{
			try
			{
				// Reads the entry written by Save under REG_KEY_MEDIA\<app>\<media>. If the key is
				// missing, or any value fails to read or parse, init never runs and every field
				// keeps its default: null strings and zero sizes. Callers then get null from
				// FormName.
				IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(REG_KEY_MEDIA+pAppName+"\\"+pMediaName);
				string sLocalName;
				double dWidth;
				double dHeight;
				bool bDisplay;
                    
				if(key != null)
				{
					sLocalName = (string)key.GetValue("LocalName");
					dWidth = Double.Parse((string)key.GetValue("Width"), PushbuttonPub.NFI);
					dHeight = Double.Parse((string)key.GetValue("Height"), PushbuttonPub.NFI);
					// A missing Display value counts as "1", so older entries without it are
					// shown.
					bDisplay = ((string)key.GetValue("Display","1")=="1");
                
					init(pAppName, pMediaName, sLocalName, dWidth, dHeight, bDisplay);
					key.Close();
				}
			}
			catch(Exception e)
			{
                e.GetType(); //dummy line to avoid compiler warning
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rhs"></param>
		public Media(Media rhs)
		{
			// Copies every field.
			m_sAppName = CopyUtilities.DeepCopy(rhs.m_sAppName);
			m_bDisplay = rhs.m_bDisplay;
			m_sLocalName = CopyUtilities.DeepCopy(rhs.m_sLocalName);
			m_sMediaName = CopyUtilities.DeepCopy(rhs.m_sMediaName);
			m_dWidth = rhs.m_dWidth;
			m_dHeight = rhs.m_dHeight;
			m_sFormName = CopyUtilities.DeepCopy(rhs.m_sFormName);
			m_sFormType = CopyUtilities.DeepCopy(rhs.m_sFormType);
			m_eUnits = rhs.m_eUnits;
			m_bIsMirilix = rhs.m_bIsMirilix;
			m_iIndex = rhs.m_iIndex;
		}
		#endregion // Constructors
		#region Private Methods
		#region init
		/// <summary>
		/// Initialize object.
		/// </summary>
		/// <param name="pAppName">Application name, such as pdfFactory.exe.</param>
		/// <param name="pMediaName">The name of the media.</param>
		/// <param name="pLocalName">This media's local name.</param>
		/// <param name="pWidth">The media width in portrait.</param>
		/// <param name="pHeight">The media height in portrait.</param>
		/// <param name="pDisplay">Whether to display on add media dialog.</param>
		private void	init(string pAppName, string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay)
		{
			m_sAppName = pAppName;
			m_bDisplay = pDisplay;
			m_sLocalName = pLocalName;
			m_sMediaName = pMediaName;
			m_dWidth = pWidth;
			m_dHeight = pHeight;
			m_sFormName = null;
			m_eUnits = MediaUnits.Unknown;
			m_bIsMirilix = false;
			m_iIndex = 0;
			
			try
			{
				// An empty local name leaves the form name null and the form type unset. A null
				// local name throws here, and the catch sets the form name to null as well.
				if (m_sLocalName.Length > 0)
				{
					//get the form name: the upper-cased part of the local name before '(',
					//or the whole local name if there is none.

					int iIndex = m_sLocalName.IndexOf('(');
					// Text before "(" is taken only when "(" is not the first character: "Letter
					// (8.5 x 11 Inches)" gives "LETTER " (trailing space kept) and sets
					// IsMirilix; with no "(", the local name is used as is, without upper-casing.
					if (iIndex > 0)
					{
						m_sFormName = m_sLocalName.Substring(0, iIndex).ToUpper();
						m_bIsMirilix = true;
					}
					else
					{
						m_sFormName = m_sLocalName;
						m_bIsMirilix = false;
					}

					//the default build is that the form type would be the first word of the local
					//name before the space. For example "Canon SD Pro 9600", would give form
					//type of "CANON" and "_Letter (8.5 x 11 Inches)" would give form type of
					//"_LETTER". To change the form type you can manually change the xpb file and
					//use an underscore to separate the form type and form name.

					iIndex = m_sLocalName.IndexOf(' ');
					if (iIndex > 0)
						m_sFormType = m_sLocalName.Substring(0, iIndex).ToUpper();
					else
					{
						iIndex = m_sLocalName.IndexOf('_');
						if (iIndex > 0)
							m_sFormType = m_sLocalName.Substring(0, iIndex).ToUpper();
						else
							m_sFormType = "";
					}
				}
				
				// Unit detection is case sensitive and runs on the local name: "Inches" wins over
				// "MM", and a name containing neither keeps Unknown.
				if (m_sLocalName.IndexOf("Inches", 0) > -1) //not 100% dependable, but usually correct.
					m_eUnits = MediaUnits.Inches;
				else if (m_sLocalName.IndexOf("MM", 0) > -1) //not 100% dependable, but usually correct.
					m_eUnits = MediaUnits.Millimeters;
			}
			catch (Exception)
			{	//if anything happens in here, just make the FormName fullmedianame
				this.m_sFormName = m_sLocalName;
			}
		}
		#endregion //init
		#endregion // Private Methods
		#region Public Members
		#region CompareTo
		/// <summary>
		/// Compares the current instance with a specified object and indicates whether current instance precedes, follows, or occurs in the same
		/// position in the sort order as the specified object.
		/// </summary>
		/// <param name="o">The object to which to compare.</param>
		/// <returns>A 32-bit signed integer that indicates whether the current instance precedes (is less than zero), follows (is greater than zero),
		/// or occurs in the same position in the sort order (zero) as the object parameter.</returns>
		public int CompareTo(object o)
		{
			// Ordering: form names starting with a digit sort after all others; within the same
			// group, form names are compared using culture-sensitive string comparison, then by
			// width, then height, then media name. Width and height are compared exactly here,
			// unlike the tolerance used in Equals.
			bool iscurrentdigit = false; 
			bool iscompareddigit = false;

			//nulls go at the end
			if (o == null)
			{
				return 1;
			}
			
			// Only Media can be compared. Any other type throws, so mixed lists cannot be sorted.
			if (o.GetType() != this.GetType())
			{
				throw new ArgumentException();
			}

			Media m = (Media) o;
			string thisFormName = this.FormName ?? "";
			string otherFormName = m.FormName ?? "";

			//one last, sort based on media

			if(thisFormName.Length > 0)
			{
				iscurrentdigit = Char.IsDigit(thisFormName[0]);
			}
			if(otherFormName.Length > 0)
			{
				iscompareddigit = Char.IsDigit(otherFormName[0]);
			}
			if((iscurrentdigit==false && iscompareddigit==false) || ( iscurrentdigit==true && iscompareddigit==true ) )
			{
				int nvntCompare = thisFormName.CompareTo(otherFormName);
			
				if (nvntCompare != 0)
				{
					return nvntCompare;
				}
			}
			else
			{
				// if the current instance is a digit, it comes after unless compared digit is also a digit
				if(iscurrentdigit==true)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}

			//now copmare width.height
			if (this.Width < m.Width)
				return -1;
			else if (this.Width > m.Width)
				return 1;
            
			if (this.Height < m.Height)
				return -1;
			else if (this.Height > m.Height)
				return 1;	
			
			return (String.Compare(this.MediaName, m.MediaName));
		}
		#endregion //CompareTo

		#region Save
		/// <summary>
		/// Save to registry.
		/// </summary>
		public void Save()
		{
			// CreateSubKey opens the key if it exists, so saving overwrites an earlier entry
			// of the same app and media name. Units, form name and ID are not stored and are
			// derived again when the entry is read back. Errors are passed on to the caller.
			IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_KEY_MEDIA+m_sAppName+"\\"+m_sMediaName);
			if(key != null)
			{
				key.SetValue("LocalName", m_sLocalName);
				key.SetValue("Width", m_dWidth.ToString(PushbuttonPub.NFI));
				key.SetValue("Height", m_dHeight.ToString(PushbuttonPub.NFI));
				key.SetValue("Display", m_bDisplay?"1":"0");
				key.Close();
			}
		}
		#endregion //Save
		#region LocalName
		/// <summary>
		/// Gets local name.
		/// </summary>
		public string LocalName
		{
			get
			{
				return m_sLocalName;
			}
		}
		#endregion //LocalName

		#region FormName
		/// <summary>
		/// Gets Form name.
		/// </summary>
		public string FormName
		{
			get
			{
				return m_sFormName;
			}
		}
		#endregion //FormName

		#region FormType
		/// <summary>
		/// Gets Form type.
		/// </summary>
		public string FormType
		{
			get
			{
				return m_sFormType;
			}
		}
		#endregion //FormType

		#region MediaName
		/// <summary>
		/// Gets media name.
		/// </summary>
		public string MediaName
		{
			get
			{
				return m_sMediaName;
			}
		}
		#endregion //MediaName

		#region Width
		/// <summary>
		/// Gets media size in portrait width.
		/// </summary>
		public double Width
		{
			get
			{
				return m_dWidth;
			}
		}
		#endregion //Width

		#region Height
		/// <summary>
		/// Gets media size in height.
		/// </summary>
		public double Height
		{
			get
			{
				return m_dHeight;
			}
		}

		#endregion //Height

		#region Display
		/// <summary>
		/// Get/Set whether to display media on mediadialog
		/// </summary>
		public bool Display
		{
			get
			{
				return m_bDisplay;
			}
			set
			{
				m_bDisplay = value;
			}
		}
		#endregion //Display

		#region IsMirilix
		/// <summary>
		/// gets whether the media name is from Mirilix and not 
		/// the driver.
		/// </summary>
		public bool IsMirilix
		{
			get
			{
				return m_bIsMirilix;
			}
		}
		#endregion //IsMirilix

		#region Units
		/// <summary>
		/// Units for media name being used.
		/// </summary>
		public MediaUnits Units
		{
			get
			{
				return m_eUnits;
			}
		}
		#endregion //Units
		#endregion

		#region OverRides
		#region ToString
		/// <summary>
		/// Return string.
		/// </summary>
		/// <returns>The local name in formated string.</returns>
		public override string ToString()
		{
			return m_sLocalName;
		}
		#endregion
		#endregion
		#region Methods
		/// <summary>
		/// Checks equality with given media.
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		public bool Equals(Media m)
		{
			//Cannot determine if pages are rendered in a square so don't
			//worry about rotation.
			if(Math.Abs(m.Width - Width) < 0.07 && Math.Abs(m.Height - Height) < 0.07)
			{
				return true;
			}
			// Sizes within 0.07 either way match, and the swapped comparison lets a landscape 11 x
			// 8.5 equal a portrait 8.5 x 11. This does not override object.Equals or GetHashCode,
			// so hashed collections do not use it.
			if(Math.Abs(m.Width - Height) < 0.07 && Math.Abs(m.Height - Width) < 0.07)
			{
				return true;
			}
			return false;
		}
		#endregion
		#region Private Variables
		//these are const forever
		private string m_sAppName;
		private string m_sLocalName;
		private string m_sMediaName;

		private string m_sFormName;
		private string m_sFormType;
		private double m_dWidth;
		private double m_dHeight;
		private bool   m_bDisplay;
		private bool	m_bIsMirilix;
		private int m_iIndex;
		private MediaUnits m_eUnits;
		
		public static readonly string	REG_KEY_MEDIA	= "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Media\\";

		#region CheckSize
		/// <summary>
		/// Checks if PDF page is this size by consulting the media name. 
		/// </summary>
		/// <param name="pMediaName">The media name from the PDF page.</param>
		/// <returns>True if PDF media name is the same size as this object.</returns>
		public bool CheckSize(string pMediaName)
		{
			try
			{
				
					// Uses the first "(" and the first ")". With "Letter (8.5 x 11 Inches)" the
					// text inside becomes "8.5 x 11 inches", is cut at "inch" to "8.5 x 11 ", and
					// splits into "8.5", "x", "11". Inch values are multiplied by 25.4 (8.5
					// becomes 215.9), so Width and Height must be in millimetres for the 3.0
					// tolerance to match. Unlike Equals, there is no rotated match.
					int start = pMediaName.IndexOf('(');
					int end = pMediaName.IndexOf(')');
					if(start>-1 && end>-1)
					{
						string mediaSubStr = pMediaName.Substring(start+1, end-start-1).ToLower();
						mediaSubStr = mediaSubStr.Replace('_',' ');
				
						MediaUnits PDFUnits = MediaUnits.Unknown;

						int units = mediaSubStr.IndexOf("inch");
						if (units > -1)
						{
							PDFUnits = MediaUnits.Inches;
							mediaSubStr = mediaSubStr.Substring(0, units);
						}
						else
						{
							units = mediaSubStr.IndexOf("mm");
							if (units > -1)
							{
								PDFUnits = MediaUnits.Millimeters;
								mediaSubStr = mediaSubStr.Substring(0, units);
							}
						}

						// Sizes are compared only when the units found in the page name equal this
						// media's units; Unknown matches Unknown and is then treated as
						// millimetres.
						if (PDFUnits == this.m_eUnits)
						{
							string[] split = mediaSubStr.Trim().Split(' ');

							// Exactly three words are required; extra spaces produce empty entries
							// and the match fails. Parse errors are caught below and yield false.
							if (split.Length == 3)
							{
								double width = double.Parse(split[0].Trim(), PushbuttonPub.NFI) 
									* ((PDFUnits == MediaUnits.Inches) ? 25.4 : 1.0);

								double height = double.Parse(split[2].Trim(), PushbuttonPub.NFI) 
									* ((PDFUnits == MediaUnits.Inches) ? 25.4 : 1.0);

								if (Math.Abs(width - Width) <= 3.0 && Math.Abs(height - Height) <= 3.0)
								{
									return true;
								}
							}
						}
					}
			}
			catch (Exception)
			{
				//suppress all errors
			}
			
			return false;
		}
		#endregion //CheckSize

		#region ID
		/// <summary>
		/// Also known as a Bin ID
		/// </summary>
		public int ID
		{
			get
			{
				return m_iIndex;
			}
			set
			{
				m_iIndex = value;
			}
		}
		#endregion //ID
		#endregion
	}
}
