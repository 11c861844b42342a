/*
 * Wraps the framework SafeFileHandle and SafeRegistryHandle behind interfaces that each expose the
 * framework instance; the file handle interface adds Initialize overloads and members for state,
 * closing and invalidation.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace Mirilix.Brewery
{
  public interface ISafeFileHandle
  {
    void Initialize( SafeFileHandle safeFileHandle );
    void Initialize( IntPtr preexistingHandle, Boolean ownsHandle );

    Boolean IsClosed {get;}
    Boolean IsInvalid {get;}
    SafeFileHandle SafeFileHandleInstance {get;}

    void Close();
    void SetHandleAsInvalid();
  }
  public interface ISafeRegistryHandle
  {
    SafeRegistryHandle SafeRegistryHandleInstance {get;}
  }
}
