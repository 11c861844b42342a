/*
 * Supplies the components for a standard PDF document. The title builder, context menu builder and
 * open interceptor each wrap the target document, and the DMS manager given at construction is
 * passed only to the context menu builder.
 */
#region Usings
using Mirilix.Framework;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Windows.PDF.DocComponents;
using Mirilix.Windows.DMS;
#endregion

namespace Mirilix.Windows.DocComponents
{
	class StandardPDFDocumentDocComponentFactory : IDocComponentFactory
	{
		private readonly IWinDMSManager _dmsManager;

		public StandardPDFDocumentDocComponentFactory(IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
		}

		#region IDocComponentFactory Members

		public ITitleBuilderDocComponent CreateTitleBuilder(Document target)
		{
			return new StandardPDFDocumentTitleBuilder(target);
		}

		public IContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target)
		{
			return new StandardPDFContextMenuBuilder(target, _dmsManager);
		}

		public IDocOpenInterceptor CreateDocOpenInterceptor(Document target)
		{
			return new StandardPDFDocOpenInterceptor(target);
		}

		/// <summary>
		/// Null means a standard PDF has no studio project component.
		/// </summary>
		public IStudioProjectDocComponent CreateStudioProjectComponent(Document target)
		{
			return null;
		}
		#endregion
	}
}
