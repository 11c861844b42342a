// Stand-in for the DirectShow COM interfaces and classes (strmif.h, control.h, qedit.h of the
// Windows SDK) that 194's DirectShowCamera calls: plain declarations with only the members it
// calls, no COM behind them. DirectShowCamera reaches them only once a device was enumerated,
// which the stand-in DirectShowDevice never reports here. (IAMCameraControl takes 194's own
// CameraControlProperty/CameraControlFlags, so it is declared beside them in 194.)
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Utilities.DirectShow
{
    public interface IBaseFilter
    {
    }

    public interface IMediaSample
    {
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter pFilter, string pName);

        int RemoveFilter(IBaseFilter pFilter);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);

        int FindInterface(Guid pCategory, Guid pType, IBaseFilter pbf, Guid riid, out object ppint);

        int RenderStream(Guid pCategory, Guid pType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
    }

    public interface IMediaControl
    {
        int Run();

        int StopWhenReady();
    }

    public interface IVideoWindow
    {
        int put_WindowStyle(WindowStyle WindowStyle);

        int put_Visible(OABool Visible);

        int put_Owner(IntPtr Owner);

        int SetWindowPosition(int Left, int Top, int Width, int Height);
    }

    public interface ISampleGrabberCB
    {
        int SampleCB(double SampleTime, IMediaSample pSample);

        int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType pType);

        int GetConnectedMediaType(AMMediaType pType);

        int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback);
    }

    [Guid("C6E13340-30AC-11d0-A18C-00A0C9118956")]
    public interface IAMStreamConfig
    {
        int SetFormat(AMMediaType pmt);

        int GetNumberOfCapabilities(out int piCount, out int piSize);

        int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC);
    }

    /// <summary>CLSID_FilterGraph (the filter graph manager).</summary>
    public class FilterGraph
    {
    }

    /// <summary>CLSID_CaptureGraphBuilder2.</summary>
    public class CaptureGraphBuilder2
    {
    }

    /// <summary>CLSID_SampleGrabber.</summary>
    public class SampleGrabber
    {
    }
}
