/*
 * Steps through the annotation's views on a Windows Forms timer, one view per tick, either forward
 * or in reverse. It starts from the view that is current when it is built. The constructor starts
 * the timer, finds the current view's index and makes the first step at once. Each step moves the
 * index and applies that view through SetCurrentView. At either end the step wraps when Loop is
 * set, and otherwise stops everything through the control's AnimationEngine. Loop is false during
 * construction, so the immediate first step never wraps.
 */
using System;
using System.Windows.Forms;

using DradeZa.Util;
using Mirilix.Framework.View;

using DradeZa = DradeZa;
using Mirilix.Properties;

namespace DradeZa.PDFGraphics3D.Animation {
    public class AnimationCycleViews {
        public AnimationCycleViews(BB3DControl pBB3DControl, bool pReverse, int pDelayBetweenCycles) {
            m_oBB3DControl = pBB3DControl;
            m_iCurrentIndex = -1;
            m_bReverse = pReverse;

            m_oStepTimer = new Timer();
            m_oStepTimer.Interval = pDelayBetweenCycles;
            m_oStepTimer.Tick += new EventHandler(Step);
            m_oStepTimer.Start();

            int iViewCount = (m_oBB3DControl != null && m_oBB3DControl.Annotation3D != null) ? m_oBB3DControl.Annotation3D.Views.Count : 0;
            if (iViewCount <= m_iCurrentIndex) {
                m_iCurrentIndex = 0;
            }

            if (m_oBB3DControl != null && m_oBB3DControl.Annotation3D != null) {
                // The index starts at -1 and is counted up once per view until the current view's
                // InternalName matches. With views A, B, C and B current, it ends at 1. With no
                // match, it ends at Count - 1.
                foreach (View3D oView in m_oBB3DControl.Annotation3D.Views) {
                    ++m_iCurrentIndex;
                    if (m_oBB3DControl.Annotation3D.CurrentView.InternalName == oView.InternalName) {
                        break;
                    }
                }
            }
            // Taking the first step here moves to the neighbouring view without waiting a full
            // timer interval; in the example, forward moves from B to C.
            Step(null, null);
        }

        public static readonly string AnimationName = Mirilix.Properties.Resources.StrCycleViews;

        /// <summary>
        /// Stopping and disposing the timer ends further ticks; the control reference is cleared so
        /// any stray call to Step does nothing.
        /// </summary>
        public void Displose() {
            m_oBB3DControl = null;
            if (m_oStepTimer != null) {
                m_oStepTimer.Stop();
                m_oStepTimer.Dispose();
            }
            m_oStepTimer = null;
        }

        /// <summary>
        /// Timer tick handler. Any exception, including one from a missing annotation, is reported
        /// rather than thrown out of the timer event.
        /// </summary>
        private void Step(object sender, EventArgs e) {
            try {
                if (m_oBB3DControl != null) {
                    int iViewCount = m_oBB3DControl.Annotation3D.Views.Count;

                    // At either end the animation stops through the engine unless Loop is set and
                    // there are views; otherwise it wraps to the opposite end.
                    if (m_bReverse) {
                        --m_iCurrentIndex;
                        if (m_iCurrentIndex < 0) {
                            if (!m_bLoop || iViewCount == 0) {
                                m_oBB3DControl.AnimationEngine.Stop();
                                return;
                            }
                            m_iCurrentIndex = iViewCount - 1;
                        }
                    } else {
                        ++m_iCurrentIndex;
                        if (m_iCurrentIndex >= iViewCount) {
                            if (!m_bLoop || iViewCount == 0) {
                                m_oBB3DControl.AnimationEngine.Stop();
                                return;
                            }
                            m_iCurrentIndex = 0;
                        }
                    }

                    // Uses the index left by the wrap logic, so it is always within 0 to Count - 1
                    // here.
                    m_oBB3DControl.Annotation3D.SetCurrentView(m_oBB3DControl.Annotation3D.Views[m_iCurrentIndex], m_oBB3DControl.Parts,true);
                }
            } catch (Exception error) {
                PDFUtil.Report.Err(error);
            }
        }

        public string Name {
            get {
                return AnimationName;
            }
        }
        public bool Loop {
            get {
                return m_bLoop;
            }
            set {
                m_bLoop = value;
            }
        }

        private BB3DControl m_oBB3DControl;
        private Timer m_oStepTimer;
        private int m_iCurrentIndex;
        private bool m_bLoop;
        private bool m_bReverse;
    }
}
