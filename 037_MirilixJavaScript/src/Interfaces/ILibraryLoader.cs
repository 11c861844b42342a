using System;

namespace Mirilix.JavaScript.Interfaces
{
    /// <summary>Finds an export of the script engine library and returns its address.</summary>
    public interface ILibraryLoader
    {
        IntPtr getStub(string key, string libraryPath);
    }
}
