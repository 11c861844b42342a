/*
 * Base component that keeps the Document it serves for its subclasses.
 */
namespace DradeZa.DocComponents
{
    public class ADocComponent : IDocComponent
    {
        protected Document m_oTargetDoc;

        public ADocComponent(Document target)
        {
            m_oTargetDoc = target;
        }
    }
}
