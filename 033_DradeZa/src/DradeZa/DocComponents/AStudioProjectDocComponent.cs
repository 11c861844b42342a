/*
 * Abstract project component whose subclasses report the document's kind and revision.
 */
namespace DradeZa.DocComponents
{
    public abstract class AStudioProjectDocComponent : ADocComponent
    {
        /// <summary>
        /// Derived from the abstract DocumentType, so it is true only when a subclass reports
        /// ProjectCopy.
        /// </summary>
        public bool IsProjectCopy
        {
            get { return DocumentType == DocType.ProjectCopy; }
        }

        public abstract DocType DocumentType { get; }

        public abstract int Revision { get; }

        public enum DocType
        {
            OriginalCopy,
            ProjectCopy,
            WorkingCopy,
            ConflictedEdit,
            RogueEdit,
            RevisionCopy
        }

        public AStudioProjectDocComponent(Document pTarget) : base(pTarget)            
        {            
        }
    }
}
