/*
 * Default component factory that gives each document a file-name title builder and the default
 * open interceptor. The context-menu and studio-project methods return null, so
 * DocComponentManager stores nothing for those types and GetComponent returns null for them.
 */
using Mirilix.Framework.Actions;

namespace Mirilix.Framework.DocComponents
{
	public class DefaultDocComponentFactory
		: IDocComponentFactory
	{
		#region IDocComponentFactory Members

		public ATitleBuilderDocComponent CreateTitleBuilder( DradeZa.Document target )
		{
			return new StandardPDFDocumentTitleBuilder( target );
		}

		public AContextMenuBuilderDocComponent CreateContextMenuBuilder( DradeZa.Document target )
		{
			return null;
		}

		public ADocOpenInterceptorDocComponent CreateDocOpenInterceptor( DradeZa.Document target )
		{
			return new DefaultDocOpenInterceptor( target );
		}

		public AStudioProjectDocComponent CreateStudioProjectComponent( DradeZa.Document target )
		{
			return null;
		}

		#endregion
	}
} //namespace
