/*
 * Describes one page-cache build: the page, the visible PDF region, and the scale, dim level,
 * graphics factory and view it is for. It also holds a hash of the page's layer on/off states,
 * taken at construction. SatisfiesRequest lets an existing or running build stand in for a newer
 * request that asks for nothing this one does not already cover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;

namespace Mirilix.Core.Application.Rendering.RenderServices.Canvas
{
    internal class CanvasCacheBuildRequest : CancellableRenderRequest
    {
        /// <summary>
        /// Captured once in the constructor, so toggling layers later makes newer requests compare
        /// unequal to this one.
        /// </summary>
        private readonly int _layerStatesHash;
        public Dictionary<Annotation3D, Annotation3DDrawState> Annotation3DDrawStates { get; }
        public Page Page { get; }
        public int PageRotation { get; }
        public BBRectangleF PDFBoundsVisible { get; }
        public int? DimPercent { get; }
        public float Scale { get; }
        public IPDFGraphicsFactory Factory { get; }
        public PageView PageView { get; }
        public int ProgressID { get; }
        public BBRectangleF ExistingPDFBoundsVisible { get; set; }
        public CanvasPageCache.InProgressCallback InProgressCallback { get; set; }

        public CanvasCacheBuildRequest(Page page, BBRectangleF pdfBoundsVisible, int? dimPercent, float scale, IPDFGraphicsFactory factory, PageView pageView, int progressID, Dictionary<Annotation3D, Annotation3DDrawState> annotation3DDrawStates)
        {
            Page = page;
            // Page rotation is copied now, so rotating the page later stops this request from
            // satisfying newer ones.
            PageRotation = page.Rotate;
            PDFBoundsVisible = pdfBoundsVisible;
            Scale = scale;
            Factory = factory;
            PageView = pageView;
            ProgressID = progressID;
            DimPercent = dimPercent;
            Annotation3DDrawStates = annotation3DDrawStates;

            // Seed 17, then hash = hash*23 + bool hash for each layer in order; with .NET bool
            // hashes of 1 and 0, layers on, off give (17*23+1)*23+0 = 9016, and a page with no
            // layers keeps 17.
            List<bool> layerStates = page.GetOCGroups().Select(ocg => ocg.On).ToList();
            _layerStatesHash = 17;
            for (int i = 0; i < layerStates.Count; i++)
            {
                _layerStatesHash = _layerStatesHash * 23 + layerStates[i].GetHashCode();
            }
        }

        public bool SatisfiesRequest(CanvasCacheBuildRequest request)
        {
            // A request with empty visible bounds on the same page is satisfied whatever its
            // scale, dim, factory or layers.
            if (Page == request.Page && request.PDFBoundsVisible.IsEmpty)
            {
                return true;
            }

            // Otherwise this request's region must contain the other's and every setting listed
            // here must match.
            return Page == request.Page && PDFBoundsVisible.Contains(request.PDFBoundsVisible) &&
                   BBMath.Equals(Scale, request.Scale) && DimPercent == request.DimPercent &&
                   Factory == request.Factory && _layerStatesHash == request._layerStatesHash &&
                   PageRotation == request.PageRotation;
        }
    }
}
