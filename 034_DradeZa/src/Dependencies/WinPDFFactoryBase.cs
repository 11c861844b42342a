namespace DradeZa.Dependencies {
	using DradeZa.PDFGraphicsWin.GDI;
	using System;

	using System.IO;
	using System.Collections.Generic;
	using DradeZa.Util;
	using DradeZa.JavaScript;
	using System.Linq;
	using DradeZa.Fonts;
	using Mirilix.Core.Utilities.IO;
	using static System.Environment;
	using DradeZa.Fonts.Cache;
	using Mirilix.Fonts;

	/// <summary>
	/// A windows specific factory implementation
	/// </summary>
	public class WinPDFFactoryBase : APDFFactory {
		/// <summary>
		/// Verson string for trial verison
		/// </summary>
		private static string m_sRegistrationVersion = string.Empty;

		/// <summary>
		/// Fired when the registration dialog is requested to be shown
		/// </summary>
		public event HandlerRetBool OnShowRegistration;

		/// <summary>
		/// Creates an instance of the WinPDFFactoryBase and (optionally) sets the singleton as.
		/// </summary>
		/// <param name="pInitializeSingleton">A value indicating whether to initilaze the singleton factory.
		/// 	In general only the default instance should do this, but if using this outside of pdf-core, the
		/// 	program can call Create() with false to keep the singleton from being overwritten.</param>
		/// <returns>
		/// A WinPDFFactoryBase
		/// </returns>
		public static WinPDFFactoryBase Create(bool pInitializeSingleton = true) {
			// With pInitializeSingleton true, an existing Windows factory is reused so the
			// singleton is registered only once.
			if (pInitializeSingleton) {
				if (PDFFactory.Worker is WinPDFFactoryBase) {
					return PDFFactory.Worker as WinPDFFactoryBase;
				} else {
					var oDefaultInstance = new WinPDFFactoryBase();
					PDFFactory.Create(oDefaultInstance);
					return oDefaultInstance;
				}
			} else {
				// The returned instance is not registered, but its constructor still registers a
				// new internal factory.
				return new WinPDFFactoryBase();
			}
		}

		/// <summary>
		/// Default constructor for concrete implementations
		/// </summary>
		public WinPDFFactoryBase()
			: this(string.Empty) {
		}

		/// <summary>
		/// The hidden iconinator.
		/// </summary>
		static private Mirilix.Core.Utilities.Iconinator oHiddenIconinator;

		/// <summary>
		/// The font service provider.
		/// </summary>
		private System.Lazy<FontServiceProvider> m_oFontServiceProvider =
			new System.Lazy<FontServiceProvider>(() => new FontServiceProvider());

		/// <summary>
		/// The Win32 path resolver.
		/// </summary>
		private System.Lazy<WinPathResolverBase> m_oWinPathResolver =
			new System.Lazy<WinPathResolverBase>(() => new WinPathResolverBase());

		/// <summary>
		/// The JS app platform provider.
		/// </summary>
		private System.Lazy<WinJSAppProviderBase> m_oWinJSAppProviderBaseResolver =
			new System.Lazy<WinJSAppProviderBase>(() => new WinJSAppProviderBase());

		/// <summary>
		/// The font cache.
		/// </summary>
		private System.Lazy<IFontCache> m_oFontCacheResolver =
			new System.Lazy<IFontCache>(() => { return APreferences.Keg.UseFontCacheExtension ? FontCacheExtension.Create(false) : FontCache.Create(false); });

		/// <summary>
		/// Hidden member _activeGraphicsFactory (defaulted to GDI)
		/// </summary>
		private GraphicsFactory _activeGraphicsFactory = GraphicsFactory.GDI;

		/// <summary>
		/// Constructor for specific Windows platform factories
		/// </summary>
		/// <param name="pFactoryKey">
		/// The unique factory key for the subclass
		/// </param>
		public WinPDFFactoryBase(string pFactoryKey) {
			// pFactoryKey is not used; every construction registers a fresh internal factory.
			PDFFactory.CreateInternalFactory(new WinCoreInternalFactory());
		}

		/// <summary>
		/// Get the active font cache.
		/// </summary>
		/// <returns>The active font cache.</returns>
		public override IFontCache GetFontCache() {


			// The lock makes callers share one build of the font cache, whose type depends on a
			// preference read once on first use.
			lock (m_oFontCacheResolver) {
				return m_oFontCacheResolver.Value;
			}

		}

		/// <summary>
		/// Gets the active font service provider.
		/// </summary>
		/// <returns>Returns the active font service provider</returns>
		public override IFontServiceProvider GetFontServiceProvider() {
			return m_oFontServiceProvider.Value;
		}

		/// <summary>
		/// Gets the active resolver.
		/// </summary>
		/// <returns>Returns the active resolver.</returns>
		public override IPDFPathResolver GetPDFPathResolver() {
			return m_oWinPathResolver.Value;
		}

		/// <summary>
		/// Gets the graphics factory instance used internally by Revu (typically when rasterizing PDF).
		/// </summary>
		public override IPDFGraphicsFactory RFSGraphicsFactory {
			get { return PDFGraphicsFactoryGDI.Instance; }
		}

		/// <summary>
		/// Sets a active graphic factory
		/// </summary>
		/// <param name="pFactory">The factory to set as the active one</param>
		public override void SetActiveGraphicsFactory(GraphicsFactory pFactory) {
			// Core Graphics is the only back-end rejected; any other value is stored and resolved
			// by GetActiveGraphicsFactory.
			if (pFactory == GraphicsFactory.CG) {
				throw new System.InvalidOperationException("Core Graphics not a supported factory on Windows");
			}
			_activeGraphicsFactory = pFactory;
		}

		/// <summary>
		/// Gets a Graphics Factory that is currently active
		/// </summary>
		/// <returns>The current active Graphics Factory</returns>
		public override IPDFGraphicsFactory GetActiveGraphicsFactory() {
			switch (_activeGraphicsFactory) {
				case GraphicsFactory.Skia:
					return PDFGraphicsFactorySkia.Instance;
				case GraphicsFactory.GDI:
					return PDFGraphicsFactoryGDI.Instance;
				// Values without their own case fall back to GDI.
				default:
					return PDFGraphicsFactoryGDI.Instance;
			}
		}

		/// <summary>
		/// Gets the UI graphics factory. That is very similar to ReadingFactory but it is returned to the UI components (PDFView etc. ).
		/// </summary>
		/// <returns>Returns the UI graphics factory.</returns>
		public override IPDFGraphicsFactory GetUIGraphicsFactory() {
			// The UI always gets GDI whatever back-end is active.
			return PDFGraphicsFactoryGDI.Instance;
		}

		/// <summary>
		/// Gets the singleton Iconinator instance
		/// </summary>
		public static Mirilix.Core.Utilities.Iconinator ICONINATOR {
			get {
				// Lazily created without a lock, so concurrent first calls may create more than
				// one instance.
				if (oHiddenIconinator == null) {
					oHiddenIconinator = new Mirilix.Core.Utilities.Iconinator();
				}
				return oHiddenIconinator;
			}
		}

		/// <summary>
		/// Construct a new preferences object.
		/// </summary>
		/// <returns>Returns a newly constructed preferences object.</returns>
		public override APreferences CreatePreferences() {
			return new WinPreferencesBase();
		}

		/// <summary>
		/// Construct a new messge item for the Review
		/// </summary>
		/// <param name="pFormatterMessageType">The type of the message to create</param>
		/// <param name="pMessage">The message to write</param>
		/// <returns>A new IMessageItem with the given type and message</returns>
		public override IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage) {
			return new MessageItemDefault(pFormatterMessageType, pMessage);
		}

		/// <summary>
		/// Get the font file paths from platform
		/// </summary>
		/// <returns>User font files</returns>
		public override string[] GetFontFiles() {

			// Any failure is reported and yields an empty array, so callers never get null.
			try {

				//local windows fonts directory path
				// get the path from SpecialFolder enumeration

				var oWindowsFontDirectory = GetFolderPath(SpecialFolder.Fonts);

				//get all fonts

				var oFonts = new List<string>();

				// Files are collected per extension, so the list is grouped by type, not sorted by
				// name.
				oFonts.AddRange(BBDirectory.GetFilesSafe(oWindowsFontDirectory, "*.otf"));
				oFonts.AddRange(BBDirectory.GetFilesSafe(oWindowsFontDirectory, "*.ttf"));
				oFonts.AddRange(BBDirectory.GetFilesSafe(oWindowsFontDirectory, "*.ttc"));

				//also try user's local font directory (for windows 10)
				try {
					// Fonts installed for one user only live in this per-user folder.
					var oWindowsLocalFontDirectory = System.IO.Path.Combine(GetFolderPath(SpecialFolder.UserProfile),
							@"AppData\Local\Microsoft\Windows\Fonts");
					if (System.IO.Directory.Exists(oWindowsLocalFontDirectory)) {
						oFonts.AddRange(BBDirectory.GetFilesSafe(oWindowsLocalFontDirectory, "*.otf"));
						oFonts.AddRange(BBDirectory.GetFilesSafe(oWindowsLocalFontDirectory, "*.ttf"));
						oFonts.AddRange(BBDirectory.GetFilesSafe(oWindowsLocalFontDirectory, "*.ttc"));

					}
				}
				catch (Exception oE) {
					PDFUtil.Report.Err(oE);
					// A failure in the per-user folder discards the system fonts already found as
					// well.
					return new List<string>().ToArray();
				}
				return oFonts.ToArray();


			} catch (Exception pEx) {

				PDFUtil.Report.Err(pEx);
				return new List<string>().ToArray();
			}


		}

		/// <summary>
		/// Gets the active JavaScript app provider, which finds app specific information for the JavaScriptKit.
		/// </summary>
		/// <returns>Returns the active JavaScript app provider.</returns>
		public override IJSAppProvider GetJSAppProvider() {
			return m_oWinJSAppProviderBaseResolver.Value;
		}
	}
}
