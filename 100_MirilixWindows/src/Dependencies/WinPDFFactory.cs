/*
 * Windows implementation of the PDF factory. It hands out a path resolver and JavaScript app and
 * console providers, each built lazily on first request, plus preferences, message items and a
 * timer factory that does its timer work on the main thread. Create either reuses or registers the
 * shared PDFFactory worker, or returns an unregistered instance. CleanseFilenameForLookup rewrites
 * ProjectWise names itself and passes all other names to the base class.
 */
using System;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using Mirilix.Windows.DMS;
using Mirilix.Windows.JavaScript;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Redline;
using ISynchronousTimer = Mirilix.Core.Utilities.ISynchronousTimer;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.JavaScript;

namespace Mirilix.Windows.Dependencies
{
    public class WinPDFFactory : WinPDFFactoryBase
    {
        /// <summary>
        /// Sends timer creation and enabling through the application invoker, so the timer is only
        /// touched on the main thread.
        /// </summary>
        private class MainThreadTimeFactory : IMainThreadTimeFactory
        {
            public Task<ISynchronousTimer> CreateTimer()
            {
                // Off the main thread, Task.Run keeps the caller from blocking while Invoke waits
                // for the main thread to build the timer. On the main thread, the timer is built
                // directly and returned as an already completed task.
                if (Revu.Application.GetInvoker().InvokeRequired)
                {
                    return Task.Run<ISynchronousTimer>(() =>
                    {
                        return Revu.Application.GetInvoker().Invoke(() =>
                        {
                            return new WinSynchronousTimer();
                        });
                    });
                }

                return Task.FromResult<ISynchronousTimer>(new WinSynchronousTimer());
            }

            public void EnableTimer(ISynchronousTimer timer, bool value)
            {
                IMainThreadInvoker mainThreadInvoker = Revu.Application.GetInvoker();
                if (mainThreadInvoker.InvokeRequired)
                {
                    // BeginInvoke queues the change without waiting, so Enabled may still hold its
                    // old value when this method returns.
                    mainThreadInvoker.BeginInvoke(new Action(() =>
                    {
                        timer.Enabled = value;
                    }));
                }
                else
                {
                    timer.Enabled = value;
                }
            }
        }

        #region Members

        private Lazy<WinPathResolver> m_oWinPathResolver = new Lazy<WinPathResolver>(() => new WinPathResolver());
        /// <summary>
        /// The JSDoc extender gets the input manager through a null-conditional access, so it
        /// receives null if Redline.Core is not set when the provider is first built.
        /// </summary>
        private Lazy<WinJSAppProvider> m_oJSAppProviderResolver = new Lazy<WinJSAppProvider>(() => new WinJSAppProvider
        {
            JSExtenders =
            {
                { typeof(JSIdentity), new JSIdentityExtender() },
                { typeof(JSDoc), new JSDocExtender(Mirilix.Framework.Redline.Core?.InputManager) }
            }
        });
        private Lazy<IJSConsoleProvider> m_oJSConsoleProviderResolver = new Lazy<IJSConsoleProvider>(() => new JavaScriptConsoleViewModel());

        public WinPDFFactory()
            : base()
        {
        }


        private readonly IMainThreadTimeFactory _mainThreadTimeFactory = new MainThreadTimeFactory();

        #endregion

        /// <summary>
        /// If pInitializeSingleton is true and PDFFactory.Worker is already a WinPDFFactory, that
        /// instance is returned. Otherwise a new instance is registered through PDFFactory.Create.
        /// If pInitializeSingleton is false, a new instance is returned and nothing is registered.
        /// </summary>
        public static WinPDFFactory Create(bool pInitializeSingleton = true)
        {
            if (pInitializeSingleton)
            {
                if (PDFFactory.Worker is WinPDFFactory)
                {
                    return PDFFactory.Worker as WinPDFFactory;
                }

                WinPDFFactory result = new WinPDFFactory();
                PDFFactory.Create(result);
                return result;
            }
            else
            {
                return new WinPDFFactory();
            }
        }

        public void Initialize()
        {
            // The guard means PreferenceCan is initialized at most once, however often this is
            // called.
            if (!PreferenceCan.Initialized)
            {
                PreferenceCan.Initialize();
            }
        }

        public override IPDFPathResolver GetPDFPathResolver()
        {
            return m_oWinPathResolver.Value;
        }

        public override APreferences CreatePreferences()
        {
            return new WinPreferences();
        }

        public override string CleanseFilenameForLookup(string pFilename)
        {
            //The reason for the DMSManager#IsProjectWise is because this is called in (DocumentOpenProgress) in redline
            //specifically, associated with a URI.
            if (DMSManager.IsProjectWise(pFilename))
            {
                pFilename = DMSManager.Get().GetSiteMatchFileName(pFilename);
                // A ProjectWise name with no site match yields null rather than falling back to
                // the base cleanup.
                if (pFilename == null)
                {
                    return null;
                }
                // Lowercasing makes lookups ignore case. Names that fail IsPdfFileName lose
                // everything from their last dot, so "dir\sheet.dwg" becomes "dir\sheet".
                pFilename = pFilename.ToLower();
                if (!pFilename.IsPdfFileName() && pFilename.LastIndexOf('.') >= 0)
                {
                    pFilename = pFilename.Substring(0, pFilename.LastIndexOf('.'));       //It seems the path class always returns with the .pdf, but opens example.pdf as example.
                }

                return pFilename;
            }
            else
            {
                return base.CleanseFilenameForLookup(pFilename);
            }
        }

        public override IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage)
        {
            return new FormatterMessage(pFormatterMessageType, pMessage);
        }

        public override IJSAppProvider GetJSAppProvider()
        {
            return m_oJSAppProviderResolver.Value;
        }

        public override IJSConsoleProvider GetJSConsoleProvider()
        {
            return m_oJSConsoleProviderResolver.Value;
        }

        /// <summary>
        /// Every call returns the same factory instance, created with this object.
        /// </summary>
        public override IMainThreadTimeFactory GetTimeFactory()
        {
            return _mainThreadTimeFactory;
        }        
    }
}
