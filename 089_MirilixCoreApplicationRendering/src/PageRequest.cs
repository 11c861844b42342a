/*
 * Carries page render jobs and their results. A BatchRenderRequest groups PageRequest items under
 * one cancellation source, and a BatchRenderResponse pairs that request with the PageResponse
 * bitmaps produced for it. Each PageRequest holds its page and document only through weak
 * references, so a queued job does not keep them alive, and readers must handle Page and Document
 * returning null once they are collected. Cancellation records who cancelled, so a consumer can
 * tell a requester's own cancel from one issued by someone else.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering
{
  using System.Collections.Generic;

  public class BatchRenderRequest : IDisposable
  {
    readonly object _requester;
    readonly CancellationTokenSource _tokenSource;

    /// <summary>
    /// Identity of whoever called Cancel first, compared by reference against the requester.
    /// </summary>
    object _canceller = null;

    public readonly IEnumerable<PageRequest> Requests;
    public readonly RenderRequestType Type;

    public BatchRenderRequest(object requester, IEnumerable<PageRequest> requests, RenderRequestType type)
    {
      _requester = requester;
      _tokenSource = new CancellationTokenSource();
      Requests = requests;
      Type = type;
    }

    public CancellationToken Token
    {
      get { return _tokenSource.Token; }
    }

    /// <summary>
    /// Reference comparison, so this is true only when Cancel received the same instance that was
    /// passed to the constructor.
    /// </summary>
    public bool WasCancelledByRequester
    {
      get { return _canceller == _requester; }
    }

    public void Cancel(object canceller)
    {
      // Only the first cancel counts; later calls leave the recorded canceller unchanged.
      if (!_tokenSource.IsCancellationRequested)
      {
        _canceller = canceller;
        _tokenSource?.Cancel();
      }
    }

    /// <inheritdoc />
    public void Dispose()
    {
      _tokenSource?.Dispose();
    }
  }

  public class BatchRenderResponse
  {
    public readonly BatchRenderRequest Request;
    public readonly IEnumerable<PageResponse> Responses;

    public BatchRenderResponse(BatchRenderRequest originalRequest, IEnumerable<PageResponse> responses)
    {
      Request = originalRequest;
      Responses = responses;
    }
  }

  public class PageRequest
  {
    public readonly WeakReference<Page> PageRef;
    public readonly WeakReference<Document> DocRef;
    public readonly BBRectangleF Frame;
    public readonly float Scale;
    public readonly float BaseScale;
    public readonly float Rotation;
    public readonly bool ForceRedraw;
    public readonly int ProgressId;
    public readonly DrawParams DrawParams;

    public PageRequest(Page page, BBRectangleF frame, float scale, float baseScale, float rotation, bool forceRedraw, int progressId, DrawParams drawParams)
    {
      PageRef = new WeakReference<Page>(page);
      // The document is read from page.Document at construction, so a null page throws here.
      DocRef = new WeakReference<Document>(page.Document);
      Frame = frame;
      Scale = scale;
      BaseScale = baseScale;
      Rotation = rotation;
      ForceRedraw = forceRedraw;
      ProgressId = progressId;
      DrawParams = drawParams;
    }

    public Page Page
    {
      get
      {
        Page p;
        // Returns null once the page has been garbage collected; the document reference behaves
        // the same way.
        if (!PageRef.TryGetTarget(out p))
          return null;
        return p;
      }
    }

    public Document Document
    {
      get
      {
        Document d;
        if (!DocRef.TryGetTarget(out d))
          return null;
        return d;
      }
    }
  }

  public class PageResponse
  {
    public readonly PageRequest Request;
    public readonly IRenderableBitmap Bitmap;

    public PageResponse(PageRequest request, IRenderableBitmap bitmap)
    {
      Request = request;
      Bitmap = bitmap;
    }
  }
}
