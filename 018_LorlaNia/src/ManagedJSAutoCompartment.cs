/*
 * Holds a JSAutoCompartment in an 8-byte native block, passing the block to Module1.jh together
 * with a context and a target object. Disposing, or finalizing, passes it to Module1.ji, then
 * frees the block and nulls the pointer, so a later release does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;  //for HandleProcessCorruptedStateExceptions

namespace LorlaNia
{
  public class ManagedJSAutoCompartment : IDisposable
  {
    /// <summary>
    /// This field is null when the allocation failed or after a release, and every release path
    /// checks for null before it touches the pointer.
    /// </summary>
    private unsafe JSAutoCompartment* jsAutoCompartment;

    public unsafe ManagedJSAutoCompartment(IntPtr pContext, IntPtr pTarget)
    {
      {
        JSAutoCompartment* __nativeThis = (JSAutoCompartment*)Module1.@new(8U);
        var __allocMem = (__nativeThis);
        // The flag starts true, so if Module1.jh throws, the finally block frees the block; it is
        // cleared only after the pointer has been stored.
        var __exceptionOccurred = true;
        try
        {
          JSAutoCompartment* nativeValueToReturn;
          if (((JSAutoCompartment*)__allocMem) != null) {
            nativeValueToReturn = Module1.jh((JSAutoCompartment*)__allocMem, ((JSContext*)pContext.ToPointer()), ((JSObject*)pTarget.ToPointer()));
            __exceptionOccurred = false;
          }
          else
          {
            // When the allocation comes back null, a null pointer is stored, so a later release
            // skips the native calls.
            nativeValueToReturn = (JSAutoCompartment*)0;
            __exceptionOccurred = false;
          }

          jsAutoCompartment = nativeValueToReturn;
        }
        finally
        {
          if (__exceptionOccurred)
          {
            Module1.delete((JSAutoCompartment*)__allocMem);
          }
        }
      }
    }

    private unsafe void __Finalize() {
        JSAutoCompartment* __nativeThis = jsAutoCompartment;
        if (__nativeThis != null) {
        {
          {
            var __native = ((JSAutoCompartment*)__nativeThis);
            Module1.ji((JSAutoCompartment*)__native);
            Module1.delete((JSAutoCompartment*)__native);
          }
          jsAutoCompartment = ((JSAutoCompartment*)0);
        }
        }
    }

    /// <summary>
    /// This is the finalizer path; it runs the same ji, delete and null-out steps as Dispose(true).
    /// </summary>
    private unsafe void __Finalize2() {
        JSAutoCompartment* __nativeThis = jsAutoCompartment;
        if (__nativeThis != null) {
        {
          {
            var __native = ((JSAutoCompartment*)__nativeThis);
            Module1.ji((JSAutoCompartment*)__native);
            Module1.delete((JSAutoCompartment*)__native);
          }
          jsAutoCompartment = ((JSAutoCompartment*)0);
        }
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing)
        {
            JSAutoCompartment* __nativeThis = jsAutoCompartment;
            if (__nativeThis != null) {
            {
              {
                var __native = ((JSAutoCompartment*)__nativeThis);
                Module1.ji((JSAutoCompartment*)__native);
                Module1.delete((JSAutoCompartment*)__native);
              }
              jsAutoCompartment = ((JSAutoCompartment*)0);
            }
            }
        }
        else
        {
          __Finalize2();
          
        }
    }

    ~ManagedJSAutoCompartment() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      // This stops the finalizer from running after an explicit Dispose, which has already
      // released the block and cleared the pointer.
      GC.SuppressFinalize(this);
    }
}//class
}//namespace
