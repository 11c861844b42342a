/*
 * Creates a native document for a file name and plugin. It is also a disposable drawing processor
 * of NativeDocumentData.
 */
using System;
using Mirilix.Core.Utilities.Plugin;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IDocumentFactory : IDrawingProcessor<NativeDocumentData>, IDisposable
	{
		ANativeDoc CreateNativeDocument(string pFileName, APlugin pPlugin);
	}
#pragma warning restore CS1591
}
