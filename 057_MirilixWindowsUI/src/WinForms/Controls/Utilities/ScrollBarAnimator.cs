namespace Mirilix.Windows.UI.WinForms.Controls.Utilities {
	using Mirilix.Core.Utilities.UI.Support;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	/// <summary>
	/// Animates a scroll bar toward a target position one timer frame at a time. Each frame raises
	/// the owner's scroll event before the value is applied.
	/// </summary>
	public class ScrollBarAnimator {
		private const int FRAME_RATE = 25;
		private const int FAST_MOVE_LINE_LIMIT = 6;
		private const int FAST_MOVE_RATE = 3;

		private ScrollBar _scrollBar;
		private ScrollEventHandler _scrollEvent;
		private Timer _animationTimer;
		private int _targetChange;

		/// <param name="pScrollbar">ScrollBar to work on</param>
		/// <param name="scrollEvent">A handler delegate to raise scroll events to owner</param>
		public ScrollBarAnimator(ScrollBar pScrollbar, ScrollEventHandler scrollEvent) {
			this._scrollBar = pScrollbar;
			this._scrollEvent = scrollEvent;

			this._animationTimer = new Timer();
			this._animationTimer.Interval = ScrollBarAnimator.FRAME_RATE;

			this._animationTimer.Tick += this.AnimationTimer_Tick;
			this._targetChange = 0;
		}

		/// <summary>
		/// Calculate how much should be increased per frame, using constant rate or accelerated rate
		/// </summary>
		private int GetFrameChange() {
			var movement = this._scrollBar.SmallChange;
			int jump;
			// More than six SmallChange steps left makes a frame move three steps. For example,
			// with SmallChange 10 and 100 to go, 100 > 60 so the frame moves 30; with 40 to go it
			// moves 10.
			if (Math.Abs(this._targetChange) > movement * FAST_MOVE_LINE_LIMIT) {
				jump = movement * FAST_MOVE_RATE;
			} else {
				jump = movement;
			}

			var retVal = this._targetChange > 0 ? Math.Min(this._targetChange, jump) : Math.Max(this._targetChange, -jump);

			// The highest reachable Value is Maximum - LargeChange, so the frame is clamped to
			// stay within Minimum and that limit.
			var max = this._scrollBar.Maximum - this._scrollBar.LargeChange;
			if (this._scrollBar.Value + retVal > max) {
				retVal = max - this._scrollBar.Value;
			} else if (this._scrollBar.Value + retVal < this._scrollBar.Minimum) {
				retVal = this._scrollBar.Minimum - this._scrollBar.Value;
			}

			return retVal;
		}

		/// <summary>
		/// Adjust the values of the scroll bar with increments of "lines"
		/// </summary>
		private void AnimationTimer_Tick(object sender, EventArgs e) {
			if (this._targetChange != 0) {
				var change = this.GetFrameChange();
				if (change == 0) {
					this._targetChange = 0;
					this._animationTimer.Stop();
					return;
				}
				var eArgs = new ScrollEventArgs(change < 0 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement, this._scrollBar.Value, this._scrollBar.Value + change);
				this._scrollEvent(this._scrollBar, eArgs);
				// The handler may alter eArgs.NewValue, and that value is applied. The remaining
				// target is still reduced by the computed change.
				this._scrollBar.Value = eArgs.NewValue;

				this._targetChange -= change;
			} else {
				// Once the remaining change reaches zero the timer stops until MoveBy starts it
				// again.
				this._animationTimer.Stop();
			}
		}

		/// <summary>
		/// Move the scroll bar towards the desired amount
		/// </summary>
		/// <remarks>Can be called multiple times and will adjust the animation accordingly</remarks>
		/// <param name="pTicks">The number and direction of the "lines" to scroll</param>
		[SuppressMessage("Minor Code Smell", "S4487:Unread \"private\" fields should be removed", Justification = "False Positive sonarlint is being dumb")]
		public void MoveBy(float pTicks) {
			// Jumps add to any pending target instead of restarting from Value, so repeated wheel
			// ticks accumulate.
			var priorTarget = this._scrollBar.Value + this._targetChange;
			var val = this._scrollBar.Value + this._targetChange + FormsUtil.GetScrollJump(this._scrollBar, pTicks);
			var maximum = this._scrollBar.Maximum - this._scrollBar.LargeChange;
			if (val > maximum) {
				val = maximum;
			}

			var minimum = this._scrollBar.Minimum;
			if (val < minimum) {
				val = minimum;
			}

			// If the clamped target did not move (for example, already at an edge), the pending
			// change and timer are left as they are.
			if (priorTarget != val) {
				this._targetChange = val - this._scrollBar.Value;
				this._animationTimer.Start();
			}
		}
	}
}
