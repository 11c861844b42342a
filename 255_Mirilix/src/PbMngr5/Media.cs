/*
 * Describes one paper size for an application: width, height, a display flag and a local name from
 * which a form name, form family and units are parsed. Instances are built from values or loaded
 * from a per-user registry key that Save writes back, with numbers stored in en-US format. Sorting
 * uses form name (letter-led names before digit-led ones), then width, height and media name. Two
 * tolerant size checks compare against another Media or against dimensions written inside a name.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
  public sealed class Media : IComparable
  {
    /// <summary>
    /// Used both for parsing and for writing Width and Height, so registry values read back the
    /// same whatever the user's locale.
    /// </summary>
    public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;

    public const string ANSI_FORM_TYPE = "ANSI";
    public const string ARCH_FORM_TYPE = "ARCH";
    public const string ISO_FORM_TYPE  = "ISO";

    public const string REG_KEY_MEDIA = @"Software\Mirilix Software\Pushbutton PDF\Media\";

    /// <summary>
    /// m_sFormType is not reset by Init and stays null when the local name contains none of the
    /// family words.
    /// </summary>
    private string m_sAppName, m_sLocalName, m_sMediaName, m_sFormName, m_sFormType;
    private double m_dWidth, m_dHeight;
    private bool m_bDisplay;
    private bool m_bIsBB;
    private MediaUnits m_eUnits;
    #region ctors
    public Media(string pAppName, string pMediaName, string pLocalName,
                  double pWidth, double pHeight, bool pDisplay)
    {
      Init(pAppName, pMediaName, pLocalName, pWidth, pHeight, pDisplay);
    }

    /// <summary>
    /// The local name is the media name with underscores turned into spaces, e.g.
    /// "A4_(210_x_297_mm)" becomes "A4 (210 x 297 mm)"; pMediaUnits applies only when that name
    /// reveals no units.
    /// </summary>
    public Media(string pAppName, string pMediaName, 
                  double pWidth, double pHeight, bool pDisplay, MediaUnits pMediaUnits)
    {
      Init(pAppName, pMediaName, pMediaName.Replace('_', ' '), pWidth, pHeight, pDisplay);
      if (m_eUnits == MediaUnits.Unknown) m_eUnits = pMediaUnits;
    }

    /// <summary>
    /// Loads from REG_KEY_MEDIA\app\media under HKEY_CURRENT_USER. A missing key or any unparsable
    /// value is swallowed, Init never runs, and the object keeps default fields: null names, zero
    /// sizes and Display false.
    /// </summary>
    public Media(string pAppName, string pMediaName)
    {
      try
      {
        RegistryKey hKeyApp = Registry.CurrentUser.OpenSubKey(REG_KEY_MEDIA + pAppName + "\\" + pMediaName);
        if (hKeyApp != null)
        {
          try
          {
            string sLocalName = (string)hKeyApp.GetValue("LocalName");
            double dWidth  = double.Parse((string)hKeyApp.GetValue("Width"), NFI);
            double dHeight = double.Parse((string)hKeyApp.GetValue("Height"), NFI);
            // An absent value means displayed; any stored string other than "1" means hidden.
            bool bDisplay  = (string)hKeyApp.GetValue("Display", "1") == "1";
            Init(pAppName, pMediaName, sLocalName, dWidth, dHeight, bDisplay);
          }
          finally
          {
            hKeyApp.Close();
          }
        }
      }
      catch (Exception) { }
    }
    #endregion ctors
    /// <summary>
    /// Text before a '(' at index 1 or later becomes the upper-cased form name and sets IsMirilix;
    /// otherwise the whole local name is the form name. Example: "Letter (8.5 x 11 Inches)" gives
    /// form name "LETTER " with its trailing space, IsMirilix true and Inches. The first of ANSI,
    /// ARCH and ISO found sets the family. A null local name throws at the length test, leaving the
    /// form name null.
    /// </summary>
    private void Init(string pAppName, string pMediaName, string pLocalName, 
                  double pWidth, double pHeight, bool pDisplay)
    {
      m_sAppName   = pAppName;
      m_bDisplay   = pDisplay;
      m_sLocalName = pLocalName;
      m_sMediaName = pMediaName;
      m_dWidth     = pWidth;
      m_dHeight    = pHeight;
      m_sFormName  = null;
      m_eUnits     = MediaUnits.Unknown;
      m_bIsBB      = false;

      try 
      {
        if (m_sLocalName.Length > 0)
        {
          int iOff = m_sLocalName.IndexOf('(');
          // A '(' at index 0 is handled like no parenthesis.
          if (iOff > 0)
          {
            m_sFormName = m_sLocalName.Substring(0, iOff).ToUpper();
            m_bIsBB = true;
          }
          else
          {
            m_sFormName = m_sLocalName;
            m_bIsBB = false;
          }

          // See if this is an ANSI, ARCH or ISO form
          string sForm = m_sLocalName.ToUpper();
          if (sForm.Contains(ANSI_FORM_TYPE))
          {
            m_sFormType = ANSI_FORM_TYPE;
          }
          else if (sForm.Contains(ARCH_FORM_TYPE))
          {
            m_sFormType = ARCH_FORM_TYPE;
          }
          else if (sForm.Contains(ISO_FORM_TYPE))
          {
            m_sFormType = ISO_FORM_TYPE;
          }
        }
        // "Inches" is matched as written, "MM" in either case.
        if (m_sLocalName.IndexOf("Inches", 0) > -1)        m_eUnits = MediaUnits.Inches;
        else if (m_sLocalName.IndexOf("MM", 0, StringComparison.OrdinalIgnoreCase) > -1)  m_eUnits = MediaUnits.Millimeters;
      }
      catch (Exception)
      {
        m_sFormName = m_sLocalName;
      }
    }

    /// <summary>
    /// Null sorts before this media, and a different runtime type throws ArgumentException. Null
    /// form names count as empty. When exactly one form name starts with a digit, that media sorts
    /// after the other: "A4" against "11X17" returns -1. Otherwise the form names are compared
    /// culture-sensitively, then width, height and media name break ties.
    /// </summary>
    public int CompareTo(Object o) 
    {
      bool bIsNumber1 = false, bIsNumber2 = false;

      if (o == null) return 1;
      if (o.GetType() != GetType())
        throw new ArgumentException();

      Media media = (Media)o;
      string formName = FormName ?? "";
      string otherFormName = media.FormName ?? "";

      if (formName.Length > 0) bIsNumber1 = Char.IsDigit(formName[0]);
      if (otherFormName.Length > 0) bIsNumber2 = Char.IsDigit(otherFormName[0]);
      if ((!bIsNumber1 && !bIsNumber2) || (bIsNumber1 && bIsNumber2))
      {
        int iComp = formName.CompareTo(otherFormName);
        if (iComp != 0) return iComp;
      }
      else
      {
        if (bIsNumber1 && !bIsNumber2) return 1;
        return -1;
      }

      if (this.Width < media.Width) return -1;
      if (this.Width > media.Width) return 1;

      if (this.Height < media.Height) return -1;
      if (this.Height > media.Height) return 1;

      return String.Compare(this.MediaName, media.MediaName);
    }

    /// <summary>
    /// Writes the four values the registry constructor reads back; form name, family and units are
    /// not stored and are re-derived from LocalName on load.
    /// </summary>
    public void Save()
    {
      RegistryKey hKeyApp = Registry.CurrentUser.CreateSubKey(REG_KEY_MEDIA + m_sAppName + "\\" + m_sMediaName);
      if (hKeyApp != null)
      {

        hKeyApp.SetValue("LocalName", m_sLocalName);
        hKeyApp.SetValue("Width",     m_dWidth.ToString(NFI));
        hKeyApp.SetValue("Height",    m_dHeight.ToString(NFI));
        hKeyApp.SetValue("Display",   (m_bDisplay == true ? "1" : "0"));
        hKeyApp.Close();
      }
    }

    // Properties
    public string LocalName { get { return m_sLocalName; } }
    public string FormName { get { return m_sFormName; } }
    public string FormType { get { return m_sFormType; } }
    public string MediaName { get { return m_sMediaName; } }
    public double Width { get { return m_dWidth; } }
    public double Height { get { return m_dHeight; } }
    public bool Display { get { return m_bDisplay; } set { m_bDisplay = value; } }
    public bool IsMirilix { get { return m_bIsBB; } }
    public MediaUnits Units { get { return m_eUnits; } }

    public override string ToString() { return m_sLocalName; }
    /// <summary>
    /// Sizes match within 0.07 in either orientation, so 210 × 297 equals 297 × 210.05; names and
    /// units are ignored. This overload does not override Object.Equals.
    /// </summary>
    public bool Equals(Media m)  // PBCTL-243
    {
      if ((Math.Abs(m.Width - Width) < 0.07) && (Math.Abs(m.Height - Height) < 0.07))
        return true;

      if ((Math.Abs(m.Width - Height) < 0.07) && (Math.Abs(m.Height - Width) < 0.07))
        return true;

      return false;
    }

    /// <summary>
    /// Takes the text between the first '(' and first ')': "A4 (210_x_297_mm)" yields "210 x 297 "
    /// with Millimeters. It continues only when those units equal Units and exactly three
    /// single-space tokens remain. Inch values are multiplied by 25.4, e.g. 8.5 × 11 becomes 215.9
    /// × 279.4. Both dimensions must lie within 3.0 of Width and Height, read as millimetres.
    /// Double spaces, missing units or parse errors give false.
    /// </summary>
    public bool CheckSize(string pMediaName)
    {
      try
      {
        int off1 = pMediaName.IndexOf('(');
        int off2 = pMediaName.IndexOf(')');
        if (off1 > -1 && off2 > -1)
        {
          string szLocal = pMediaName.Substring(off1 + 1, off2 - off1 - 1).ToLower();
          szLocal = szLocal.Replace('_', ' ');
          MediaUnits eUnits = MediaUnits.Unknown;
          int off = szLocal.IndexOf("inch");
          if (off > -1)
          {
            eUnits = MediaUnits.Inches;
            szLocal = szLocal.Substring(0, off);
          }
          else
          {
            off = szLocal.IndexOf("mm");
            if (off > -1)
            {
              eUnits = MediaUnits.Millimeters;
              szLocal = szLocal.Substring(0, off);
            }
          }
          if (eUnits == this.Units)
          {
            string[] sz = szLocal.Trim().Split(' ');
            if (sz.Length == 3)
            {
              double dw = Double.Parse(sz[0].Trim(), NFI);
              dw *= eUnits == MediaUnits.Inches ? 25.4 : 1;
              double dh = Double.Parse(sz[2].Trim(), NFI);
              dh *= eUnits == MediaUnits.Inches ? 25.4 : 1;
              return ((Math.Abs(dw - Width) <= 3.0) && (Math.Abs(dh - Height) <= 3.0));
            }
          }
        }
      }
      catch (Exception) { }
      return false;
    }
  }
}
