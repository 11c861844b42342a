/*
 * Keeps a cached bitmap of the 3D control's scene and decides when that bitmap must be rebuilt.
 * DoDraw renders through the control's GetImage and records the size, view matrix, render
 * settings, load status, selected parts and cross-section planes it drew with. Draw compares that
 * record against the current scene and discards the bitmap when anything differs. PerformFrame
 * redraws when the bitmap is gone, the target size differs or the view matrix changed, then hands
 * the bitmap to a callback. The timer's tick redraws once at the pending size if it differs from
 * the last one.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using System.Collections.Generic;
using DradeZa.PDFGraphics3D.Scene;
using System.Drawing;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Framework.View
{
  internal class BB3DControlPreview
  {
    private BB3DControl m_BB3DControl;
    private System.Windows.Forms.Timer m_Timer;

    /// <summary>
    /// The cached render; null means the next PerformFrame must redraw.
    /// </summary>
    private Bitmap m_Image;
    private BBMatrix44 m_View;
    private BBSize m_LastRealViewSize;
    private BBSize m_NextRealViewSize;
    /// <summary>
    /// The m_RenderState_* fields are a snapshot taken in DoDraw, which Draw compares against the
    /// live scene.
    /// </summary>
    private A3DRenderer.Load3DStatus m_RenderState_LoadState;
    private string m_RenderState_View;
    private List<SceneNode> m_RenderState_SelectedParts;
    private BBColor m_RenderState_Background;
    private RenderMode3D.RenderModeEnum m_RenderState_RenderMode;
    private Lighting3D.Lighting3DEnum m_RenderState_Lighting;
    private Projection3D.ProjectionTypeEnum m_RenderState_Projection;
    private float m_RenderState_Scale;
    /// <summary>
    /// Six fixed slots, one per section plane index, matching the loops over 0 to 5 in DoDraw and
    /// InitCrossSectionInfo.
    /// </summary>
    private CrossSectionInfo[] m_CrossSectionInfo = new CrossSectionInfo[ 6 ];

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="pBB3DPreviewControl"></param>
    internal BB3DControlPreview( BB3DControl pBB3DPreviewControl )
    {
      m_BB3DControl = pBB3DPreviewControl;

      //Bitmap
      m_Image = null;
      m_View = BBMatrix44.Identity;
      m_LastRealViewSize = BBSize.Empty;

      //Render State
      m_RenderState_LoadState = A3DRenderer.Load3DStatus.Start;
      m_RenderState_SelectedParts = new List<SceneNode>();

      m_NextRealViewSize = BBSize.Empty;

      //Timer
      m_Timer = new System.Windows.Forms.Timer();
      // The interval is 100 milliseconds.
      m_Timer.Interval = 100;
      m_Timer.Tick += this.HandleTick;
    }

    //Clean up

    internal void Cleanup()
    {
      m_BB3DControl = null;

      if( m_Image != null )
      {
        m_Image.Dispose();
      }
      m_Image = null;
    }

    //Invalidation

    internal void InvalidateImage()
    {
      if( m_Image != null )
      {
        m_Image.Dispose();
      }
      m_Image = null;
    }

    /// <summary>
    /// Compares against the size of the last rendered image, not the control's current size.
    /// </summary>
    private bool EqualBBSize( BBSize pSize )
    {
      return ( m_LastRealViewSize == pSize );
    }

    /// <summary>
    /// Compares element by element in order, so the same parts in a different order count as a
    /// change.
    /// </summary>
    private bool CompareSelectedParts( List<SceneNode> pParts )
    {
      if( m_RenderState_SelectedParts.Count != pParts.Count )
      {
        return false;
      }
      for( int i = 0; i < m_RenderState_SelectedParts.Count; i++ )
      {
        if( m_RenderState_SelectedParts[ i ] != pParts[ i ] )
        {
          return false; 
        }
      }
      return true;
    }

    private void HandleTick( Object sender, EventArgs e )
    {
      // Disabling the timer first makes each start produce at most one tick.
      m_Timer.Enabled = false;
      if( m_LastRealViewSize != m_NextRealViewSize )
      {
        DoDraw( m_NextRealViewSize );
      }
    }

    /// <summary>
    /// Returns true when any plane's enabled flag differs from the snapshot, so true means changed.
    /// A null list counts as unchanged.
    /// </summary>
    private bool CompareCrossSection( CrossSectionManager pCrossSectionManager )
    {
      // check if cross-section is enabled or not
      List<SectionPlane> spList = pCrossSectionManager.SectionPlaneList;
      if( spList != null )
      {
        for( int i = 0; i < spList.Count; i++ )
        {
          if( m_CrossSectionInfo[ i ].Enabled != spList[ i ].Enabled )
          {
            return true;
          }
        }
      }
      return false;
    }

    internal bool Draw()
    {
      // Returns false when there is no image, the control was detached by Cleanup, or there is no
      // render state. Otherwise it returns true whether or not the image was discarded.
      if( m_Image != null && m_BB3DControl != null && m_BB3DControl.Scene.RenderState != null )
      {
        RenderState3D rs = m_BB3DControl.Scene.RenderState;

        // The orthographic scale is compared only under orthographic projection, since it has no
        // effect otherwise.
        if( ( !EqualBBSize( m_BB3DControl.Size.ToBB() ) ) ||
            ( m_RenderState_Background != rs.BackgroundColor ) ||
            ( m_RenderState_RenderMode != rs.RenderMode ) ||
            ( m_RenderState_Lighting != rs.LightingMode ) ||
            ( m_RenderState_Projection != rs.Projection.Type ) ||
            ( m_RenderState_LoadState != m_BB3DControl.Renderer.LoadStatus ) ||
            ( rs.Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic && m_RenderState_Scale != rs.Projection.OrthographicBindingScale ) ||
            ( CompareCrossSection( rs.CrossSectionManager ) ) ||
            ( m_BB3DControl.Scene.PartGroup != null && !CompareSelectedParts( m_BB3DControl.Scene.PartGroup.GetSelectedParts() ) ) )
        {
          InvalidateImage();
        }
        else if( rs.CrossSectionManager.IsCrossSectionEnabled )
        {
          // This per-plane detail check runs only when none of the cheaper checks above found a
          // change and cross-sectioning is on. Null planes are skipped.
          List<SectionPlane> spList = rs.CrossSectionManager.SectionPlaneList;
          for( int i = 0; i < spList.Count; i++ )
          {
            if( spList[ i ] != null )
            {
              if( m_CrossSectionInfo[ i ].Offset != spList[ i ].GetOffset( m_BB3DControl.Scene.PartGroup.WorldBB ) ||
                m_CrossSectionInfo[ i ].OpacityPercent != spList[ i ].GetOpacityPercent() ||
                m_CrossSectionInfo[ i ].Tilt1 != spList[ i ].GetTilt1() ||
                m_CrossSectionInfo[ i ].Tilt2 != spList[ i ].GetTilt2() ||
                m_CrossSectionInfo[ i ].PlaneColor != spList[ i ].GetPlaneColor() ||
                m_CrossSectionInfo[ i ].IntersectionColor != spList[ i ].GetIntersectionColor() ||
                m_CrossSectionInfo[ i ].IgnoreSelectedParts != spList[ i ].GetIgnoreSelectedParts() ||
                m_CrossSectionInfo[ i ].ClippedAsTransparent != spList[ i ].GetShowClippedAsTransparent() )
              {
                InvalidateImage();
              }
            }
          }
        }

        // The view name is checked on every call once the other checks are done, and only when the
        // current view has view nodes.
        if( rs.CurrentView.HasViewNodes )
        {
          if( m_RenderState_View != rs.CurrentView.InternalName )
          {
            InvalidateImage();
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pAction"></param>
    /// <param name="pTargetSize"></param>
    internal void PerformFrame( System.Action<DradeZa.PDFGraphics.Rendering.PDFBitmap> pAction, BBSize pTargetSize )
    {
      BBSize targetSize = pTargetSize;
      // Redraws when there is no image, the requested size differs from the last render, or the
      // view matrix has moved since the snapshot.
      if( m_Image == null || !EqualBBSize( targetSize ) || m_View != m_BB3DControl.Scene.RenderState.View )
      {
        DoDraw( targetSize );
      }

      if( m_Image != null )
      {
        // The bitmap's monitor is held while the callback runs, so the callback must finish using
        // the bitmap before returning.
        lock( m_Image )
        {
          pAction( m_Image.ToPDFBitmap() );
        }
      }
    }

    private void DoDraw( BBSize pSize )
    {
      // Drops the old image before rendering, so a failure below leaves m_Image null rather than
      // stale.
      InvalidateImage();

      m_LastRealViewSize = pSize;
      // Setting both sizes equal means a pending timer tick will not trigger another redraw.
      m_NextRealViewSize = pSize;

      RenderState3D rs = m_BB3DControl.Scene.RenderState;

      // With no current renderer, the view name is recorded as null.
      if( rs.CurrentRenderer == null )
      {
        m_RenderState_View = null;
      }
      else
      {
        m_RenderState_View = rs.CurrentView.InternalName;
      }
      m_View = m_BB3DControl.Scene.RenderState.View;
      m_RenderState_Background = rs.BackgroundColor;
      m_RenderState_Scale = rs.Projection.OrthographicBindingScale;
      m_RenderState_RenderMode = rs.RenderMode;
      m_RenderState_Lighting = rs.LightingMode;
      m_RenderState_Projection = rs.Projection.Type;
      m_RenderState_LoadState = m_BB3DControl.Renderer.LoadStatus;
      // If there is no part group, the previous selection snapshot is kept.
      if( m_BB3DControl.Scene.PartGroup != null )
      {
        m_RenderState_SelectedParts = m_BB3DControl.Scene.PartGroup.GetSelectedParts();
      }
      // Resets all six slots first, so planes not captured below keep default values, including
      // Enabled false.
      InitCrossSectionInfo();

      if( rs.CrossSectionManager.IsCrossSectionEnabled )
      {
        for( int i = 0; i < 6; i++ )
        {
          SectionPlane sp = rs.CrossSectionManager.GetSectionPlane( i );
          if( sp != null )
          {
            // The array holds structs, so these assignments update the stored element in place.
            m_CrossSectionInfo[ i ].Enabled = sp.Enabled;
            m_CrossSectionInfo[ i ].Offset = sp.GetOffset( m_BB3DControl.Scene.PartGroup.WorldBB );
            m_CrossSectionInfo[ i ].OpacityPercent = sp.GetOpacityPercent();
            m_CrossSectionInfo[ i ].Tilt1 = sp.GetTilt1();
            m_CrossSectionInfo[ i ].Tilt2 = sp.GetTilt2();
            m_CrossSectionInfo[ i ].PlaneColor = sp.GetPlaneColor();
            m_CrossSectionInfo[ i ].IntersectionColor = sp.GetIntersectionColor();
            m_CrossSectionInfo[ i ].IgnoreSelectedParts = sp.GetIgnoreSelectedParts();
            m_CrossSectionInfo[ i ].ClippedAsTransparent = sp.GetShowClippedAsTransparent();
          }
          else
          {
            m_CrossSectionInfo[ i ] = new CrossSectionInfo();
          }
        }
      }

      // The new render becomes the cache, and the active document canvas is invalidated so it
      // repaints using it.
      m_Image = m_BB3DControl.GetImage( m_BB3DControl.Annotation3D, pSize, true, true );
      Redline.Core.ActiveDocumentCanvas.Invalidate();
    }

    private void InitCrossSectionInfo()
    {
      for( int i = 0; i < 6; i++ )
      {
        m_CrossSectionInfo[ i ] = new CrossSectionInfo();
      }
    }

    /// <summary>
    /// Holds the per-plane values that Draw compares to detect cross-section edits.
    /// </summary>
    private struct CrossSectionInfo
    {
      public bool Enabled;
      public double Offset;
      public float OpacityPercent;
      public float Tilt1;
      public float Tilt2;
      public BBColor PlaneColor;
      public BBColor IntersectionColor;
      public bool IgnoreSelectedParts;
      public bool ClippedAsTransparent;
    }
  }
}
