namespace DradeZa.Actions
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// One pointer event passed to the hit-testing of each annotation. The position is in the same
    /// space as the annotation rectangles it is tested against.
    /// </summary>
    public class TriggerItem
    {
        private PointF mousePosition;
        private TriggerItemEnu type;
        private MouseEventArgs mouseEventArgs;
        private bool isTouch;

        public TriggerItem(PointF pMousePosition, TriggerItemEnu pTrigger, MouseEventArgs e, bool pIsTouch)
        {
            this.mousePosition = pMousePosition;
            this.type = pTrigger;
            this.mouseEventArgs = e;
            this.isTouch = pIsTouch;
        }

        public PointF MousePosition
        {
            get
            {
                return this.mousePosition;
            }
        }

        public TriggerItemEnu Type
        {
            get
            {
                return this.type;
            }
        }

        public MouseEventArgs MouseEventArgs
        {
            get
            {
                return this.mouseEventArgs;
            }
        }

        /// <summary>
        /// When true, hit tolerances are doubled through the halved scale.
        /// </summary>
        public bool IsTouch
        {
            get
            {
                return this.isTouch;
            }
        }

        /// <summary>
        /// The values are distinct bits, but the trigger code compares for one exact value. A
        /// combined value matches no case and acts like a plain move.
        /// </summary>
        [Flags]
        public enum TriggerItemEnu
        {
            MouseDown = 1,
            MouseMove = 4,
            MouseUp = 2
        }
    }
}
