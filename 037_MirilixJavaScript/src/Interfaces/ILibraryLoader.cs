// Written for the build: the Mirilix.JavaScript.Interfaces types stand nowhere in the tree.
// Only what the callers use (037's engine, 034's script context, 101's factory).
using System;

namespace Mirilix.JavaScript.Interfaces
{
    /// <summary>Finds an export of the script engine library and returns its address.</summary>
    public interface ILibraryLoader
    {
        IntPtr getStub(string key, string libraryPath);
    }
}
