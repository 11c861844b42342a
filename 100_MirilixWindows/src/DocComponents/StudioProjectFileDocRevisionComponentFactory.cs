/*
 * Supplies the components for a revision of a studio project file. The title and context menu
 * builders are revision-specific, while the open interceptor and studio project component are the
 * same types the studio project file factory uses.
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
	class StudioProjectFileDocRevisionComponentFactory : IDocComponentFactory
	{
		#region IDocComponentFactory Members

		/// <summary>
		/// Each call builds a new object for the given document.
		/// </summary>
		public ITitleBuilderDocComponent CreateTitleBuilder(Document target)
		{
			return new StudioProjectFileRevisionTitleBuilder(target);
		}

		public IContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target)
		{
			return new StudioProjectFileRevisionContextMenuBuilder(target);
		}

		public IDocOpenInterceptor CreateDocOpenInterceptor(Document target)
		{
			return new StudioProjectFileDocOpenInterceptor(target);
		}

		public IStudioProjectDocComponent CreateStudioProjectComponent(Document target)
		{
			return new StudioProjectDocComponent(target);
		}

		#endregion
	}
}
