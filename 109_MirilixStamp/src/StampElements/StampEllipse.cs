/*
 * Defines the ellipse stamp element, which adds only its default style key and a CreateNewInstance
 * that supplies a new StampEllipse for the base class's undo snapshots.
 */
namespace Mirilix.Stamp.StampElements
{
    public class StampEllipse : StampElementData
    {
        public StampEllipse() : base() { }

        static StampEllipse()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StampEllipse),
                new System.Windows.FrameworkPropertyMetadata(typeof(StampEllipse)));
        }

        public StampEllipse(TransactionManager tm) : base(tm) { }

        public override StampElementData CreateNewInstance()
        {
            return new StampEllipse();
        }
    }//end class StampEllipse
}//end namespace
