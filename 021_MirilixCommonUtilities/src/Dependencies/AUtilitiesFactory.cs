/*
 * Base factory that hands out the utility services the rest of the program depends on. Services
 * that depend on the host, such as logging, paths, analytics, mutexes, timers, stopwatches, file
 * and directory sources, cryptography and web requests, are abstract and left to subclasses.
 * Helpers that only need the base class library are built here as fresh instances on each call.
 * The exception is the string helper, which is created once per factory and then shared. Because
 * the factory also implements ITimeFactory, the calendar and date members below double as the time
 * factory.
 */
using System;
using System.Net;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Path;
using Mirilix.Core.Utilities.Stamp;
using Mirilix.Core.Utilities.Text;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Common.Utilities.Cryptography;
using Mirilix.Common.Utilities.IO;
using Mirilix.Common.Utilities.Text;
using Mirilix.Common.Utilities.Threading;

namespace Mirilix.Common.Utilities.Dependencies
{
    public abstract class AUtilitiesFactory : IUtilitiesFactory, ITimeFactory
    {
        /// <summary>
        /// Lazy with the default mode builds the StringHelper only once, even under concurrent
        /// first calls. Every GetStringHelper call on this factory then returns that same instance.
        /// </summary>
        private Lazy<StringHelper> _stringHelperResolver = new Lazy<StringHelper>(() => new StringHelper());

        public abstract IProductInformation GetProductInformation();

        public abstract ILogger GetLogger();
        public abstract ILogger CreateLogger( string pFilename, string pAppName = "" );

        public abstract IPathResolver GetPathResolver();

        public abstract IAnalytics GetAnalytics();

        public abstract IBBMutex CreateBBMutex( string mutexKey, bool storeForCleanup = true );

        public abstract ISaveOpenUtilities GetSaveOpenUtilities();

        public abstract ABrxToPdfConverter CreateBrxToPdfConverter();

        public abstract IBBImageInfo GetImageInfo( string pFileName );
        public abstract IBBImageInfo GetImageInfo( System.IO.Stream pStream );

        public abstract ISynchronousTimer CreateSynchronousTimer();

        public abstract IStopwatch CreateStopwatch();

        public abstract IDirectorySourceFactory CreateDirectorySourceFactory();

        public abstract IFileSourceFactory CreateFileSourceFactory();

        public abstract IBBCryptographyFactory GetBBCryptographyFactory();

        public abstract WebRequest CreateWebRequest( Uri pUri, string pOverrideUserAgent, int pOverrideTimeout = -1, long pOverrideContentLength = -1 );
        public abstract WebRequest CreateWebRequest( Uri pUri, int pOverrideTimeout = -1, long pOverrideContentLength = -1 );

        /// <summary>
        /// The factory is its own ITimeFactory. A subclass can override this to supply a separate
        /// one.
        /// </summary>
        public virtual ITimeFactory CreateTimeFactory()
        {
            return this;
        }

        public char GetDirectorySeparatorChar()
        {
            return System.IO.Path.DirectorySeparatorChar;
        }

        public IWebProxy GetDefaultProxy()
        {
            return System.Net.WebRequest.GetSystemWebProxy();
        }

        public System.IO.Stream CreateBufferedStream( System.IO.Stream pStream )
        {
            return new System.IO.BufferedStream( pStream );
        }

        public IMS_AES CreateMS_AES()
        {
            return new MS_AES();
        }

        public ICRC32Algorithm CreateCRC32Algorithm()
        {
            return new CRC32Algorithm();
        }

        /// <summary>
        /// Fixed to the US English Gregorian variant, so the calendar does not depend on the
        /// current culture.
        /// </summary>
        public System.Globalization.Calendar CreateGregorianCalendar()
        {
            return new System.Globalization.GregorianCalendar( System.Globalization.GregorianCalendarTypes.USEnglish );
        }

        /// <summary>
        /// Reads the fields of pDateTime and interprets them as a date in pCalendar. Given the
        /// Gregorian calendar above, 2020-03-15 10:30:00.250 comes back with the same values. A
        /// calendar whose month or day ranges differ can make the constructor throw for the same
        /// numbers.
        /// </summary>
        public DateTime CreateDateTimeFromCalendar( DateTime pDateTime, System.Globalization.Calendar pCalendar )
        {
            return new DateTime( pDateTime.Year, pDateTime.Month, pDateTime.Day, pDateTime.Hour, pDateTime.Minute, pDateTime.Second, pDateTime.Millisecond, pCalendar );
        }

        /// <summary>
        /// GetBuffer returns the stream's internal array without copying. It can be longer than the
        /// stream's Length, so callers must bound reads by Length. It throws if the stream was
        /// created over a buffer that is not publicly visible.
        /// </summary>
        public byte[] GetBufferFromMemoryStream( System.IO.MemoryStream pStream )
        {
            return pStream.GetBuffer();
        }

        /// <summary>
        /// Returns the assembly that contains this factory, not the caller's assembly, because the
        /// call is made from here.
        /// </summary>
        public System.Reflection.Assembly GetExecutingAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }

        public IBBSystemTimer CreateBBSystemTimer()
        {
            return new BBSystemTimer();
        }

        public IBBSystemTimer CreateBBSystemTimer( double pInterval )
        {
            return new BBSystemTimer( pInterval );
        }

        public string GetStackTrace()
        {
            return new System.Diagnostics.StackTrace().ToString();
        }

        public IBBThread CreateBBThread( Action pTarget )
        {
            return new BBThread( pTarget );
        }

        public IThreadHelper CreateThreadHelper()
        {
            return new ThreadHelper();
        }

        /// <summary>
        /// Passing false for useUserOverride ignores the user's changes to regional settings, so
        /// formatting follows the culture's stock data on every machine.
        /// </summary>
        public System.Globalization.CultureInfo CreateNonUserOverrideableCultureInfo( string pName )
        {
            return new System.Globalization.CultureInfo( pName, false );
        }

        public IEncodingHelper CreateEncodingHelper()
        {
            return new EncodingHelper();
        }

        public IXmlHelper CreateXmlHelper()
        {
            return new XmlHelper();
        }

        public string GetURISchemeFileDefinition()
        {
            return Uri.UriSchemeFile;
        }

        public IStringHelper GetStringHelper()
        {
            return _stringHelperResolver.Value;
        }

        /// <summary>
        /// Virtual so a subclass can supply a platform-specific environment helper.
        /// </summary>
        public virtual IEnvironmentHelper CreateEnvironmentHelper()
        {
            return new EnvironmentHelper();
        }
    }
}
