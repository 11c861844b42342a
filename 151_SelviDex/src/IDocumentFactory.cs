using System;
using Mirilix.Windows.Utilities.Plugin; // IDrawingProcessor and its NativeDocumentData stand here (044), where the implementers (157, 185, 247) name them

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
