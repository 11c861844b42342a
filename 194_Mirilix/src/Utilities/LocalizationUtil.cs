/*
 * Maps between the English page-type keywords used inside the program and their localized resource
 * strings, and decides which UI language the process runs in. Language settings come from one
 * fixed key under HKEY_LOCAL_MACHINE. The two flags IsInternational and IsSingleForeignLanguage
 * are read once at type initialization, while the language code is read again on every access to
 * CurrentLanguage or IsJapanese. TryProcessLanguage, IsJapanese, the CurrentLanguage setter,
 * GetLocalizedFilePath and both keyword methods check IsInternational first; when it is false they
 * return false or their input, or do nothing. A typical flow calls TryProcessLanguage at startup
 * to set the thread's UI culture, and the file and keyword helpers then follow that culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using System.IO.Compression;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities
{
  public static class LocalizationUtil
  {
    #region Constants

    /// <summary>
    /// English keyword values. GetLocalizedKeyword matches them exactly and case-sensitively, and
    /// GetUnlocalizedKeyword maps localized text back to them, so a caller that keeps the
    /// unlocalized form gets back the same constant.
    /// </summary>
    public const string CURRENT_SHEET = "*Current*";
    public const string ALL_LAYOUTS = "All Layouts";
    public const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
    public const string ALL_PAGES = "All Pages";
    public const string ALL_PAGES_BY_NAME = "All Pages by Name";
    public const string ALL_SHEETS = "All Sheets";
    public const string ALL_SHEETS_BY_NAME = "All Sheets by Name";
    public const string ALL_SLIDES = "All Slides";
    public const string ALL_SLIDES_BY_NAME = "All Slides by Name";
    public const string ALL_VIEWS = "All Views";
    public const string ALL_VIEWS_BY_NAME = "All Views by Name";
    public const string PAGE_DESCRIPTOR_LAYOUT = "Layout";
    public const string PAGE_DESCRIPTOR_PAGE = "Page";
    public const string PAGE_DESCRIPTOR_SHEET = "Sheet";
    public const string PAGE_DESCRIPTOR_SLIDE = "Slide";
    public const string PAGE_DESCRIPTOR_VIEW = "View";
    public const string LAYOUTS = "Layouts";
    public const string PAGES = "Pages";
    public const string SHEETS = "Sheets";
    public const string SLIDES = "Slides";
    public const string VIEWS = "Views";
    public const string PAGESETUP_NATIVE = "Native";
    public const string PAGESETUP_DEFAULT = "Default";
    public const string PAGESETUP_CUSTOM = "Custom";
    public const string PAGESETUP_GLOBAL = "Global";

    #endregion

    #region Fields

    /// <summary>
    /// Cache for SupportedLanguages. It is null until the first read, then built once and never
    /// cleared.
    /// </summary>
    private static List<LanguageItem> _languages;

    #endregion

    #region Properties

    /// <summary>
    /// Will check to see if international support was built for this build.
    /// Checks the existance of the installation key, can be used in Product.cs.in
    /// </summary>
    public static readonly bool IsInternational = CheckISInternational();
    /// <summary>
    /// Runs once during type initialization, so a registry change made later in the process is not
    /// seen by IsInternational.
    /// </summary>
    static bool CheckISInternational()
    {
      try
      {
        // OpenSubKey returns null when the key does not exist, which falls through to false.
        RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Mirilix Revu");

        if (key != null)
        {
          // GetValue without a default returns null when the value is absent, and the unboxing
          // cast then throws. The catch turns that, a non-integer value or denied access into
          // false, and any nonzero DWORD counts as true.
          int found = (int)key.GetValue(@"Multiple Languages");
          key.Close();

          return found != 0;
        }
      }
      catch
      {
      }

      return false;
    }

    /// <summary>
    /// Will check the installation key to see if a foriegn language was selected. This is used by
    /// LanguageSel to determine if make the ForeignLanguageName read only. Also used by Product.cs.in
    /// to determiner if the language tab is present.
    /// </summary>
    public static readonly bool IsSingleForeignLanguage = CheckISSingleForeignLanguage();
    /// <summary>
    /// Unlike CheckISInternational, this passes a default of 0, so a missing value yields false
    /// without an exception. Only exactly 1 counts as true; a stored 2 gives false.
    /// </summary>
    static bool CheckISSingleForeignLanguage()
    {
      try
      {
        RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Mirilix Revu");

        if (key != null)
        {
          int found = (int)key.GetValue(@"Foreign Language Only", 0);
          key.Close();

          return found == 1;
        }
      }
      catch
      {
      }

      return false;
    }

    /// <summary>
    /// Returns true only when the registry language differs from the current UI culture by
    /// two-letter code, for example registry "de" while the UI is en-US. It changes only the
    /// calling thread's CurrentUICulture, so other threads and CurrentCulture (used for number and
    /// date formatting) are left as they were.
    /// </summary>
    public static bool TryProcessLanguage(out CultureInfo pNewCulture)
    {
      pNewCulture = null;

      if(IsInternational == true)
      {
        // CurrentLanguage falls back to English, so item is non-null as long as SupportedLanguages
        // contains an "en" entry.
        LanguageItem item = CurrentLanguage;
        if (item.CultureInfo.TwoLetterISOLanguageName.ToLower() != CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower())
        {
          pNewCulture = item.CultureInfo;
          Thread.CurrentThread.CurrentUICulture = pNewCulture;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Reads the registry again on every access instead of using CurrentLanguage. The comparison
    /// with "ja" is exact and case-sensitive, and any exception, including a non-string Language
    /// value, yields false.
    /// </summary>
    public static bool IsJapanese
    {
      get
      {
        try
        {
          if (LocalizationUtil.IsInternational == true)
          {
            string language = null;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Mirilix Revu");
            if (key != null)
            {
              language = (string)key.GetValue(@"Language");
              key.Close();
            }

            if (string.IsNullOrEmpty(language))
            {
              // this will handle the situation when someone does not use the setup exe to
              // change their language. Example: Using the TestKit installer
              language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            }

            if (language == "ja")
            {
              return true;
            }
          }
        }
        catch
        {
        }

        return false;
      }
    }

    /// <summary>
    /// This function will return a language item that is needed for certain localization clases.
    /// This function is used by the custom CultureInfo class (using ISO 639 standards) in the IDE.
    /// </summary>
    /// <param name="pLang">ISO 639 string describing a foreign language.</param>
    /// <returns>A LanguageItem from the SupportedLanguages array.</returns>
    /// <remarks>Very useful</remarks>
    public static LanguageItem GetCurrentLanguage(string pLang)
    {
      // Norwegian Bokmål ("nb") and Nynorsk ("nn") are both folded into "no" because the supported
      // list has a single Norwegian entry. The folding applies only to the fallback UI culture,
      // not to a code passed in by the caller.
      string lang = pLang;
      if (string.IsNullOrEmpty(lang))
      {
        lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        switch (lang.ToLower())
        {
          case "nb":
          case "nn":
            lang = "no";
            break;
        }
      }

      LanguageItem[] supported = SupportedLanguages;
      // The CultureInfo constructor throws for an unrecognized code and this method does not catch
      // it. Only two-letter names are compared, so a specific culture such as "fr-CA" still
      // matches the "fr" item.
      CultureInfo info = new CultureInfo(lang);
      foreach (LanguageItem item in supported)
      {
        if (item.CultureInfo.TwoLetterISOLanguageName.ToLower() == info.TwoLetterISOLanguageName.ToLower())
        {
          return item;
        }
      }

      // Null means the code is a valid culture that is not in SupportedLanguages.
      return null;
    }

    /// <summary>
    /// This function Gets and Sets the current cultural id for Mirilix.
    /// </summary>
    /// <returns>Returns the current cultural id.</returns>
    /// <remarks>Very useful</remarks>
    public static LanguageItem CurrentLanguage
    {
      // Each read goes to the registry. A missing key or value leaves lang null, which makes
      // GetCurrentLanguage use the current UI culture instead.
      get
      {
        string lang = null;
        RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Mirilix Revu");
        if (key != null)
        {
          lang = (string)key.GetValue(@"Language");
          key.Close();
        }

        LanguageItem retVal = GetCurrentLanguage(lang);
        if (retVal != null)
        {
          return retVal;
        }

        // Fallback when neither the registry nor the UI culture gives a supported language. For
        // example, UI culture "sv" with no registry value returns the English item.
        LanguageItem[] supported = SupportedLanguages;
        foreach (LanguageItem item in supported)
        {
          if (item.CultureInfo.TwoLetterISOLanguageName.ToLower() == @"en")
          {
            return item;
          }
        }

        return null;
      }
      // Stores only the two-letter code, so any region part of the culture is dropped. When
      // IsInternational is false the assignment is silently ignored, and a null value throws
      // NullReferenceException.
      set
      {
        if (IsInternational == true)
        {
          string lang = value.CultureInfo.TwoLetterISOLanguageName;

          // 32bit
          RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Mirilix Software\Mirilix Revu");
          // CreateSubKey needs write access to HKEY_LOCAL_MACHINE and throws without it; nothing
          // in the setter catches that.
          if (key != null)
          {
            key.SetValue(@"Language", lang);
            key.Close();
          }

          // 64bit (Windows 64bit)
          const int REG_SZ = 1;
          // In a 64-bit process the managed write above goes to the 64-bit registry view, so
          // KEY_WOW64_32KEY writes the same value into the 32-bit view as well.
          if (IntPtr.Size == 8)
          {
            AdvApi32.SAREnum sam = AdvApi32.SAREnum.KEY_EXECUTE | AdvApi32.SAREnum.KEY_WOW64_32KEY | AdvApi32.SAREnum.KEY_WRITE;
            IntPtr hKey = new IntPtr();
            int dwStatus, dwDisposition;
            dwStatus = AdvApi32.RegCreateKeyEx(AdvApi32.HkeyLocalMachine, @"SOFTWARE\Mirilix Software\Mirilix Revu", 0, null, 0, sam, IntPtr.Zero, out hKey, out dwDisposition);

            // A status of 0 is treated as success. Any other status skips the second write without
            // reporting it.
            if ((dwStatus == 0) && (hKey != IntPtr.Zero))
            {
              // REG_SZ data must include its terminating null and its size is given in bytes. For
              // "de" the string becomes three chars, so 3 * 2 = 6 bytes are written.
              string valueStr = string.Format("{0}{1}", lang, (char)0);
              dwStatus = AdvApi32.RegSetValueEx(hKey, @"Language", 0, REG_SZ, valueStr, valueStr.Length * sizeof(char));
              AdvApi32.RegCloseKey(hKey);
            }
          }
        }
      }
    }

    /// <summary>
    /// This function retrieves the list of foreign languages the solution was built with regardless of the 
    /// current computer registry settings.
    /// </summary>
    /// <returns>An array of language codes. Possibly will return an empty array</returns>
    /// <remarks>Perfect for combo boxes.</remarks>
    public static LanguageItem[] SupportedLanguages
    {
      get
      {
        // The list is built once and cached. ToArray returns a fresh array on each call, so
        // callers may reorder or replace entries without touching the cache, though the
        // LanguageItem objects themselves are shared. This order is also the search order used by
        // GetCurrentLanguage.
        if (_languages == null)
        {
          _languages = new List<LanguageItem>();
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("cs")));        // Czech
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("de")));        // German
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("en")));        // English
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("es")));        // Spanish
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("fr")));        // French
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("it")));        // Italian
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("ja")));        // Japanese
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("nl")));        // Dutch
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("no")));        // Norwegian
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("pl")));        // Polish
          _languages.Add(new LanguageItem(CultureInfo.GetCultureInfo("pt_BR")));     // Portuguese (Brazilian)
        }

        return _languages.ToArray();
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// This overload never overwrites an existing destination. That case, like any other failure,
    /// returns false.
    /// </summary>
    public static bool CopyLocalizedFile(string pSource, string pDestination)
    {
      return CopyLocalizedFile(pSource, pDestination, false);
    }
    public static bool CopyLocalizedFile(string pSource, string pDestination, bool pOverwrite)
    {
      try
      {
        // Exceptions from resolving the path or from copying are swallowed, so false does not say
        // which step failed.
        System.IO.File.Copy(GetLocalizedFilePath(pSource), pDestination, pOverwrite);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// An empty result can mean an empty file or any failure. FileShare.None needs exclusive
    /// access, so a file that another process holds open also yields an empty string.
    /// </summary>
    public static string ReadLocalizedFileToStringUTF8(string pSource)
    {
      try
      {
        FileStream localizedFileStream = new FileStream(GetLocalizedFilePath(pSource), FileMode.Open, FileAccess.Read, FileShare.None);
        StreamReader localizedReader = new StreamReader(localizedFileStream, Encoding.UTF8);
        string pageLabelContent = localizedReader.ReadToEnd();
        localizedFileStream.Close();
          return pageLabelContent;
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Unlike the other helpers, this lets exceptions propagate. The caller owns the returned
    /// stream and must dispose it, and FileShare.None keeps others from opening the file until
    /// then.
    /// </summary>
    public static Stream OpenLocalizedFile(string pSource)
    {
      return new FileStream(GetLocalizedFilePath(pSource), FileMode.Open, FileAccess.Read, FileShare.None);
    }

    /// <summary>
    /// Looks for a copy of the file in a subfolder named after the UI language, next to the
    /// original. For example, Data\labels.txt with UI culture nb resolves to Data\no\labels.txt
    /// when that file exists. Otherwise, or when not international, it returns pSource unchanged
    /// even if that path itself does not exist.
    /// </summary>
    static string GetLocalizedFilePath(string pSource)
    {
      if (IsInternational == true)
      {
        // Uses the thread's CurrentUICulture, so the result follows whatever TryProcessLanguage
        // set, not the registry directly.
        string currentUICulture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        switch (currentUICulture.ToLower())
        {
          case "nb":
          case "nn":
            currentUICulture = "no";
            break;
        }

        // For a bare file name, GetDirectoryName returns an empty string, so the candidate folder
        // becomes a relative one such as "no".
        string localizedpath = Path.Combine(Path.GetDirectoryName(pSource), currentUICulture);
        if (Directory.Exists(localizedpath))
        {
          localizedpath = Path.Combine(localizedpath, Path.GetFileName(pSource));
          if (File.Exists(localizedpath))
          {
            return localizedpath;
          }
        }
      }
      return pSource;
    }

    #region GetLocalized Keyword



    /// <summary>
    /// Returns the localized text for the keyword.  If no localized text is found, the original keyword is returned.
    /// </summary>
    /// <param name="pKeyWord">The keyword to convert to its localized form.</param>
    /// <returns>The localized text or the original keyword if localization doesn't exist.</returns>
    public static string GetLocalizedKeyword(string pKeyWord)
    {
      // Exact keywords map to resource strings of the current UI culture. When not international
      // the input is returned unchanged, including null.
      if (IsInternational == true)
      {
        switch (pKeyWord)
        {
          case ALL_LAYOUTS:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllLayouts;
          case ALL_LAYOUTS_BY_NAME:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllLayoutsByName;
          case ALL_PAGES:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllPages;
          case ALL_PAGES_BY_NAME:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllPagesByName;
          case ALL_SHEETS:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllSheets;
          case ALL_SHEETS_BY_NAME:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllSheetsByName;
          case ALL_SLIDES:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllSlides;
          case ALL_SLIDES_BY_NAME:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllSlidesByName;
          case ALL_VIEWS:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllViews;
          case ALL_VIEWS_BY_NAME:
            return Mirilix.Utilities.Properties.Resources.LocalizingAllViewsByName;
          case PAGE_DESCRIPTOR_LAYOUT:
            return Mirilix.Utilities.Properties.Resources.LocalizingLayout;
          case PAGE_DESCRIPTOR_PAGE:
            return Mirilix.Utilities.Properties.Resources.LocalizingPage;
          case PAGE_DESCRIPTOR_SHEET:
            return Mirilix.Utilities.Properties.Resources.LocalizingSheet;
          case PAGE_DESCRIPTOR_SLIDE:
            return Mirilix.Utilities.Properties.Resources.LocalizingSlide;
          case PAGE_DESCRIPTOR_VIEW:
            return Mirilix.Utilities.Properties.Resources.LocalizingView;
          case LAYOUTS:
            return Mirilix.Utilities.Properties.Resources.LocalizingLayouts;
          case PAGES:
            return Mirilix.Utilities.Properties.Resources.LocalizingPages;
          case SHEETS:
            return Mirilix.Utilities.Properties.Resources.LocalizingSheets;
          case SLIDES:
            return Mirilix.Utilities.Properties.Resources.LocalizingSlides;
          case VIEWS:
            return Mirilix.Utilities.Properties.Resources.LocalizingViews;
          case PAGESETUP_NATIVE:
            return Mirilix.Utilities.Properties.Resources.LocalizingPageSetupNative;
          case PAGESETUP_DEFAULT:
            return Mirilix.Utilities.Properties.Resources.LocalizingDefault;
          case PAGESETUP_CUSTOM:
            return Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_Custom;
          case PAGESETUP_GLOBAL:
            return Mirilix.Utilities.Properties.Resources.LocalizeGlobalPageSetup;
          case CURRENT_SHEET:
            return Mirilix.Utilities.Properties.Resources.LocalizingCurrent;
          // MyRevuConstants.ALL must differ from every constant used above, because duplicate case
          // labels do not compile.
          case MyRevuConstants.ALL:
            return Mirilix.Utilities.Properties.Resources.LocalizingAll;
          default:
            // Text that is not a listed keyword but starts with a descriptor word is checked in
            // this order: View, Page, Layout, Slide. Replace acts on every occurrence, not just
            // the prefix, so "Page 12" becomes the localized page word followed by " 12".
            // View-prefixed text also has its set word translated. Sheet has no prefix rule, so
            // "Sheet 3" comes back unchanged, and a null keyword throws here.
            if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_VIEW))
            {
              return pKeyWord.Replace(PAGE_DESCRIPTOR_VIEW, Mirilix.Utilities.Properties.Resources.LocalizingView)
                             .Replace(MyRevuConstants.SET, Mirilix.Utilities.Properties.Resources.LocalizingSet);
            }
            if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_PAGE))
            {
              return pKeyWord.Replace(PAGE_DESCRIPTOR_PAGE, Mirilix.Utilities.Properties.Resources.LocalizingPage);
            }
            if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_LAYOUT))
            {
              return pKeyWord.Replace(PAGE_DESCRIPTOR_LAYOUT, Mirilix.Utilities.Properties.Resources.LocalizingLayout);
            }
            if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_SLIDE))
            {
              return pKeyWord.Replace(PAGE_DESCRIPTOR_SLIDE, Mirilix.Utilities.Properties.Resources.LocalizingSlide);
            }
            break;
        }
      }
      return pKeyWord;
    }

    /// <summary>
    /// Returns the unlocalized keyword (in terms of Extendscript) of the input keyword.  This function reverses the process performed in GetLocalizedKeyword, and is typically used in conjuction with the setProperty
    /// & getProperty methods if you want to assume the json has english strings.
    /// </summary>
    /// <param name="pLocalizedKeyWord">The keyword to convert to its unlocalized form.</param>
    /// <returns>The unlocalized keyword or the original keyword if the original keyword was invalid.</returns>
    public static string GetUnlocalizedKeyword(string pLocalizedKeyWord)
    {      
      // Compares the input against the current culture's resources in sequence, and the first
      // equal string wins, so if two resources translate to the same text the earlier check
      // decides. A null input passes the equality checks and throws at the first StartsWith.
      if (IsInternational == true)
      {
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllPages)
        {
          return ALL_PAGES;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllPagesByName)
        {
          return ALL_PAGES_BY_NAME;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllSheets)
        {
          return ALL_SHEETS;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllSheetsByName)
        {
          return ALL_SHEETS_BY_NAME;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllSlides)
        {
          return ALL_SLIDES;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllSlidesByName)
        {
          return ALL_SLIDES_BY_NAME;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingLayout)
        {
          return PAGE_DESCRIPTOR_LAYOUT;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingPage)
        {
          return PAGE_DESCRIPTOR_PAGE;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingSheet)
        {
          return PAGE_DESCRIPTOR_SHEET;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingSlide)
        {
          return PAGE_DESCRIPTOR_SLIDE;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingView)
        {
          return PAGE_DESCRIPTOR_VIEW;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingLayouts)
        {
          return LAYOUTS;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingPages)
        {
          return PAGES;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingSheets)
        {
          return SHEETS;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingSlides)
        {
          return SLIDES;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingViews)
        {
          return VIEWS;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingPageSetupNative)
        {
          return PAGESETUP_NATIVE;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingDefault)
        {
          return PAGESETUP_DEFAULT;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_Custom)
        {
          return PAGESETUP_CUSTOM;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizeGlobalPageSetup)
        {
          return PAGESETUP_GLOBAL;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingCurrent)
        {
          return CURRENT_SHEET;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllLayouts)
        {
          return ALL_LAYOUTS;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllLayoutsByName)
        {
          return ALL_LAYOUTS_BY_NAME;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllViews)
        {
          return ALL_VIEWS;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAllViewsByName)
        {
          return ALL_VIEWS_BY_NAME;
        }
        if (pLocalizedKeyWord == Mirilix.Utilities.Properties.Resources.LocalizingAll)
        {
          return MyRevuConstants.ALL;
        }
        // The prefix rules reverse the localized page word (together with the set word), the slide
        // word and the native page-setup word. Text starting with a localized view or layout word
        // is returned as it is.
        if (pLocalizedKeyWord.StartsWith(Mirilix.Utilities.Properties.Resources.LocalizingPage))
        {
          return pLocalizedKeyWord.Replace(Mirilix.Utilities.Properties.Resources.LocalizingPage, PAGE_DESCRIPTOR_PAGE)
                                    .Replace(Mirilix.Utilities.Properties.Resources.LocalizingSet, MyRevuConstants.SET);
        }
        if (pLocalizedKeyWord.StartsWith(Mirilix.Utilities.Properties.Resources.LocalizingSlide))
        {
          return pLocalizedKeyWord.Replace(Mirilix.Utilities.Properties.Resources.LocalizingSlide, PAGE_DESCRIPTOR_SLIDE);
        }
        if (pLocalizedKeyWord.StartsWith(Mirilix.Utilities.Properties.Resources.LocalizingPageSetupNative))
        {
          return pLocalizedKeyWord.Replace(Mirilix.Utilities.Properties.Resources.LocalizingPageSetupNative, PAGESETUP_NATIVE);
        }
      }
      return pLocalizedKeyWord;
    }

    /// <summary>
    /// Not gated by IsInternational, so a known descriptor always gets a resource string. Any other
    /// input, including null, gets the literal "Sheet", which is not localized.
    /// </summary>
    public static string GetDescriptorWithTabLabel(string pPageDescriptor)
    {
      switch (pPageDescriptor)
      {
        case PAGE_DESCRIPTOR_VIEW:
          {
            return Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_View;
          }
        case PAGE_DESCRIPTOR_PAGE:
          {
            return Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_Page;
          }
        case PAGE_DESCRIPTOR_LAYOUT:
          {
            return Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_Layout;
          }
        case PAGE_DESCRIPTOR_SLIDE:
          {
            return Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_Slide;
          }
        case PAGE_DESCRIPTOR_SHEET:
          {
            return Mirilix.Utilities.Properties.Resources.LocalizeTabLabelForPageView_Sheet;
          }
        default:
          {
            return @"Sheet";
          }
      }
    }

    /// <summary>
    /// Returns the English "all" keyword, which GetLocalizedKeyword can then translate. "Sheet"
    /// gives ALL_SHEETS, while Layout and any unrecognized or null descriptor, such as "Drawing",
    /// all give ALL_LAYOUTS.
    /// </summary>
    public static string GetPluralAllDescriptor(string pPageDescriptor)
    {
      switch (pPageDescriptor)
      {
        case PAGE_DESCRIPTOR_VIEW:
          {
            return ALL_VIEWS;
          }
        case PAGE_DESCRIPTOR_PAGE:
          {
            return ALL_PAGES;
          }
        case PAGE_DESCRIPTOR_SLIDE:
          {
            return ALL_SLIDES;
          }
        case PAGE_DESCRIPTOR_SHEET:
          {
            return ALL_SHEETS;
          }
        case PAGE_DESCRIPTOR_LAYOUT:
        default:
          {
            return ALL_LAYOUTS;
          }
      }
    }
    /// <summary>
    /// Same mapping as GetPluralAllDescriptor but to the bare plural, with the same fallback to
    /// LAYOUTS for Layout, unknown or null input.
    /// </summary>
    public static string GetPluralDescriptor(string pPageDescriptor)
    {
      switch (pPageDescriptor)
      {
        case PAGE_DESCRIPTOR_VIEW:
          {
            return VIEWS;
          }
        case PAGE_DESCRIPTOR_PAGE:
          {
            return PAGES;
          }
        case PAGE_DESCRIPTOR_SLIDE:
          {
            return SLIDES;
          }
        case PAGE_DESCRIPTOR_SHEET:
          {
            return SHEETS;
          }
        case PAGE_DESCRIPTOR_LAYOUT:
        default:
          {
            return LAYOUTS;
          }
      }
    }
    #endregion

    #endregion

    /// <summary>
    /// Wraps one CultureInfo for display in lists. The constructor is internal, so only this
    /// assembly can create items; in the code shown that happens only in SupportedLanguages.
    /// </summary>
    public class LanguageItem
    {
      #region Fields

      private CultureInfo _culture;

      #endregion

      #region Constructors

      internal LanguageItem(CultureInfo pCultureInfo)
      {
        // The culture is stored as given with no null check, so a null culture would surface later
        // in CultureInfo or ToString.
        _culture = pCultureInfo;
      }

      #endregion

      #region Properties

      public CultureInfo CultureInfo
      {
        get { return _culture; }
      }

      #endregion

      #region Methods

      public override string ToString()
      {
        // Lists that show these items display the culture's DisplayName rather than its code.
        return _culture.DisplayName;
      }

      #endregion
    }
  }
}
