/*
 * Defines the request types a render service queues. Each derives from a cancellable base whose
 * token can be chained with outside tokens, and adds a tag, a request type, a pause event and a
 * blocker. Single requests carry the graphics, surface and drawing parameters for one page or
 * annotation, batch requests wrap several page requests, and action requests carry arbitrary work.
 * TaskRequest pairs a running task with its request, and the response types pair requests with
 * their DrawResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering
{
  public struct TaskRequest
  {
    public readonly Task RenderTask;
    public readonly BaseRenderRequest Request;

    public TaskRequest(Task task, BaseRenderRequest req)
    {
      RenderTask = task;
      Request = req;
    }
  }

  public class CancellableRenderRequest
  {
    /// <summary>
    /// Stack of token sources with the current one on top. Each merge pushes a source linked to the
    /// previous top, so cancelling an earlier source or a merged token also cancels the current
    /// token.
    /// </summary>
    Stack<CancellationTokenSource> _tokenSources;

    private CancellationTokenSource GetCurrentTokenSource()
    {
      lock (_tokenSources)
      {
        return _tokenSources.Any() ? _tokenSources.Peek() : null;
      }
    }

    /// <summary>
    /// Falls back to CancellationToken.None once CompleteRequest has emptied the stack.
    /// </summary>
    public CancellationToken CancellationToken => GetCurrentTokenSource()?.Token ?? CancellationToken.None;

    protected CancellableRenderRequest()
    {
      _tokenSources = new Stack<CancellationTokenSource>();
      _tokenSources.Push(new CancellationTokenSource());
    }

    public void MergeCancellationToken(CancellationToken otherToken)
    {
      lock (_tokenSources)
      {
        // The new linked source becomes current and observes both the previous token and
        // otherToken.
        _tokenSources.Push(CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, otherToken));
      }
    }

    public void Cancel()
    {
      lock (_tokenSources)
      {
        // GetCurrentTokenSource takes the same lock again, which Monitor allows on the owning
        // thread. Only the top source is cancelled; sources lower in the stack stay uncancelled.
        var currentTokenSource = GetCurrentTokenSource();
        if (currentTokenSource != null && !currentTokenSource.IsCancellationRequested)
          currentTokenSource.Cancel();
      }
    }

    public void CompleteRequest()
    {
      lock (_tokenSources)
      {
        // Disposes every source, linked ones included. Afterwards the token is None and Cancel
        // does nothing until a later merge pushes a new source.
        while (_tokenSources.Any())
        {
          _tokenSources.Pop().Dispose();
        }
      }
    }
  }

  public abstract class BaseRenderRequest : CancellableRenderRequest
  {
    public object Tag;
    public RenderRequestType RequestType = RenderRequestType.DocumentView;
    /// <summary>
    /// Starts unsignaled.
    /// </summary>
    public ManualResetEvent PauseEvent = new ManualResetEvent(false);
    /// <summary>
    /// Set by the render service while a more urgent request waits, so this one yields to it.
    /// </summary>
    public BooleanBlocker Blocker = new BooleanBlocker();
  }

  public abstract class SingleRenderServiceRequest : BaseRenderRequest
  {
    public APDFGraphics Graphics;
    public IRenderSurface RenderSurface;
    public DrawParams DrawParams;
    public BBRectangleF ClipRect = BBRectangleF.Empty;
    public float Scale = 1f;
    public float BaseScale = 1f;
    public BBPointF ScreenOffset = BBPointF.Empty;
    public int ProgressID = -1;
  }

  public class RenderServiceRequest : SingleRenderServiceRequest
  {
    public Page Page;

    public Action<bool> InProgressCallback;

    /// <summary>
    /// Throws if Page has not been set.
    /// </summary>
    public Document Document => Page.Document;
  }

  public class AnnotationRenderServiceRequest : SingleRenderServiceRequest
  {
    public Annotation Annotation;

    /// <summary>
    /// Both properties dereference Annotation, so they throw while it is unset.
    /// </summary>
    public Page Page => Annotation.Page;

    public Document Document => Annotation.Document;
  }

  public class BatchRenderServiceRequest : BaseRenderRequest
  {
    /// <summary>
    /// Holds the sequence as given, so a lazy enumerable is evaluated each time it is enumerated.
    /// </summary>
    public readonly IEnumerable<RenderServiceRequest> RenderRequests;

    public BatchRenderServiceRequest(IEnumerable<RenderServiceRequest> requests)
    {
      RenderRequests = requests;
    }
  }

  public class RenderServiceResponse
  {
    public readonly RenderServiceRequest Request;
    public readonly DrawResult Result;

    public RenderServiceResponse(RenderServiceRequest request, DrawResult result)
    {
      Request = request;
      Result = result;
    }
  }

  public class BatchRenderServiceResponse
  {
    public readonly BatchRenderServiceRequest Request;
    public readonly IEnumerable<RenderServiceResponse> Responses;

    public BatchRenderServiceResponse(BatchRenderServiceRequest originalRequest, IEnumerable<RenderServiceResponse> responses)
    {
      Request = originalRequest;
      Responses = responses;
    }
  }

  public class ActionRequest : BaseRenderRequest
  {
    public Action Action { get; }

    public ActionRequest(Action action, RenderRequestType requestType = RenderRequestType.Markups)
    {
      Action = action;
      // Action requests default to the Markups type, unlike the base default of DocumentView.
      RequestType = requestType;
    }
  }
}
