/*
 * Base for components that wrap a DradeZa.Document and state what kind of project document it is
 * and which revision it holds. Subclasses supply both values, and the constructor hands the target
 * document to the AObjectComponent base unchanged.
 */
using DradeZa.Dependencies.DocComponents;
using Mirilix.Windows.PDF.DocComponents;

namespace Mirilix.Framework.DocComponents
{
    public abstract class AStudioProjectDocComponent : AObjectComponent<DradeZa.Document>, IStudioProjectDocComponent
    {
        #region Constants
        /// <summary>
        /// Kinds that a subclass may report through DocumentType. Only ProjectCopy is tested in
        /// this class, through IsProjectCopy.
        /// </summary>
        public enum DocType
        {
            OriginalCopy,
            ProjectCopy,
            WorkingCopy,
            ConflictedEdit,
            RogueEdit,
            RevisionCopy,
            Native,
            Drawing,
            DTBLDrawing,
            NonPrintable,
            Annotations,
            PDF,
            Other,
            MashupMarkupDoc,
            FormFieldDoc,
            ScriptDoc,
            Edit,
            Markup,
            Comparison,
            Session,
            eDMSProjectDocComponentType,
            ServerCopy,
            PDSectionToEdit,
            WCToEdit,
            WorkingFile,
            UndoCheckedOutFile,
            OtherUndoCheckedOutFile,
            AutoCheckedOutFile,
            WIP,
            StudioOnly,
            StudioOnlyMarkup
        }
        #endregion /* Constants */

        #region Properties
        public abstract DocType DocumentType { get; }
        /// <summary>
        /// The result is true for one kind only, so a WorkingCopy or RevisionCopy of a project
        /// document reports false.
        /// </summary>
        public bool IsProjectCopy => DocumentType == DocType.ProjectCopy;

        public abstract int Revision { get; }
        #endregion  /* Properties */

        #region Methods
        public AStudioProjectDocComponent(DradeZa.Document pTarget) : base(pTarget) { }
        #endregion  /* Methods */
    }
}
