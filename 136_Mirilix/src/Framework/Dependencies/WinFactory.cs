/*
 * Supplies the application's own implementations of the framework's dependencies, overriding
 * WinFactoryBase where needed. The path resolver, product information, signature renderer and
 * JavaScript providers are built lazily on first request and then reused. Preferences, 3D command
 * centers and message items are created new on every call. Several methods check Redline.Core and
 * fall back to base behaviour while it is null. The "FOPN_foweb" filter is routed to
 * SecurityHandlerFileOpen, which reports the same string as its Filter.
 */
using Mirilix.Core.PDF;
using Mirilix.Framework.DMS;
using Mirilix.Framework.JavaScript;
using Mirilix.Framework.Support.Signatures;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using DradeZa.Forms.Signature;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Security;
using Mirilix.Windows.PDF.Dependencies;

namespace Mirilix.Framework.Dependencies
{
	/// <summary>
	/// Factory interface.
	/// </summary>
	public class WinFactory : WinFactoryBase
	{
		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public WinFactory()
		{
			// Lazy<T> built from a factory function defaults to thread-safe publication, so
			// concurrent first calls to a getter construct only one instance.
			myPathResolver = new System.Lazy<WinPathResolver>(() => new WinPathResolver());
			mySignatureValidationRenderer = new System.Lazy<SignatureValidationRenderer>(() => new SignatureValidationRenderer());
			myProductInformation = new System.Lazy<WinProductInformation>(() => new WinProductInformation());
			myJSAppProvider = new System.Lazy<WinJSAppProvider>(() => new WinJSAppProvider());
			myJSConsoleProvider = new System.Lazy<WinJSConsoleProvider>(() => new WinJSConsoleProvider());
		}
		#endregion Constructor

		// Interface Methods
			#region Public Methods

			#region Dependency Resolvers
			System.Lazy<WinPathResolver> myPathResolver;
			public override IPathResolver GetPathResolver()
			{
				return myPathResolver.Value;
			}

			public override ISecurityHandler CreateSecurityHandler(DocSecurityManager pDocSecurityManager, string pFilter)
			{
				// Any other filter, null included, goes to the base factory.
				switch (pFilter)
				{
					case "FOPN_foweb":
						return new SecurityHandlerFileOpen(pDocSecurityManager);
				}
				return base.CreateSecurityHandler(pDocSecurityManager, pFilter);
			}

			public override ICommandCenter3D CreateCommandCenter3D(Scene3D pScene)
			{
				return new Mirilix.Framework.View.BB3D.CommandCenter3D(pScene);
			}

			/// <summary>
			/// Creates the preferences object used by the program.
			/// </summary>
			/// <returns></returns>
			public override APreferences CreatePreferences()
			{
				return new WinPreferences();
			}

			System.Lazy<WinProductInformation> myProductInformation;
			/// <summary>
			/// Retrieves the product information.
			/// </summary>
			/// <returns></returns>
			public override IProductInformation GetProductInformation()
			{
				return myProductInformation.Value;
			}

			/// <summary>
			/// Creates the form factory.
			/// </summary>
			/// <returns></returns>
			public override IDocComponentFactory CreateDocComponentFactory()
			{
				// Once the core exists its container supplies the factory. Container itself is not
				// null-checked.
				if (Redline.Core != null)  // Still initializing when dies null.
					return Redline.Core.Container.CreateDocComponentFactory();

				return base.CreateDocComponentFactory();
			}

			/// <summary>
			/// 1: remove website stuff
			/// 2: convert pattern to lower case
			/// </summary>
			/// <param name="pFilename"></param>
			/// <returns></returns>
			public override string CleanseFilenameForLookup(string pFilename)
			{
				// For names that DMSManager.IsProjectWise accepts, the key is the DMS display
				// path, lower-cased, with its last extension stripped unless it is .pdf. For
				// example, "Plans/A-101.DWG" becomes "plans/a-101", while "Plans/A-101.PDF"
				// becomes "plans/a-101.pdf". A null display path yields null.
				if (DMSManager.IsProjectWise(pFilename))
				{
					pFilename = DMSManager.Get().GetDisplayFilePath(pFilename);
					if (pFilename == null)
						return null;
					pFilename = pFilename.ToLower();
					if (!pFilename.EndsWith(@".pdf", System.StringComparison.OrdinalIgnoreCase))
					{
						int lDotIndex = pFilename.LastIndexOf('.');
						if (lDotIndex >= 0)
							pFilename = pFilename.Substring(0, lDotIndex);
					}
					return pFilename;
				}
				else
					return base.CleanseFilenameForLookup(pFilename);
			}
			#endregion

			#region InvokeMainThread
			public override Mirilix.Core.Utilities.IMainThreadInvoker GetInvoker()
			{
				if (Redline.Core == null)
					return base.GetInvoker();
				return Redline.Core.GetInvoker(); //Prevents noticable lag when called from background thread
			}
			#endregion

			#region OnJavascriptRebuild
			public override void RebuildDocEvent(Document pDoc, string pText)
			{
				// Before the core exists, the rebuild request is dropped.
				if (Redline.Core != null)
					Redline.Core.createFormMenu(pDoc, pText);
			}
			#endregion
		
			#region Messaging

			public override IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage)
				{
					return new FormatterMessage(pFormatterMessageType, pMessage);
				}

			#endregion Messaging

			#region Signatures

			System.Lazy<SignatureValidationRenderer> mySignatureValidationRenderer;
			public override ISignatureValidationRenderer GetSignatureValidationRenderer()
			{
				return mySignatureValidationRenderer.Value;
			}

			#endregion Signatures
					
			#region JavaScript

			System.Lazy<WinJSAppProvider> myJSAppProvider;
			public override IJSAppProvider GetJSAppProvider()
			{
				return myJSAppProvider.Value;
			}

			System.Lazy<WinJSConsoleProvider> myJSConsoleProvider;
			public override IJSConsoleProvider GetJSConsoleProvider()
			{
				return myJSConsoleProvider.Value;
			}

			#endregion JavaScript

			#endregion
	}
}
