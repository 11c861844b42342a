/*
 * Runs at most one time-based animation (rotation or view transition) and one view-cycling
 * animation for a 3D control. The Start methods build them from PreferenceKeg settings. The
 * control is meant to call Step each frame and read ActiveView and Projection, which fall back to
 * the current view when no time-based animation exists. Repaints come either from a timer or, with
 * frame rate -1, from Step itself. Every stop path runs through pInvalidateTimer_Abort, which
 * disposes the time-based animation, stops the timer, disposes cycle views when asked and
 * refreshes toolstrips. Switching annotations aborts everything.
 */
using System;
using System.Windows.Forms;

using SlimDX;


using DradeZa.Util;

using Mirilix.Framework.View;
using Mirilix.Framework.Tabs;

namespace DradeZa.PDFGraphics3D.Animation {
    public class AnimationEngine {
        public AnimationEngine(BB3DControl pBB3DControl) {
            m_bRunningInvalidateEachParentInvalidate = false;
            m_oAnimationCycleViews = null;

            m_oBB3DControl = pBB3DControl;
            m_oAnimation = null;
            m_sRunningDefault = null;

            m_oInvalidateTimer = new Timer();
            m_oInvalidateTimer.Enabled = false;
            m_oInvalidateTimer.Tick += new EventHandler(pInvalidateTick);

            if (Mirilix.Framework.Redline.Core != null) {
                // Any annotation switch fully aborts both animations, since their state refers to
                // the old annotation's views.
                Mirilix.Framework.Redline.Core.OnAnnotation3DSwitch += new HandlerAnnotation3D(pOnAnnotation3DSwitch);
            }
        }

        private void pOnAnnotation3DSwitch(DradeZa.Annotations.Annotation3D SwitchedTo) {
            pInvalidateTimer_Abort(true);
        }

        public void Dispose() {
            if (Mirilix.Framework.Redline.Core != null) {
                Mirilix.Framework.Redline.Core.OnAnnotation3DSwitch -= new HandlerAnnotation3D(pOnAnnotation3DSwitch);
            }
            if (m_oInvalidateTimer != null) {
                m_oInvalidateTimer.Stop();
                m_oInvalidateTimer.Tick -= pInvalidateTick;
                m_oInvalidateTimer.Dispose();
            }
            m_oInvalidateTimer = null;

            m_oBB3DControl = null;
            Stop();
        }

        /// <summary>
        /// Repaint timer tick: invalidates the control each interval and stops itself once the
        /// animation is gone or finished or the control is disposed.
        /// </summary>
        private void pInvalidateTick(object sender, EventArgs e) {
            if (m_oAnimation == null || m_oAnimation.Finished 
                || m_oBB3DControl == null || m_oBB3DControl.IsDisposed) {
                pInvalidateTimer_Abort(false);
                return;
            }

            m_oBB3DControl.InvalidateAll(false);
        }

        /// <summary>
        /// Refreshes the model tree tab's toolstrip and the hover bar, called whenever an animation
        /// starts or stops.
        /// </summary>
        private void pRefreshTDS() {
            if (Mirilix.Framework.Redline.Core != null) {
                DockTabModel3DTree oTree = Mirilix.Framework.Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
                if (oTree != null) {
                    oTree.RefreshToolstrip();
                }

                if (BB3DControl.BB3DHoverBar != null) {
                    BB3DControl.BB3DHoverBar.RefreshToolStrip();
                }
            }
        }

        /// <summary>
        /// The time-based animation's name wins when both animations exist; null means nothing is
        /// running.
        /// </summary>
        public string RunningName {
            get {
                if (m_oAnimation != null) {
                    return m_oAnimation.Name;
                }
                if(m_oAnimationCycleViews != null) {
                    return m_oAnimationCycleViews.Name;
                }
                return null;
            }
        }

