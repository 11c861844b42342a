/*
 * Holds the object a document component works on; it is set once at construction and readable only
 * by subclasses.
 */
namespace Mirilix.Windows.PDF.DocComponents
{
    using DradeZa.Dependencies.DocComponents;

    public class AObjectComponent<TObject> : IObjectComponent<TObject>
    {
        public AObjectComponent(TObject target)
        {
            this.TargetObject = target;
        }

        protected TObject TargetObject { get; private set; }
    }
}
