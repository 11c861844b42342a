using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Core.Framework.Support.Annotations
{
    /// <summary>
    /// An annotation event (AnnnEvent) item that is added to an annotation's StateInfo
    /// dictionary that holds redo/undo events.
    /// </summary>
    public class AnnEventItem
    {
        /// <summary>
        /// Once the constructor sets these fields nothing in this class changes them. A null
        /// annotation is stored as given.
        /// </summary>
        private AnnEventEnum m_eType;
        private Annotation m_oAnnotation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnEventItem"/> class.
        /// </summary>
        /// <param name="pAnnotation">The annotation the event is being recorded for.</param>
        /// <param name="pType">The type of event that is being recorded.</param>
        public AnnEventItem(Annotation pAnnotation, AnnEventEnum pType)
        {
            m_eType = pType;
            m_oAnnotation = pAnnotation;
        }

        #region Public Properties

        /// <summary>
        /// Gets an <see cref="Annotation"/> object that this event is being used to
        /// describe.
        /// </summary>
        public Annotation Annotation
        {
            get
            {
                return m_oAnnotation;
            }
        }

        /// <summary>
        /// Gets the type of event being recorded for the annotation.
        /// </summary>
        public AnnEventEnum ItemType
        {
            get
            {
                return m_eType;
            }
        }

        #endregion
    }
}
