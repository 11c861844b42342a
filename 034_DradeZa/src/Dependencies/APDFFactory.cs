/*
 * Base for the platform factory behind IPDFFactory. Derived classes supply fonts, font files, path
 * resolution, graphics factories, message items and the JavaScript app provider. This class
 * supplies defaults for preferences, filename lookup, the JavaScript console, timers, line styles
 * and hatch patterns. A derived class unlocks by passing a key string to UnlockByKey, which hashes
 * it with SHA-512 into m_oKey. CheckLock then compares that stored hash with LOCK, and can be
 * called again later without the key. Until UnlockByKey has stored a hash, m_oKey is null and
 * CheckLock returns false.
 */
using System;
using System.Threading.Tasks;

using System.IO;

using Mirilix.Fonts;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Util;

using DradeZa.Dependencies;
using DradeZa.JavaScript;
using BBDependencies = DradeZa.Dependencies;
using System.Security.Cryptography;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Ink;
using DradeZa.PDFGraphics;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;

namespace DradeZa.Dependencies
{
    #region APDFFactory
    public abstract class APDFFactory : IPDFFactory
    {

        #region private members
        /// <summary>
        /// SHA-512 hash of the last non-empty key given to UnlockByKey, 64 bytes once set and null
        /// before that.
        /// </summary>
        private byte[] m_oKey;
        /// <summary>
        /// Built once per factory on the first GetJSConsoleProvider call; with System.Lazy's
        /// default mode, concurrent first calls share one instance.
        /// </summary>
        private readonly System.Lazy<IJSConsoleProvider> m_oJSConsoleProviderBaseResolver =
            new System.Lazy<IJSConsoleProvider>(() =>
            {
                return new JSConsoleProviderBase();
            });

        /// <summary>
        /// The needed lock to unlock the factory
        /// Unlocking the factory is required if you want to do anything with the PDF code.
        /// This lock is defined internally so that external source can not easily modify it.
        /// </summary>
        readonly byte[] LOCK = new byte[64] /* placeholder: SHA-512 hash of the factory key */;

        #endregion


        public abstract IFontServiceProvider GetFontServiceProvider();
        public abstract IFontCache GetFontCache();
        public abstract BBDependencies.IPDFPathResolver GetPDFPathResolver();
        public abstract IPDFGraphicsFactory RFSGraphicsFactory { get; }
        public abstract void SetActiveGraphicsFactory(GraphicsFactory pFactory);
        public abstract IPDFGraphicsFactory GetActiveGraphicsFactory();
        public abstract IPDFGraphicsFactory GetUIGraphicsFactory();

        public abstract IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage);

        public abstract String[] GetFontFiles();

        public abstract IJSAppProvider GetJSAppProvider();

        protected bool UnlockByKey(String pFactoryLock)
        {
            // A null or empty key returns false and leaves any earlier hash in m_oKey untouched.
            if (String.IsNullOrEmpty(pFactoryLock))
                return false;

            byte[] key = FontUtil.StrToByte(pFactoryLock);
            // SHA-512 always yields 64 bytes, the length CheckLock demands.
            var hashFunction = SHA512.Create();
            m_oKey = hashFunction.ComputeHash(key);

            return CheckLock();
        }


        protected bool CheckLock()
        {
            // The length test keeps the loop below from indexing past the end of m_oKey.
            if (m_oKey != null && m_oKey.Length == 64)
            {
                for (int i = 0; i < 64; i++)
                {
                    if (m_oKey[i] != LOCK[i])
                    {
                        // A mismatch blocks the calling thread for five seconds before returning
                        // false; a missing or wrongly sized hash returns false at once, with no
                        // delay.
                        Task.Delay(5000).Wait();
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public virtual APreferences CreatePreferences()
        {
            return new APreferences();
        }

        /// <summary>
        /// Lower-cases with the current culture, so names that pass through here match regardless
        /// of letter case.
        /// </summary>
        public virtual string CleanseFilenameForLookup(string pFilename)
        {
            return pFilename.ToLower();
        }

        public virtual IJSConsoleProvider GetJSConsoleProvider()
        {
            return m_oJSConsoleProviderBaseResolver.Value;
        }

        /// <summary>
        /// The base factory has no main thread of its own: its timers are made and switched on the
        /// calling thread.
        /// </summary>
        public virtual IMainThreadTimeFactory GetTimeFactory()
        {
            return m_oTimeFactory;
        }

        /// <summary>
        /// The same instance is returned by every GetTimeFactory call on this factory.
        /// </summary>
        private readonly IMainThreadTimeFactory m_oTimeFactory = new CallingThreadTimeFactory();

        private class CallingThreadTimeFactory : IMainThreadTimeFactory
        {
            public Task<global::Mirilix.Core.Utilities.ISynchronousTimer> CreateTimer()
            {
                // The timer is created synchronously, so the returned task is already complete.
                return Task.FromResult<global::Mirilix.Core.Utilities.ISynchronousTimer>(new global::Mirilix.Core.Utilities.WinSynchronousTimer());
            }

            public void EnableTimer(global::Mirilix.Core.Utilities.ISynchronousTimer timer, bool value)
            {
                timer.Enabled = value;
            }
        }

        public virtual Mirilix.Types.Core.Interfaces.ILineStyle GetLineStyle(String lineStyleName)
        {
            return null;
        }

        public virtual Mirilix.Types.Core.Interfaces.ILineStyle GetBuiltInLineStyle(float[] pattern, float cloudIntensity)
        {
            return null;
        }

        /// <summary>
        /// A PDFFontItem is returned unchanged as its own IFontItem.
        /// </summary>
        public virtual IFontItem GetFontItem(DradeZa.Fonts.Cache.FontItem.PDFFontItem pdfFontItem)
        {
            return pdfFontItem;
        }

        public virtual HatchPattern GetHatchPattern(string hatchPatternName)
        {
            return null;
        }

    }
    #endregion

}
