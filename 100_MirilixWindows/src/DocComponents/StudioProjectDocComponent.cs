/*
 * Exposes a studio project document's type and revision, both read from the target's DMS document
 * cast as a DMSStudioProjectDocument.
 */
using Mirilix.Framework.DocComponents;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.DocComponents
{
	public class StudioProjectDocComponent : AStudioProjectDocComponent
	{
		public StudioProjectDocComponent(Document pTarget)
			: base(pTarget)
		{
		}

		public override DocType DocumentType
		{
			// The DMS document state is cast numerically to DocType.
			get { return (DocType)(TargetObject.DMSDocument as DMSStudioProjectDocument).DocumentState; }
		}

		public override int Revision
		{
			get { return (TargetObject.DMSDocument as DMSStudioProjectDocument).Revision; }
		}
	}
}