        /// <summary>
        /// Aborts with dispose false, so a running view cycle keeps its own timer while the
        /// transition replaces any time-based animation. It does not touch m_sRunningDefault, so
        /// RepeatLast never repeats a transition.
        /// </summary>
        public bool StartViewTransition() {
            pInvalidateTimer_Abort(false);
            if (m_oBB3DControl != null && !m_oBB3DControl.IsDisposed) {
                // Queued on the UI thread; the screenshot is shown again only from the abort path
                // once the animation has finished.
                m_oBB3DControl.BeginInvoke(new Handler(m_oBB3DControl.HideScreenshot));
                // Preferences are in seconds: 0.5 becomes 500 ms.
                m_oAnimation = new AnimationViewTransition(m_oBB3DControl, (long)(PreferenceKeg.Annotation3DViewTransitionTime * 1000.0f));
                return pStart();
            }
            return false;
        }

        public bool StartRotation() {
            // Unlike a transition, a rotation first disposes both animations.
            Stop();
            if (m_oBB3DControl != null && !m_oBB3DControl.IsDisposed) {
                m_oBB3DControl.BeginInvoke(new Handler(m_oBB3DControl.HideScreenshot));

                m_oAnimation = new AnimationRotate(m_oBB3DControl, PreferenceKeg.Annotation3DAnimationRotateReverse, (long)(PreferenceKeg.Annotation3DAnimationRotateTime * 1000.0f));
                m_oAnimation.Loop = PreferenceKeg.Annotation3DAnimationRotateLoop;

                m_sRunningDefault = AnimationRotate.AnimationName;

                return pStart();
            }
            return false;
        }

