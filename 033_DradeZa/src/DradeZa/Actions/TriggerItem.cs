/*
 * Carries one pointer event into trigger handling: where it happened, what kind it was, the
 * original event arguments and whether it came from touch. All values are fixed by the constructor
 * and only read afterwards.
 */
namespace DradeZa.Actions
{
    using System;
    using Mirilix.Core.Graphics;
    using DradeZa.Dependencies;

    public class TriggerItem
    {
        private BBPointF mousePosition;
        private TriggerItemEnu type;
        private BBMouseEventArgs mouseEventArgs;
        private bool isTouch;

        public TriggerItem(BBPointF pMousePosition, TriggerItemEnu pTrigger, BBMouseEventArgs e, bool pIsTouch)
        {
            this.mousePosition = pMousePosition;
            this.type = pTrigger;
            this.mouseEventArgs = e;
            this.isTouch = pIsTouch;
        }

        public BBPointF MousePosition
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

        public BBMouseEventArgs MouseEventArgs
        {
            get
            {
                return this.mouseEventArgs;
            }
        }

        /// <summary>
        /// ProcessTrigger halves its scale for touch input, widening the hit margins.
        /// </summary>
        public bool IsTouch
        {
            get
            {
                return this.isTouch;
            }
        }

        /// <summary>
        /// Each member is a distinct bit, so values can be combined; the declaration order does not
        /// follow the numeric order.
        /// </summary>
        [Flags]
        public enum TriggerItemEnu
        {
            MouseDown = 1,
            MouseMove = 4,
            MouseUp = 2,
            MouseOver = 8
        }
    }
}
