/*
 * Abstract document component that reports which kind of copy a document is and its revision
 * number; subclasses supply both values.
 */
using Mirilix.Framework.Actions;
using Mirilix.Framework.DMS;
using DradeZa;

namespace Mirilix.Framework.DocComponents
{
	public abstract class AStudioProjectDocComponent : ADocComponent
	{
		public enum DocType
		{
			OriginalCopy,
			ProjectCopy,
			WorkingCopy,
			ConflictedEdit,
			RogueEdit,
			RevisionCopy,
		}

		public AStudioProjectDocComponent( DradeZa.Document pTarget )
			: base( pTarget )
		{
		}

		public abstract DocType DocumentType { get; }
		public abstract int Revision { get; }

		public bool IsProjectCopy { get { return ( DocumentType == DocType.ProjectCopy ); } }
	}
}
