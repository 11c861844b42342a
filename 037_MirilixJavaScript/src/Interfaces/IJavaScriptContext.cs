using System;

namespace Mirilix.JavaScript.Interfaces
{
    public delegate void JSWatchFunctionHandler(IntPtr fun, bool pBefore);

    public interface IJavaScriptObject
    {
        IntPtr Ptr { get; }
    }

    public interface IJavaScriptContext
    {
        IntPtr Ptr { get; }
        IJavaScriptRuntime Runtime { get; }
        IJavaScriptObject GlobalObject { get; }
        void Destroy();
        void WatchFunction(IntPtr fun, JSWatchFunctionHandler watcher);
        bool FunctionCalled(IntPtr fun, bool pBefore);
    }
}
