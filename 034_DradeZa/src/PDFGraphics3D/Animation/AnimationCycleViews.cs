//--------------------------------------------------------------------------
using System;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;

//--------------------------------------------------------------------------
namespace DradeZa.PDFGraphics3D.Animation
{
    //--------------------------------------------------------------------------
    public class AnimationCycleViews
    {
        //--------------------------------------------------------------------------
        public AnimationCycleViews(Scene3D pScene, bool pReverse, int pDelayBetweenCycles)
        {
            m_oScene = pScene;
            // Starts one before the first view so the search below leaves the index on the current
            // view; if no view matches, the search ends on the last view.
            m_iViewIndex = -1;
            m_bReverse = pReverse;
            m_oTimer = new WinSynchronousTimer();
            m_oTimer.Interval = pDelayBetweenCycles;
            // Each tick moves to the next view, so the interval set here is the pause between
            // views, in milliseconds.
            m_oTimer.Tick += TimerTick;
            m_oTimer.Start();
            if (null != m_oScene && null != m_oScene.Annotation3D && m_oScene.Annotation3D.Views.Count <= m_iViewIndex)
            {
                m_iViewIndex = 0;
            }

            if( null != m_oScene && null != m_oScene.Annotation3D )
            {
                // Counts views up to and including the one whose internal name matches the render
                // state's current view, so the render state must have a current view here.
                foreach( View3D oView in m_oScene.Annotation3D.Views )
                {
                    m_iViewIndex++;
                    if( m_oScene.RenderState.CurrentView.InternalName == oView.InternalName )
                    {
                        break;
                    }
                }
            }

            // Called once directly so the first move happens at once instead of after a full
            // interval: from the current view at index 2 it shows view 3, or view 1 when reversed.
            TimerTick(null, null);
        }

        //--------------------------------------------------------------------------
        public void Displose()
        {
            // Clearing the scene makes any tick that still arrives do nothing, because TimerTick
            // checks the scene first.
            m_oScene = null;
            if (null != m_oTimer)
            {
                m_oTimer.Stop();
                m_oTimer.Dispose();
            }
            m_oTimer = null;
        }

        //--------------------------------------------------------------------------
        private void TimerTick(object sender, EventArgs e)
        {
            try
            {
                if( null != m_oScene )
                {
                    // With no views, the index leaves the range at once and the cycle stops.
                    int iViewCount = m_oScene.Annotation3D.Views.Count;

                    // Reverse walks down and wraps from 0 to the last view; forward walks up and
                    // wraps from the last view to 0. Without Loop, passing either end stops the
                    // engine instead.
                    if(m_bReverse)
                    {
                        m_iViewIndex--;
                        if (m_iViewIndex < 0)
                        {
                            if(!m_bLoop || iViewCount == 0)
                            {
                                // AnimationEngine.Stop disposes this object through Displose and
                                // clears its scene, so the return keeps the method from using the
                                // scene afterwards.
                                m_oScene.AnimationEngine.Stop();
                                return;
                            }
                            else
                            {
                                m_iViewIndex = iViewCount - 1;
                            }
                        }
                    }
                    else
                    {
                        m_iViewIndex++;
                        if (m_iViewIndex >= iViewCount)
                        {
                            if(!m_bLoop || iViewCount == 0)
                            {
                                m_oScene.AnimationEngine.Stop();
                                return;
                            }
                            else
                            {
                                m_iViewIndex = 0;
                            }
                        }
                    }
                    m_oScene.SetAsCurrentView(m_oScene.Annotation3D.Views[m_iViewIndex], true, false);
                }
            }
            catch (Exception err)
            {
                // Errors are reported and swallowed so that a failure in one tick does not escape
                // the timer's event handler.
                PDFUtil.Report.Err(err);
            }
        }

        //--------------------------------------------------------------------------
        public string Name
        {
            get { return AnimationName; }
        }

        //--------------------------------------------------------------------------
        public bool Loop
        {
            get { return m_bLoop; }
            set { m_bLoop = value; }
        }

        //--------------------------------------------------------------------------
        public static readonly string AnimationName = DradeZa.Properties.Resources.StrCycleViews;

        //--------------------------------------------------------------------------
        private Scene3D m_oScene;
        private ISynchronousTimer m_oTimer;
        /// <summary>
        /// Index of the view shown last; it is -1 before the constructor's search.
        /// </summary>
        private int m_iViewIndex;
        private bool m_bLoop;
        private bool m_bReverse;
    }
}