        public bool StartCycleView() {
            Stop();
            if (m_oBB3DControl != null && !m_oBB3DControl.IsDisposed) {
                m_oBB3DControl.BeginInvoke(new Handler(m_oBB3DControl.HideScreenshot));

                // The cycle animation starts its own timer in its constructor and drives view
                // changes itself, so pStart and the repaint timer are not used and the call
                // reports success directly.
                m_oAnimationCycleViews = new AnimationCycleViews(m_oBB3DControl, PreferenceKeg.Annotation3DAnimationCycleViewsReverse, (int)(PreferenceKeg.Annotation3DAnimationCycleViewsTime * 1000.0f));
                // Set after construction, so the constructor's first step runs with Loop still
                // false.
                m_oAnimationCycleViews.Loop = PreferenceKeg.Annotation3DAnimationCycleViewsLoop;

                m_sRunningDefault = AnimationCycleViews.AnimationName;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when there is no animation or it is already finished at creation, leaving
        /// the repaint timer off.
        /// </summary>
        private bool pStart() {
            if (m_oAnimation != null && !m_oAnimation.Finished) {
                m_oAnimation.Start();

                int iRate = PreferenceKeg.Annotation3DAnimationFrameRate;

                m_bRunningInvalidateEachParentInvalidate = false;
                // Frame-rate preference to repaint interval: -1 repaints from every Step call, 10
                // uses 94 ms, 20 uses 45, 30 uses 31, 40 uses 16, and any other value uses 15.
                switch (iRate) {
                    case -1:
                        m_bRunningInvalidateEachParentInvalidate = true;
                        // In -1 mode this first invalidation starts the chain that Step keeps
                        // going.
                        m_oBB3DControl.InvalidateAll(false);
                        break;
                    case 10:
                        m_oInvalidateTimer.Interval = 94;
                        m_oInvalidateTimer.Start();
                        break;

                    case 20:
                        m_oInvalidateTimer.Interval = 45;
                        m_oInvalidateTimer.Start();
                        break;

                    case 30:
                        m_oInvalidateTimer.Interval = 31;
                        m_oInvalidateTimer.Start();
                        break;

                    case 40:
                        m_oInvalidateTimer.Interval = 16;
                        m_oInvalidateTimer.Start();
                        break;

                    default:
                        m_oInvalidateTimer.Interval = 15;
                        m_oInvalidateTimer.Start();
                        break;
                }
                pRefreshTDS();

                return true;
            }
            return false;
        }

        /// <summary>
        /// When the animation finishes, the abort clears the -1 flag before the check below, so the
        /// last frame triggers no further repaint.
        /// </summary>
        public void Step() {
            if (m_oAnimation != null) {
                m_oAnimation.Step();
                if (m_oAnimation.Finished) {
                    pInvalidateTimer_Abort(false);
                }
                if (m_bRunningInvalidateEachParentInvalidate && m_oBB3DControl != null) {
                    m_oBB3DControl.InvalidateAll(false);
                }
            }
        }

        public void Stop() {
            pInvalidateTimer_Abort(true);
        }

        /// <summary>
        /// Shared teardown. dispose false keeps a view cycle running; true disposes it as well.
        /// </summary>
        private void pInvalidateTimer_Abort(bool dispose) {
            if (m_oAnimation != null) {
                if (m_oAnimation.Finished && m_oBB3DControl != null) {
                    // Only a finished animation queues ShowScreenshot; one interrupted midway does
                    // not queue it here.
                    m_oBB3DControl.BeginInvoke(new Handler(m_oBB3DControl.ShowScreenshot));
                }
                m_oAnimation.Dispose();
            }
            m_oAnimation = null;
            

            if (m_oInvalidateTimer != null) {
                m_oInvalidateTimer.Stop();
            }

            if (m_oAnimationCycleViews != null) {
                if (dispose) {
                    m_oAnimationCycleViews.Displose();
                    m_oAnimationCycleViews = null;
                }
            }

            m_bRunningInvalidateEachParentInvalidate = false;

            // The toolstrip refresh is skipped once the control has no parent.
            if (m_oBB3DControl != null && m_oBB3DControl.Parent != null) {
                pRefreshTDS();
            }
        }

        /// <summary>
        /// Priority: animation matrix, then the annotation's current view, then identity.
        /// </summary>
        public Matrix ActiveView {
            get {
                if (m_oAnimation != null) {
                    return m_oAnimation.ActiveView;
                }
                if (m_oBB3DControl != null && !m_oBB3DControl.IsDisposed
                    && m_oBB3DControl.Annotation3D != null) {
                    return m_oBB3DControl.Annotation3D.CurrentView.ActiveView;
                }
                return Matrix.Identity;
            }
        }

        public Matrix Projection {
            get {
                if (m_oAnimation != null) {
                    return m_oAnimation.Projection;
                }
                if (m_oBB3DControl != null && !m_oBB3DControl.IsDisposed
                    && m_oBB3DControl.Annotation3D != null) {
                    return m_oBB3DControl.Annotation3D.CurrentView.Projection;
                }
                return Matrix.Identity;
            }
        }

        /// <summary>
        /// Restarts the last rotation or view cycle, and defaults to rotation when none has been
        /// started yet.
        /// </summary>
        internal void RepeatLast() {
            pInvalidateTimer_Abort(true);
            if (String.IsNullOrEmpty(m_sRunningDefault)) {
                StartRotation();
            } else if (AnimationCycleViews.AnimationName == m_sRunningDefault) {
                StartCycleView();
            } else if (AnimationRotate.AnimationName == m_sRunningDefault) {
                StartRotation();
            }
        }

        public bool IsRunning { 
            get {
                return (m_oAnimationCycleViews != null || m_oAnimation != null);
            }
        }

        private BB3DControl m_oBB3DControl;
        private AAnimationBase m_oAnimation;
        private AnimationCycleViews m_oAnimationCycleViews;
        private Timer m_oInvalidateTimer;
        private bool m_bRunningInvalidateEachParentInvalidate;
        /// <summary>
        /// Name of the last started rotation or cycle, read only by RepeatLast.
        /// </summary>
        private string m_sRunningDefault;
    }
}
