/*
 * Supplies the Windows-side services the shared framework requests from its factory, overriding
 * QdioWinFactoryBase. The path resolver, signature validation renderer and product information are
 * built lazily, once per factory instance, and then reused, while preferences, 3D command centers
 * and message items are created fresh on every call. The doc component factory, invoker and
 * rebuild event go to Redline.Core when it is set and fall back to the base class, or do nothing,
 * when it is null, so their results depend on whether that core exists at call time.
 */
using Mirilix.Core.Utilities;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Signatures;
using Mirilix.Framework.View.BB3D;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Security;
using Mirilix.Windows.PDF.Dependencies;
using Demeanor;
using System;
using System.Windows.Forms;
namespace Mirilix.Framework.Dependencies
{
	public class QdioWinFactory : QdioWinFactoryBase
	{
		private Lazy<WinPathResolver> pathResolver;

		private Lazy<SignatureValidationRenderer> validationRenderer;

		private Lazy<WinProductInformation> productInformation;

		public override IPathResolver GetPathResolver()
		{
			return this.pathResolver.Value;
		}

		public override ISecurityHandler CreateSecurityHandler(DocSecurityManager pDocSecurityManager, string pFilter)
		{
			// Only this one filter name, matched by exact ordinal equality, gets a
			// SecurityHandlerFileOpen; a null or any other filter goes to the base handler.
			if (pFilter != null && pFilter == StringEncryptor.ᐁ("ᒯᒸᒹᒷᓈᓏᓘᓠᓎᓋ"))
			{
				return new SecurityHandlerFileOpen(pDocSecurityManager);
			}
			return base.CreateSecurityHandler(pDocSecurityManager, pFilter);
		}

		public override ICommandCenter3D CreateCommandCenter3D(Scene3D pScene)
		{
			return new CommandCenter3D(pScene);
		}

		public override APreferences CreatePreferences()
		{
			return new WinPreferences();
		}

		public override IProductInformation GetProductInformation()
		{
			return this.productInformation.Value;
		}

		public override IDocComponentFactory CreateDocComponentFactory()
		{
			if (Redline.Core == null)
			{
				return base.CreateDocComponentFactory();
			}
			return Redline.Core.Container.CreateDocComponentFactory();
		}

		public override string CleanseFilenameForLookup(string pFilename)
		{
			// A ProjectWise name is replaced by its display path, lowercased, and cut at its last
			// dot unless it ends with the decoded suffix (case-insensitive); for example
			// "Plan.DWG" becomes "plan" when it lacks that suffix, and a name with no dot stays
			// whole.
			if (DMSManager.IsProjectWise(pFilename))
			{
				pFilename = DMSManager.Get().GetDisplayFilePath(pFilename);
				if (pFilename == null)
				{
					// A missing display path returns null rather than falling through to the base
					// cleanse.
					return null;
				}
				pFilename = pFilename.ToLower();
				if (!pFilename.EndsWith(StringEncryptor.ᐁ("ᒗᓙᓍᓏ"), StringComparison.OrdinalIgnoreCase))
				{
					int extensionIndex = pFilename.LastIndexOf('.');
					if (extensionIndex >= 0)
					{
						pFilename = pFilename.Substring(0, extensionIndex);
					}
				}
				return pFilename;
			}
			return base.CleanseFilenameForLookup(pFilename);
		}

		public override IMainThreadInvoker GetInvoker()
		{
			if (Redline.Core == null)
			{
				return base.GetInvoker();
			}
			return Redline.Core.GetInvoker();
		}

		public override void RebuildDocEvent(DradeZa.Document pDoc, string pText)
		{
			// With no core the event is dropped silently.
			if (Redline.Core != null)
			{
				Redline.Core.RaiseRebuildDocEvent(pDoc, pText);
			}
		}

		public override IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage)
		{
			return new FormatterMessage(pFormatterMessageType, pMessage);
		}

		public override ISignatureValidationRenderer GetSignatureValidationRenderer()
		{
			return this.validationRenderer.Value;
		}

		public QdioWinFactory()
		{
			// Lazy built from a delegate defaults to thread-safe publication, so concurrent first
			// calls still share one instance.
			this.pathResolver = new Lazy<WinPathResolver>(() => new WinPathResolver());
			this.validationRenderer = new Lazy<SignatureValidationRenderer>(() => new SignatureValidationRenderer());
			this.productInformation = new Lazy<WinProductInformation>(() => new WinProductInformation());
		}
	}
}
