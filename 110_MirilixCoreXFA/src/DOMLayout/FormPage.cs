using System;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
	/// <summary>
	/// <para>Represents a basic XFA PageArea after subforms are expanded,
	/// layout flow is determined, etc.</para>
	/// <para>This class could also be considered an interface to a list
	/// of <see cref="IContentCommands"/> that are used to render a single
	/// XFA PageArea.</para>
	/// </summary>
	class FormPage
	{
		private LayoutPageArea pageAreaContainerNode;

		public FormPage( LayoutPageArea pageAreaContainerNode ) {
			// Every page needs its laid-out page area, so a null one is rejected as soon as the
			// page is constructed.
			if( pageAreaContainerNode == null ) {
				throw ( new ArgumentNullException( "pageAreaContainerNode" ) );
			}
			this.pageAreaContainerNode = pageAreaContainerNode;
		}
	}
}
