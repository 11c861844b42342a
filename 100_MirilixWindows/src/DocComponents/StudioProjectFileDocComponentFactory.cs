/*
 * Supplies the components for a studio project file: a title builder, a context menu builder, an
 * open interceptor and a studio project component, each built around the target document.
 */
#region Usings
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Windows.PDF.DocComponents;
#endregion

namespace Mirilix.Windows.DocComponents
{
	class StudioProjectFileDocComponentFactory : IDocComponentFactory
	{
		#region IDocComponentFactory Members

		public ITitleBuilderDocComponent CreateTitleBuilder(Document target)
		{
			return new StudioProjectFileTitleBuilder(target);
		}

		public IContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target)
		{
			return new StudioProjectFileContextMenuBuilder(target);
		}

		public IDocOpenInterceptor CreateDocOpenInterceptor(Document target)
		{
			return new StudioProjectFileDocOpenInterceptor(target);
		}

		/// <summary>
		/// Unlike the standard PDF factory, this returns a component, so type and revision come
		/// from the DMS document.
		/// </summary>
		public IStudioProjectDocComponent CreateStudioProjectComponent(Document target)
		{
			return new StudioProjectDocComponent(target);
		}

		#endregion
	}
}
