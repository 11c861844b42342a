/*
 * Windows implementation of the PDF factory: it picks the Windows services, preferences and
 * graphics factories that the rest of the library obtains through APDFFactory. Creating an
 * instance also registers the Windows internal factory. Create can also install the instance as
 * the global PDFFactory worker, or reuse one already installed. Font services, path resolver,
 * JavaScript provider and font cache are built lazily on first request and then shared by every
 * caller of this instance.
 */
using System;
using System.Collections.Generic;

using System.IO;

using DradeZa.JavaScript;
using DradeZa.Util;

using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using System.Security.Cryptography;

namespace DradeZa.Dependencies
{
    public class WinPDFFactoryBase : APDFFactory
    {
        private static string m_sRegistrationVersion = string.Empty;

        /// <summary>
        /// With pInitializeSingleton, repeated calls return the same registered worker. Without it,
        /// every call makes a new instance that is not installed as the worker.
        /// </summary>
        public static WinPDFFactoryBase Create(bool pInitializeSingleton = true)
        {
            if (pInitializeSingleton)
            {
                if (PDFFactory.Worker is WinPDFFactoryBase)
                    return PDFFactory.Worker as WinPDFFactoryBase;
                var winPDFFactory = new WinPDFFactoryBase();
                PDFFactory.Create(winPDFFactory);

                return winPDFFactory;
            }
            return new WinPDFFactoryBase();

        }

        private static Iconinator oHiddenIconinator;
        private Lazy<FontServiceProvider> m_oFontServiceProvider = new Lazy<FontServiceProvider>(() =>
        {
            return new FontServiceProvider();
        });

        // Lazy.Value is expected to be called mostly from the app, so the is no thread-safety requirements...
        private Lazy<WinPathResolverBase> m_oWinPathResolver = new Lazy<WinPathResolverBase>(() =>
        {
            return new WinPathResolverBase();
        });

        private Lazy<WinJSAppProviderBase> m_oWinJSAppProviderBaseResolver = new Lazy<WinJSAppProviderBase>(() =>
        {
            return new WinJSAppProviderBase();
        });

        /// <summary>
        /// The cache kind is fixed by the UseFontCacheExtension preference as it stands at first
        /// access. Changing the preference later has no effect on this instance.
        /// </summary>
        private Lazy<Fonts.IFontCache> m_oFontCacheResolver = new Lazy<Fonts.IFontCache>(() =>
        {
            return (APreferences.Keg.UseFontCacheExtension) ? Fonts.Cache.FontCacheExtension.Create(false) : Fonts.Cache.FontCache.Create(false);
        });

        public WinPDFFactoryBase()
        {

            // Runs for every instance, including those made without installing the singleton.
            PDFFactory.CreateInternalFactory(new WinCoreInternalFactory());
        }

        public override Fonts.IFontCache GetFontCache()
        {
            // Access goes through a lock on the Lazy object.
            lock (m_oFontCacheResolver)
            {
                return m_oFontCacheResolver.Value;
            }
        }

        public override Mirilix.Fonts.IFontServiceProvider GetFontServiceProvider()
        {
            return m_oFontServiceProvider.Value;
        }

        public override IPDFPathResolver GetPDFPathResolver()
        {
            return m_oWinPathResolver.Value;
        }

        /// <summary>
        /// Starts as GDI until SetActiveGraphicsFactory changes it.
        /// </summary>
        private GraphicsFactory _activeGraphicsFactory = GraphicsFactory.GDI;

        public override IPDFGraphicsFactory RFSGraphicsFactory
        {
            get
            {
                // Always GDI, whatever factory is active.
                return PDFGraphicsFactoryGDI.Instance;
            }
        }

        public override void SetActiveGraphicsFactory(GraphicsFactory pFactory)
        {
            // CG is rejected before any assignment, so the previous choice stays in effect.
            if (pFactory == GraphicsFactory.CG) throw new System.InvalidOperationException("Core Graphics not a supported factory on Windows");
            _activeGraphicsFactory = pFactory;
        }

        public override IPDFGraphicsFactory GetActiveGraphicsFactory()
        {
            // Skia and GDI map to their factories. Any other value falls back to GDI.
            switch (_activeGraphicsFactory)
            {
                case GraphicsFactory.Skia: return PDFGraphicsFactorySkia.Instance;
                case GraphicsFactory.GDI: return PDFGraphicsFactoryGDI.Instance;
                default: return PDFGraphicsFactoryGDI.Instance;
            }
        }

        /// <summary>
        /// UI drawing always uses GDI.
        /// </summary>
        public override IPDFGraphicsFactory GetUIGraphicsFactory()
        {
            return PDFGraphicsFactoryGDI.Instance;
        }

        /// <summary>
        /// Created on first access and held in a static field shared by all factory instances.
        /// </summary>
        public static Iconinator ICONINATOR
        {
            get
            {
                if (oHiddenIconinator == null)
                {
                    oHiddenIconinator = new Iconinator();
                }

                return oHiddenIconinator;
            }
        }

        public override APreferences CreatePreferences()
        {
            return new WinPreferencesBase();
        }

        public override IMessageItem CreateMessageItem(
          FormatterMessageType pFormatterMessageType, string pMessage)
        {
            return new MessageItemDefault(pFormatterMessageType, pMessage);
        }

        /// <summary>
        /// Collects .otf, .ttf and .ttc files from the system Fonts folder, then from the per-user
        /// fonts folder if it exists. Duplicates are not removed. Any exception is reported and
        /// gives an empty array.
        /// </summary>
        public override string[] GetFontFiles()
        {
            try
            {
                var sFontFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
                var vList = new List<string>();

                vList.AddRange(BBDirectory.GetFilesSafe(sFontFolder, "*.otf"));
                vList.AddRange(BBDirectory.GetFilesSafe(sFontFolder, "*.ttf"));
                vList.AddRange(BBDirectory.GetFilesSafe(sFontFolder, "*.ttc"));

                try
                {
                    // The per-user folder is built under the user profile as
                    // AppData\Local\Microsoft\Windows\Fonts.
                    var sUserFontFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Microsoft\Windows\Fonts");

                    if (Directory.Exists(sUserFontFolder))
                    {
                        vList.AddRange(BBDirectory.GetFilesSafe(sUserFontFolder, "*.otf"));
                        vList.AddRange(BBDirectory.GetFilesSafe(sUserFontFolder, "*.ttf"));
                        vList.AddRange(BBDirectory.GetFilesSafe(sUserFontFolder, "*.ttc"));
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    return new List<string>().ToArray();
                }


                return vList.ToArray();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return new List<string>().ToArray();
            }


        }

        /// <summary>
        /// The same provider is returned on every call for this factory instance.
        /// </summary>
        public override IJSAppProvider GetJSAppProvider()
        {
            return m_oWinJSAppProviderBaseResolver.Value;          
        }
    }
}
