/*
 * Wraps a pointer to a native Rust Arc object and exposes its methods, using a reference count
 * that keeps the pointer alive while calls are running. The handle holds one count from
 * construction, and each call through CallWithPointer adds one for as long as it runs. Destroy,
 * Dispose or the finalizer give up the handle's own count at most once, and whichever decrement
 * reaches zero frees the native object. Synchronous methods run the native call inside
 * CallWithPointer, while the async ones use it only to start a native future that is then polled,
 * completed and freed. The converter at the end moves handles across the boundary as pointers or
 * as 8-byte big-endian values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SelviDex.Toolchest {
public class ToolSetHandle: IToolSetHandle, 
    IDisposable {
    protected IntPtr pointer;
    /// <summary>
    /// Set to 1 by the first Destroy, so the handle's own count is released only once however many
    /// times Destroy, Dispose or the finalizer run.
    /// </summary>
    int _wasDestroyed = 0;
    /// <summary>
    /// Starts at 1 for the handle's own reference; zero means the native object has been freed and
    /// no further calls are allowed.
    /// </summary>
    long _callCounter = 1;

    public ToolSetHandle(IntPtr pointer) {
             this.pointer = pointer;
        }

        ~ToolSetHandle() {
            Destroy();
    }

    
    
    

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
_UniFFILib.uniffi_ctoolchest_fn_free_toolsethandle(this.pointer, ref status);
});
    }
    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
return _UniFFILib.uniffi_ctoolchest_fn_clone_toolsethandle(this.pointer, ref status);
});
    }
    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            // If a call is in progress the count stays above zero here, for example 2 becomes 1,
            // and the freeing then happens in that call's DecrementCallCounter instead.
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }
    

    
    /// <summary>
    /// Compare-and-swap loop: the read value is replaced by count + 1 only if no other thread
    /// changed it in between, so an increment can never follow a final decrement that already
    /// reached zero.
    /// </summary>
    private void IncrementCallCounter() {
        // Make sure we're still alive before incrementing
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0) {
                throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (count == long.MaxValue) {
                throw new OverflowException($"'{GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(System.Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            // The callee receives a clone from CloneRustArcPtr, not the stored pointer; the
            // finally block runs even when the action throws, so the count taken above is always
            // given back.
            action(CloneRustArcPtr());
        }
        finally {
            DecrementCallCounter();
        }
    }
    internal T CallWithPointer<T>(System.Func<IntPtr,T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        }
        finally {
            DecrementCallCounter();
        }
    }
    
    public async Task<ChangeEvent>Changed() {
        // CallWithPointer guards only the creation of the native future; polling and completion
        // run afterwards outside the counted section, and the buffer result is lifted into a
        // ChangeEvent.
        return await _UniFFIAsync.UniffiRustCallAsync(
 rustFuture: CallWithPointer((thisPtr) => _UniFFILib.uniffi_ctoolchest_fn_method_toolsethandle_changed(
        thisPtr
        )),
        pollFunc: (future, callback, continuation) => { _UniFFILib.ffi_ctoolchest_rust_future_poll_rust_buffer(future, callback, continuation); },
        completeFunc: (IntPtr future, ref UniffiRustCallStatus status) => { return _UniFFILib.ffi_ctoolchest_rust_future_complete_rust_buffer(future, ref status); },
        freeFunc: (future) => { _UniFFILib.ffi_ctoolchest_rust_future_free_rust_buffer(future); },
        liftFunc: (result) => FfiConverterTypeChangeEvent.INSTANCE.Lift(result),
        errorHandler: FfiConverterTypeRustError.INSTANCE
  );
    }
    
        
    public void Commit(ToolSet ts) {
        CallWithPointer((thisPtr) => {
            // Errors reported through the call status are turned into exceptions by
            // FfiConverterTypeRustError.
            _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsethandle_commit(
        thisPtr, FfiConverterTypeToolSet.INSTANCE.Lower(ts), ref _status)
    );
        });
    }
    
    public async Task CommitAsync(ToolSet ts) {
        await _UniFFIAsync.UniffiRustCallAsync(
 rustFuture: CallWithPointer((thisPtr) => _UniFFILib.uniffi_ctoolchest_fn_method_toolsethandle_commit_async(
        thisPtr,FfiConverterTypeToolSet.INSTANCE.Lower(ts)
        )),
        pollFunc: (future, callback, continuation) => { _UniFFILib.ffi_ctoolchest_rust_future_poll_void(future, callback, continuation); },
        completeFunc: (IntPtr future, ref UniffiRustCallStatus status) => { _UniFFILib.ffi_ctoolchest_rust_future_complete_void(future, ref status); },
        freeFunc: (future) => { _UniFFILib.ffi_ctoolchest_rust_future_free_void(future); },
        errorHandler: FfiConverterTypeRustError.INSTANCE
  );
    }
    
        
    public ToolSet CurrentState() {
        return CallWithPointer((thisPtr) => FfiConverterTypeToolSet.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsethandle_current_state(
        thisPtr, ref _status)
    )));
    }
    
    public async Task<ToolSet>CurrentStateAsync() {
        return await _UniFFIAsync.UniffiRustCallAsync(
 rustFuture: CallWithPointer((thisPtr) => _UniFFILib.uniffi_ctoolchest_fn_method_toolsethandle_current_state_async(
        thisPtr
        )),
        pollFunc: (future, callback, continuation) => { _UniFFILib.ffi_ctoolchest_rust_future_poll_pointer(future, callback, continuation); },
        completeFunc: (IntPtr future, ref UniffiRustCallStatus status) => { return _UniFFILib.ffi_ctoolchest_rust_future_complete_pointer(future, ref status); },
        freeFunc: (future) => { _UniFFILib.ffi_ctoolchest_rust_future_free_pointer(future); },
        liftFunc: (result) => FfiConverterTypeToolSet.INSTANCE.Lift(result),
        errorHandler: FfiConverterTypeRustError.INSTANCE
  );
    }
    
}

class FfiConverterTypeToolSetHandle: FfiConverter<ToolSetHandle, IntPtr> {
    public static FfiConverterTypeToolSetHandle INSTANCE = new FfiConverterTypeToolSetHandle();

    public override IntPtr Lower(ToolSetHandle value) {
        // Returns a cloned pointer taken while the handle is alive, and throws
        // ObjectDisposedException if the handle has already been destroyed.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override ToolSetHandle Lift(IntPtr value) {
        // The new handle takes the pointer as its own reference, starting with a call count of 1.
        return new ToolSetHandle(value);
    }

    public override ToolSetHandle Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolSetHandle value) {
        // A pointer is always written as a 64-bit long, so the size is 8 bytes on any platform.
        return 8;
    }

    public override void Write(ToolSetHandle value, BigEndianStream stream) {
        stream.WriteLong(
            Lower(value).ToInt64()
        );
    }
}
}
