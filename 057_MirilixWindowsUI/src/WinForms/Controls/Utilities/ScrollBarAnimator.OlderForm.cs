using System;
using System.Windows.Forms;

using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.UI.WinForms.Controls.Utilities {
	/// <summary>
	/// This is a helper class that adds animation to a scrolling event on a scrollbar. Used with mousewheel scrolling events.
	/// </summary>
	public class ScrollBarAnimator {
		/// <summary>
		/// The frame rate in mS per frame.
		/// 25mS between frames = 40 frames per second.
		/// </summary>
		private const int FRAME_RATE = 25;

		/// <summary>
		/// Number of lines to scroll before scrolling at a faster rate.
		/// </summary>
		private const int FAST_MOVE_LINE_LIMIT = 6;

		/// <summary>
		/// The multiplier if the faster rate dictates that we should move faster.  This can be any positive value.
		/// </summary>
		private const int FAST_MOVE_RATE = 3;

		/// <summary>
		/// The scroll bar to perform the animation.
		/// </summary>
		private ScrollBar _scrollBar;

		/// <summary>
		/// The event to be triggered on the scrollbar at animation.
		/// </summary>
		private ScrollEventHandler _scrollEvent;

		/// <summary>
		/// The timer that controls the animation.
		/// </summary>
		private Timer _animationTimer;

		/// <summary>
		/// The amount the scroll bar is expected to change.
		/// </summary>
		private int _targetChange;

		/// <summary>
		/// Initializes the animator.
		/// </summary>
		/// <param name="pScrollbar">The scrollbar that will be animated.</param>
		/// <param name="scrollEvent">The event that will be raised when the scroll bar is animated.</param>
		public ScrollBarAnimator(ScrollBar pScrollbar, ScrollEventHandler scrollEvent) {
			_scrollBar = pScrollbar;
			_scrollEvent = scrollEvent;
			_animationTimer = new Timer();

			_animationTimer.Interval = FRAME_RATE;
			_animationTimer.Tick += AnimationTimer_Tick;

			_targetChange = 0;
		}

		/// <summary>
		/// Returns the amount the scrollbar is expected to change each frame.
		/// </summary>
		/// <returns>The amount the scroll bar is expected to change.</returns>
		private int GetFrameChange() {
			// Use default speed when within the fast move limit.
			int singleIncrement = _scrollBar.SmallChange;

			// Calculate change speed based on how many lines are left in the change amount
			int changePerFrame = 0;
			// More than 6 small changes left means 3 small changes per frame. For example, with
			// SmallChange 10 and 80 left, each frame moves 30.
			if (Math.Abs(_targetChange) > singleIncrement * FAST_MOVE_LINE_LIMIT) {
				// If there are more than the limit of lines left in the change amount, scroll faster.
				changePerFrame = singleIncrement * FAST_MOVE_RATE;
			} else {
				// Else, scroll at a single speed.
				changePerFrame = singleIncrement;
			}

			// Calculate frame change amount
			int frameChange;
			if (_targetChange > 0) {
				// If we are moving down
				//  - calculate the distance to scroll the scrollbar
				//  - pick the smaller amount between frame change and the distance left
				frameChange = Math.Min(_targetChange, changePerFrame);
			} else {
				// If we are moving up
				//  - calculate the distance to scroll the scrollbar
				//  - pick the smaller amount between frame change and the distance left
				frameChange = Math.Max(_targetChange, -changePerFrame);
			}

			// The highest value reachable by scrolling is Maximum minus LargeChange, not Maximum.
			int maxValue = _scrollBar.Maximum - _scrollBar.LargeChange;
			if (_scrollBar.Value + frameChange > maxValue) {
				// If we will go passed the scrolling limit below,
				//  - set the frame change to the max value limit.
				frameChange = maxValue - _scrollBar.Value;
			} else if (_scrollBar.Value + frameChange < _scrollBar.Minimum) {
				// If we will go passed the scrolling limit above,
				//  - set the frame change to the min value limit.
				frameChange = _scrollBar.Minimum - _scrollBar.Value;
			}

			return frameChange;
		}

		/// <summary>
		/// Moves the scrollbar per the specified frame duration,
		/// and stops the timer if the target stop value is reached.
		/// </summary>
		/// <param name="sender">The object that called the method.</param>
		/// <param name="e">Supplementary event arguments.</param>
		private void AnimationTimer_Tick(object sender, EventArgs e) {
			if (_targetChange != 0) {
				// If we are have not finished the scrolling motion
				//  - move a specified amount (based on frame)
				int movement = GetFrameChange();
				int oldValue = _scrollBar.Value;
				int targetValue = oldValue + _targetChange;
				// The handler may change NewValue, and the bar is set to whatever the handler
				// leaves there.
				ScrollEventArgs args = new ScrollEventArgs(movement < 0 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement, _scrollBar.Value, _scrollBar.Value + movement);
				_scrollEvent(_scrollBar, args);
				//  - set to the new scroll value
				_scrollBar.Value = args.NewValue;
				//  - update remaining movement counter
				_targetChange = _scrollBar.Value == oldValue ? 0 : targetValue - _scrollBar.Value;
			} else {
				// If we are finished scrolling,
				//  - stop the timer
				_animationTimer.Stop();
			}
		}

		/// <summary>
		/// Animates the scroll bar to the expect ticks.  If we are already animating, a new animation is created and overwrites the
		/// previous animation.
		/// </summary>
		/// <param name="pTicks">The amount of ticks the scrollbar should move.</param>
		public void MoveBy(float pTicks) {
			// Calculate new scroll amount bounded by the scroll limits.
			var origTarget = _scrollBar.Value + _targetChange;
			var val = _scrollBar.Value + _targetChange + _scrollBar.GetScrollJump(pTicks);
			int maxValue = _scrollBar.Maximum - _scrollBar.LargeChange;
			if (val > maxValue) {
				val = maxValue;
			}
			int minValue = _scrollBar.Minimum;
			if (val < minValue) {
				val = minValue;
			}
			// If clamping leaves the target unchanged, for example at either end of the range, the
			// timer is not started.
			if (origTarget != val) {
				_targetChange = val - _scrollBar.Value;
				_animationTimer.Start();
			}
		}
	}
}
