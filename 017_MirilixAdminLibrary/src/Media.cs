using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
////
// Media.cs
// Description:
//	Custom page sizes supported by the printer
////
using System;
using System.ComponentModel;
using System.Globalization;
using SelviDex;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Custom page sizes supported by the printer
    /// </summary>
    public sealed class Media : IComparable
    {
        public const string ANSI_FORM_TYPE = "ANSI";
        public const string ARCH_FORM_TYPE = "ARCH";
        public const string ISO_FORM_TYPE = "ISO";

        /// <summary>
        /// Width and height are stored with the en-US number format so a decimal comma in the
        /// user's locale does not break parsing, e.g. 8.5 stays "8.5".
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat; // Disable the locale based on the current Windows language

        public static readonly string REG_KEY_MEDIA = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Media\\";

        // Fields
        private string m_sAppName;
        private string m_sLocalName;
        private string m_sMediaName;
        private string m_sFormName;
        private string m_sFormType;
        private double m_dWidth;		// inches
        private double m_dHeight;		// inches
        private bool m_bDisplay;
        private bool m_bIsMirilix;
        private MediaUnits m_eUnits;
        private IBBRegistry _registry;

        /// <summary>
        /// Constructor
        /// </summary>
        public Media(string pAppName, string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay)
        {
            this._registry = BBRegistryFactory.GetRegistry();
            init(pAppName, pMediaName, pLocalName, pWidth, pHeight, pDisplay);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pMediaUnits">The units used if the local name does not give them.</param>
        public Media(string pAppName, string pMediaName, double pWidth, double pHeight, bool pDisplay, MediaUnits pMediaUnits)
        {
            this._registry = BBRegistryFactory.GetRegistry();
            // The display name is the media name with underscores as spaces, e.g. "ANSI_D" becomes
            // "ANSI D"; the given units apply only if that name names none.
            init(pAppName, pMediaName, pMediaName.Replace('_', ' '), pWidth, pHeight, pDisplay);
            if (m_eUnits==MediaUnits.Unknown)
            {
                m_eUnits = pMediaUnits;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Media(string pAppName, string pMediaName)
        {
            try
            {
                this._registry = BBRegistryFactory.GetRegistry();
                // If the key is missing or a value fails to parse, init never runs and every field
                // stays at its default, including a null FormName.
                IBBRegistryKey mediaKey = _registry.CurrentUser.OpenSubKey(REG_KEY_MEDIA + pAppName + "\\" + pMediaName);
                if (mediaKey != null)
                {
                    try
                    {
                        string localName = (string)mediaKey.GetValue("LocalName");
                        double width = double.Parse((string)mediaKey.GetValue("Width"), NFI);
                        double height = double.Parse((string)mediaKey.GetValue("Height"),NFI);
                        bool display= (mediaKey.GetValue("Display", "1").ToString() == "1");
                        init(pAppName, pMediaName, localName, width,height,display);
                    }
                    finally
                    {
                        mediaKey.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// init copy to fields and populate other fields from pLocalName
        /// </summary>
        private void init(string pAppName, string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay)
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

            try
            {
                //m_sLocalName is this an ISO media --> A0(841x1189mm)
                if (m_sLocalName.Length > 0)
                {
                    int idx = m_sLocalName.IndexOf('(');  // if true, then this is a a printer driver media
                    // Only a bracket after the first character counts; a name starting with "(" is
                    // treated like a plain OS name.
                    if (idx > 0)
                    {
                        // The form name is the upper-cased text before the bracket, e.g. "ANSI D
                        // (24x36) Inches" gives "ANSI D " with its trailing space kept.
                        m_sFormName = m_sLocalName.Substring(0, idx).ToUpper();
                        //size = 841x1189mm/ if Printer driver local name
                        m_bIsMirilix = true;
                    }
                    else
                    {
                        m_sFormName = m_sLocalName;
                        //size=null/ if Windows OS local name i.e "Letter"
                        m_bIsMirilix = false;
                    }

                    string lUpperCaseMediaName = m_sLocalName.ToUpper();
                    // Checked in this order, so a name containing both ANSI and ISO is typed ANSI;
                    // with none, FormType stays null.
                    if (lUpperCaseMediaName.Contains(ANSI_FORM_TYPE))
                    {
                        this.m_sFormType = ANSI_FORM_TYPE;
                    }
                    else if (lUpperCaseMediaName.Contains(ARCH_FORM_TYPE))
                    {
                        this.m_sFormType = ARCH_FORM_TYPE;
                    }
                    else if (lUpperCaseMediaName.Contains(ISO_FORM_TYPE))
                    {
                        this.m_sFormType = ISO_FORM_TYPE;
                    }
                }
                // The local name may include the unit type (inches or mm).
                if (m_sLocalName.IndexOf("Inches", 0) > -1)
                {
                    m_eUnits = MediaUnits.Inches;
                }
                else if (m_sLocalName.IndexOf("MM", 0, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    m_eUnits = MediaUnits.Millimeters;
                }
            }
            catch (Exception)
            {
                m_sFormName = m_sLocalName;
            }
        }
        #region IComparable Members

        #region IComparable Members

        public int CompareTo(object o)
        {
            bool thisBodNumber = false;
            bool testBodNumber = false;

            if (o == null)
            {
                return 1;
            }
            if (o.GetType() != this.GetType())
            {
                throw new ArgumentException();
            }
            Media media = (Media)o;
            string formName = FormName ?? "";
            string otherFormName = media.FormName ?? "";
            //does this named media starts with a digit eg:"0 A0 Mirilix"
            if (formName.Length > 0)
            {
                thisBodNumber = Char.IsDigit(formName[0]);
            }
            //does passed Media object named media starts with a digit
            if (otherFormName.Length > 0)
            {
                testBodNumber = Char.IsDigit(otherFormName[0]);
            }

            // Names that both start, or both do not start, with a digit compare by text; otherwise
            // the digit-led name sorts after.
            if (!thisBodNumber && !testBodNumber || thisBodNumber && testBodNumber)
            {
                int lFormNameComp = formName.CompareTo(otherFormName);
                if (lFormNameComp != 0)
                {
                    return lFormNameComp;	// first sort alphabetically
                }
            }
            else
            {
                if (thisBodNumber && !testBodNumber)
                {
                    return 1;	// first sort alphabetically
                }
                return -1; // first sort alphabetically
            }

            // Sort by width, then height, then name (so word sizes come after arch sizes)
            if (Width < media.Width)
            {
                return -1;
            }
            if (Width > media.Width)
            {
                return 1;
            }
            if (Height < media.Height)
            {
                return -1;
            }
            if (Height > media.Height)
            {
                return 1;
            }
            return String.Compare(MediaName, media.MediaName);
        }


        #endregion

        #endregion

        #region Public Methods

        public void Save()
        {
            IBBRegistryKey mediaKey = _registry.CurrentUser.CreateSubKey(REG_KEY_MEDIA + m_sAppName + "\\" + m_sMediaName);
            if (mediaKey != null)
            {
                mediaKey.SetValue("LocalName", m_sLocalName);
                // Sizes are written with the same invariant format the registry constructor
                // parses with.
                mediaKey.SetValue("Width", m_dWidth.ToString(NFI));
                mediaKey.SetValue("Height", m_dHeight.ToString(NFI));
                mediaKey.SetValue("Display", (m_bDisplay ? "1" : "0"));
                mediaKey.Close();
            }
        }

        #endregion

        #region Public Properties
        public string LocalName
        {
            get { return m_sLocalName; }
        }


        /// <summary>
        /// FormName is the m_sLocalName prefix.  i.e. "ANSI D (24x36) Inches"--> "ANSI D"
        /// </summary>
        public string FormName
        {
            get { return m_sFormName; }
        }

        /// <summary>
        /// The Form type.  Valid types are: ANSI, ARCH, and ISO
        /// </summary>
        public string FormType
        {
            get { return this.m_sFormType; }
        }
        public string MediaName
        {
            get { return m_sMediaName; }
        }
        public double Width
        {
            get { return m_dWidth; }
        }
        public double Height
        {
            get { return m_dHeight; }
        }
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

        public bool IsMirilix
        {
            get { return m_bIsMirilix; }
        }

        public MediaUnits Units
        {
            get { return m_eUnits; }
        }


        #endregion

        #region public methods
        public override string ToString()
        {
            return m_sLocalName;
        }

        public bool Equals(Media m)
        {
#pragma warning disable REVU31404
            // Two media are equal when both sides are within 0.07 of each other, in either
            // orientation, so 8.5x11 equals 11x8.5; a null argument throws.
            if ((Math.Abs(m.Width - this.Width) < 0.07) && (Math.Abs(m.Height - this.Height) < 0.07))
                return true;

            if ((Math.Abs(m.Width - this.Height) < 0.07) && (Math.Abs(m.Height - this.Width) < 0.07))
                return true;
#pragma warning restore REVU31404
            return false;
        }

        #endregion
    }
}
