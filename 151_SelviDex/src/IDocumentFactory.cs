using System;
using Mirilix.Core.Utilities.Plugin;

namespace SelviDex
{
    /// <summary>
    /// Creates native documents for a plugin and is disposable as a whole.
    /// </summary>
    public interface IDocumentFactory : IDrawingProcessor<NativeDocumentData>, IDisposable
    {
        ANativeDoc CreateNativeDocument(string pFileName, APlugin pPlugin);
    }
}
