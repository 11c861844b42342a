/*
 * Resolves one WinForms font family, one WPF font family and one WPF typeface for the UI, and
 * builds sized fonts from them. The constructor loads .ttf files from a fonts folder into a
 * private collection and builds the WPF private family list. It then derives an ordered list of
 * preferred names from a language code and resolves each result by walking that list, checking
 * private fonts before installed ones. All three results are fixed for the instance's lifetime,
 * and each lookup logs failures and falls back to a system default rather than throwing.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.UI.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using MediaFonts = System.Windows.Media.Fonts;
using MediaTypeface = System.Windows.Media.Typeface;

namespace Mirilix.Windows.UI.Themes
{
    public class ThemeFontFactory : Interfaces.IThemeFontFactory
    {
        private readonly PrivateFontCollection _privateFontCollection;
        private readonly System.Windows.Media.FontFamily[] _privateMediaFontCollection;
        private readonly string[] _preferredFontNames;
        private readonly FontFamily _fontFamily;
        private readonly System.Windows.Media.FontFamily _mediaFontFamily;
        private readonly MediaTypeface _glyphTypeface;

        public ThemeFontFactory(string languageShortCode = null)
        {
            _privateFontCollection = CreatePrivateFontCollection();
            _privateMediaFontCollection = CreatePrivateMediaFontCollection();
            // A null code falls back to the current UI language, and the resulting name order
            // decides which family wins in all three lookups below.
            _preferredFontNames = CreatePreferredFontNames(languageShortCode ?? LocalizationUtil.CurrentLanguage.ShortCode);
            // These three lookups read the fields set above, so they must stay after them.
            _fontFamily = GetFontFamily(_privateFontCollection, _preferredFontNames);
            _mediaFontFamily = GetMediaFontFamily(_privateMediaFontCollection, _preferredFontNames);
            _glyphTypeface = GetGlyphTypeface(_privateMediaFontCollection, _preferredFontNames);
        }

        /// <summary>
        /// Sizes are in points, the default unit of the Font constructor used below.
        /// </summary>
        public float BodySize => 9f;

        public float BoldSize => 11f;

        public float CaptionSize => 8f;

        public float MenuSize => 10f;

        /// <inheritdoc />
        public System.Windows.Media.FontFamily MediaFontFamily => _mediaFontFamily;

        /// <inheritdoc />
        public MediaTypeface GlyphTypeface => _glyphTypeface;

        /// <inheritdoc />
        public Font CreateBodyFont(float size) => new Font(_fontFamily, size);

        /// <inheritdoc />
        public Font CreateBodyFont() => CreateBodyFont(BodySize);

        /// <inheritdoc />
        public Font CreateBoldBodyFont() => CreateBoldFont(BodySize);

        /// <inheritdoc />
        public Font CreateBoldFont(float size) => new Font(_fontFamily, size, FontStyle.Bold);

        /// <inheritdoc />
        public Font CreateBoldFont() => new Font(_fontFamily, BoldSize, FontStyle.Bold);

        /// <inheritdoc />
        public Font CreateCaptionFont() => new Font(_fontFamily, CaptionSize);

        /// <inheritdoc />
        public Font CreateMenuFont() => new Font(_fontFamily, MenuSize);

        /// <inheritdoc />
        public Font CreateUnderlineFont() => new Font(_fontFamily, BodySize, FontStyle.Underline);

        /// <summary>
        /// A method to generate the array of preferred font names based on the Language ShortCode.
        /// </summary>
        public static string[] CreatePreferredFontNames(string shortCode)
        {
            // Any code not listed, including null, gets the default list, while the "ko" and "ja"
            // lists end with "Roboto" so it is still tried after their own faces. For example,
            // "ko" tries "Malgun Gothic" first and "fr" tries "Roboto" first.
            switch (shortCode)
            {
                case "ko":
                    return new[] { "Malgun Gothic", "돋움", "GulimChe", "굴림체", "DotumChe", "돋움체", "Gulim", "굴림", "Roboto" };
                case "ja":
                    return new[] { "MS UI Gothic", "MS UI Gothic 標準", "MS PGothic", "MS Pゴシック標準", "MS Gothic", "MS ゴシック標準", "Yu Gothic", "Yu Gothic UI", "Roboto" };
                default:
                    return new[] { "Roboto", "Microsoft Sans Serif", "Arial", "Segoe UI" };
            }
        }

        /// <summary>
        /// Gets the fonts directory.
        /// </summary>
        public static string GetFontsDirectory()
        {
            // A 32-bit process on a 64-bit OS uses the x86 Program Files folder. The brand's
            // product year names the version folder, and Assets\Fonts is appended to that path.
            string revuProgramData = Path.Combine((Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess
                                                  ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
                                                  : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)) +
                                                 $@"\Mirilix Software\Mirilix Revu\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu", @"Assets\Fonts");

            // The installed folder wins when it exists; otherwise the Resources\Fonts folder
            // beside this assembly is tried.
            if (Directory.Exists(revuProgramData))
            {
                return revuProgramData;
            }

            Assembly assembly = Assembly.GetExecutingAssembly();

            try
            {
                // CodeBase is a file URI, so its escaped path (for example %20 for a space) is
                // unescaped before the directory is taken.
                Uri aResourcePath = new Uri(assembly.CodeBase);
                string resources = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(aResourcePath.AbsolutePath)), @"Resources\Fonts");

                if (Directory.Exists(resources))
                {
                    return resources;
                }
            }
            catch (Exception e)
            {
                // The error is only logged, and control falls through to the installed path.
                UtilitiesFactory.Worker?.GetLogger()?.Err(nameof(GetFontsDirectory) + "()" , "Exception reading fonts from " + assembly.CodeBase, e);
            }
            // This path is returned even when it does not exist, so callers must cope with a
            // missing folder.
            return revuProgramData; 
        }

        /// <summary>
        /// Create the font collection of the fonts which match one of our preferred faces under the language code
        /// </summary>
        public static PrivateFontCollection CreatePrivateFontCollection()
        {
            // A missing folder makes GetFiles throw, and the outer catch logs it, which leaves an
            // empty collection so the lookups fall to installed fonts.
            string fontsDir = GetFontsDirectory();
            PrivateFontCollection privateFontCollection = new PrivateFontCollection();

            try
            {
                // Attempt to load the fonts.
                foreach (string fontFile in Directory.GetFiles(fontsDir, "*.ttf"))
                {
                    // Each file is loaded on its own, so one unreadable font is logged and skipped
                    // without losing the rest.
                    try
                    {
                        // GetFiles already returns paths under fontsDir, and Path.Combine returns
                        // its second argument unchanged when that argument is rooted. When
                        // fontsDir is absolute, this yields the file path itself.
                        privateFontCollection.AddFontFile(Path.Combine(fontsDir, fontFile));
                    }
                    catch (Exception e)
                    {
                        UtilitiesFactory.Worker?.GetLogger()?.Err(nameof(CreatePrivateFontCollection) + "()", "Exception loading font " + fontFile, e);
                    }
                }
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker?.GetLogger()?.Err(nameof(CreatePrivateFontCollection) + "()", "Exception reading fonts from " + fontsDir, e);
            }
            return privateFontCollection;
        }

        /// <summary>
        /// Create the font collection of the fonts for WPF which match one of our preferred faces under the language code
        /// </summary>
        public static System.Windows.Media.FontFamily[] CreatePrivateMediaFontCollection()
        {
            string fontsDir = GetFontsDirectory();
            // Only Roboto is offered as a private WPF family, named in WPF's location#family form
            // pointing at the fonts folder. Any other preferred name can only match installed WPF
            // fonts.
            return new[] { new System.Windows.Media.FontFamily(Path.Combine(fontsDir, "#Roboto")) };
        }

        /// <summary>
        /// Gets the font family.
        /// </summary>
        public static FontFamily GetFontFamily(PrivateFontCollection privateFontCollection, string[] preferredFontNames)
        {
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();
            try
            {
                // search the PrivateFontCollection for the first preferred font 
                foreach (string fontName in preferredFontNames)
                {
                    // Matching is a case-sensitive substring test, so the first family whose name
                    // contains the preferred name wins. For example, "Arial" would also accept
                    // "Arial Black" if that family came first. Each name checks private fonts and
                    // then installed ones before the next name is tried.
                    FontFamily fontFamily = privateFontCollection.Families.FirstOrDefault(x => x.Name.Contains(fontName));
                    if (fontFamily != null)
                    {
                        return fontFamily;
                    }
                    // search the system font collection for the first preferred font
                    fontFamily = installedFontCollection.Families.FirstOrDefault(x => x.Name.Contains(fontName));
                    if (fontFamily != null)
                    {
                        return fontFamily;
                    }
                }
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker?.GetLogger()?.Err("CreatePreferredFontFamilies()",
                    "Exception during LoadFonts for language code: " +
                    "'$" + LocalizationUtil.CurrentLanguage?.CultureInfo?.DisplayName + "'", e);
            }
            // Reached when no preferred name matches or the search threw.
            return SystemFonts.DefaultFont.FontFamily;
        }

        /// <summary>
        /// Gets the font families from the media font families that match the preferred font names.
        /// </summary>
        public static IEnumerable<System.Windows.Media.FontFamily> GetMediaFontFamilies(System.Windows.Media.FontFamily[] privateMediaFontFamilies, string[] preferredFontNames)
        {
            // search the PrivateFontCollection for the first preferred font 
            foreach (string fontName in preferredFontNames)
            {
                // The sequence is lazy. Names are tried in order, and one name may yield two
                // families, the private one and then the installed one, so callers get a ranked
                // sequence and can stop early.
                System.Windows.Media.FontFamily fontFamily = privateMediaFontFamilies.FirstOrDefault(x => x.ContainsFontName(fontName));
                if (fontFamily != null)
                {
                    yield return fontFamily;
                }
                // search the system font collection for the first preferred font
                fontFamily = MediaFonts.SystemFontFamilies.FirstOrDefault(x => x.ContainsFontName(fontName));
                if (fontFamily != null)
                {
                    yield return fontFamily;
                }
            }
        }

        /// <summary>
        /// Gets the font family.
        /// </summary>
        public static System.Windows.Media.FontFamily GetMediaFontFamily(System.Windows.Media.FontFamily[] privateMediaFontFamilies, string[] preferredFontNames)
        {
            try
            {
                // First throws on an empty sequence, so finding no match at all lands in the catch
                // and then on the WPF message font.
                return GetMediaFontFamilies(privateMediaFontFamilies, preferredFontNames).First();
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker?.GetLogger()?.Err(nameof(GetMediaFontFamily) + "()",
                    "Exception during LoadFonts for language code: " +
                    "'$" + LocalizationUtil.CurrentLanguage?.CultureInfo?.DisplayName + "'", e);
            }
            return System.Windows.SystemFonts.MessageFontFamily;
        }

        /// <summary>
        /// Gets the glyph typeface.
        /// </summary>
        public static MediaTypeface GetGlyphTypeface(System.Windows.Media.FontFamily[] privateMediaFontFamilies, string[] preferredFontNames)
        {
            try
            {
                // Unlike GetMediaFontFamily, this skips candidates whose normal typeface fails
                // IsGlyphTypeface, so it may settle on a later name than MediaFontFamily does.
                System.Windows.Media.FontFamily mediaFontFamily = GetMediaFontFamilies(privateMediaFontFamilies, preferredFontNames).First(f => f.GetNormalTypeface().IsGlyphTypeface());
                return mediaFontFamily.GetNormalTypeface();
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker?.GetLogger()?.Err("CreateGlyphTypeface()",
                    "Exception during LoadFonts for language code: " +
                    "'$" + LocalizationUtil.CurrentLanguage?.CultureInfo?.DisplayName + "'", e);
            }
            // Used when no candidate passes or the enumeration throws.
            return System.Windows.SystemFonts.MessageFontFamily.GetNormalTypeface();
        }
    }
}
