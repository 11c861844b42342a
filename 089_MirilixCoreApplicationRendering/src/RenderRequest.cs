/*
 * Describes one render job: the page drawing parameters are bundled into a PageRequest, while the
 * request type and cancellation token are kept beside it. Every property reads straight through to
 * PageInfo.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics;

namespace Mirilix.Core.Application.Rendering
{
  public class RenderRequest
  {
    public readonly PageRequest PageInfo;
    /// <summary>
    /// The page caches store and serve only requests whose type is Thumbnail.
    /// </summary>
    public readonly RenderRequestType Type;
    public readonly CancellationToken Token;

    public RenderRequest(Page page, BBRectangleF frame, float scale, float baseScale, float rotation, bool forceRedraw, int progressId, DradeZa.PDFGraphics.DrawParams drawParams, RenderRequestType type, CancellationToken token)
    {
      PageInfo = new PageRequest(page, frame, scale, baseScale, rotation, forceRedraw, progressId, drawParams);
      Type = type;
      Token = token;
    }

    /// <summary>
    /// The caches compare this page with == to find cached thumbnails.
    /// </summary>
    public Page Page
    {
      get { return PageInfo.Page; }
    }

    public WeakReference<Page> PageRef
    {
      get { return PageInfo.PageRef; }
    }

    public Document Document
    {
      get { return PageInfo.Document; }
    }

    public WeakReference<Document> DocRef
    {
      get { return PageInfo.DocRef; }
    }

    public BBRectangleF Frame
    {
      get { return PageInfo.Frame; }
    }

    public float Scale
    {
      get { return PageInfo.Scale; }
    }

    public float BaseScale
    {
      get { return PageInfo.BaseScale; }
    }

    public float Rotation
    {
      get { return PageInfo.Rotation; }
    }

    public bool ForceRedraw
    {
      get { return PageInfo.ForceRedraw; }
    }

    public int ProgressId
    {
      get { return PageInfo.ProgressId; }
    }

    public DradeZa.PDFGraphics.DrawParams DrawParams
    {
      get { return PageInfo.DrawParams; }
    }
  }
}
