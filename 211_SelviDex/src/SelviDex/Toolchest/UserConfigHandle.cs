using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace SelviDex.Toolchest {
// Left out of the build: repeats IUserConfigHandle, built from toolchest.SequenceConverters.cs.
#if SELVIDEX_DUPLICATE_COPY
public interface IUserConfigHandle {
    Task<ChangeEvent> Changed();
    void Commit(ToolChestConfig ts);
    Task CommitAsync(ToolChestConfig ts);
    ToolChestConfig CurrentState();
    Task<ToolChestConfig> CurrentStateAsync();
}
#endif

/// <summary>
/// Wraps one native reference to the user config object. Every method borrows it through
/// CallWithPointer, and the native object is freed once, when the call counter reaches zero.
/// </summary>
public class UserConfigHandle: IUserConfigHandle, IDisposable {
    protected IntPtr pointer;
    /// <summary>
    /// Set to 1 by the first Destroy, so Dispose, the finalizer and repeated calls give up the
    /// handle's own count only once.
    /// </summary>
    private   int _wasDestroyed = 0;
    /// <summary>
    /// Starts at 1 for the handle itself, and each call in progress adds 1. Whoever brings it to 0
    /// frees the native object: Destroy or the last call to finish.
    /// </summary>
    private   long _callCounter = 1;

    public UserConfigHandle(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~UserConfigHandle() {
        Destroy();
    }
    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_ctoolchest_fn_free_userconfighandle(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_userconfighandle(this.pointer, ref status);
        });
    }
    public void Destroy()
    {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0)
        {
            // While calls are still running the counter stays above 0, and the last of them frees
            // the pointer instead.
            if (Interlocked.Decrement(ref _callCounter) == 0)
            {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose()
    {
        Destroy();
        // The native reference is already given up, so the finalizer has nothing left to do.
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter()
    {
        long count;

        // This is a compare-and-swap loop rather than Interlocked.Increment. A counter that has
        // reached 0 is never raised again, so a freed pointer is never reused.
        do
        {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0)
            {
                throw new ObjectDisposedException(string.Format("'{0}' object has already been destroyed", GetType().Name));
            }
            // Refuse here rather than wrap to a negative count.
            if (count == long.MaxValue)
            {
                throw new OverflowException(string.Format("'{0}' call counter would overflow", GetType().Name));
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter()
    {
        if (Interlocked.Decrement(ref _callCounter) == 0)
        {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action)
    {

        IncrementCallCounter();
        try
        {
            // The clone is taken while the counter is raised, so the pointer cannot be freed
            // between the check and the clone. The callee gets the clone, not this.pointer.
            action(CloneRustArcPtr());
        }
        finally
        {
            DecrementCallCounter();
        }
    }
    internal T CallWithPointer<T>(Func<IntPtr, T> func)
    {

        IncrementCallCounter();
        try
        {
            return func(CloneRustArcPtr());
        }
        finally
        {
            DecrementCallCounter();
        }
    }

    

    /// <summary>
    /// CallWithPointer covers only the creation of the native future. The counter drops again
    /// before the await, so Destroy may run while the task is pending.
    /// </summary>
    public async Task<ChangeEvent> Changed() {
        var returnValue = await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer((thisPtr) => _UniFFILib.uniffi_ctoolchest_fn_method_userconfighandle_changed(thisPtr)),
            // Pass rust future to scaffolding poll function
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_rust_buffer(future, continuation, data),
            // Pass rust future to scaffolding complete function
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_rust_buffer(future, ref status),
            // Pass rust future to scaffolding free function
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_rust_buffer(future),
            // Lift return type or return void.
            (result) => FfiConverterTypeChangeEvent.INSTANCE.Lift(result),
            FfiConverterTypeRustError.INSTANCE
            );
        return returnValue;
    }
    

    
    
    public void Commit(ToolChestConfig ts)
    {
        CallWithPointer((thisPtr) => {
            _UniffiHelpers.RustCallWithError(
                FfiConverterTypeRustError.INSTANCE,
                (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_ctoolchest_fn_method_userconfighandle_commit(
                    thisPtr, FfiConverterTypeToolChestConfig.INSTANCE.Lower(ts), ref _status)
            );
        });
    }
    
    public async Task CommitAsync(ToolChestConfig ts) {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer((thisPtr) => _UniFFILib.uniffi_ctoolchest_fn_method_userconfighandle_commit_async(thisPtr, FfiConverterTypeToolChestConfig.INSTANCE.Lower(ts))),
            // Pass rust future to scaffolding poll function
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_void(future, continuation, data),
            // Pass rust future to scaffolding complete function
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_void(future, ref status),
            // Pass rust future to scaffolding free function
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_void(future),
            FfiConverterTypeRustError.INSTANCE
            );
    }
    

    
    
    public ToolChestConfig CurrentState() {
        return CallWithPointer((thisPtr) => FfiConverterTypeToolChestConfig.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(
                FfiConverterTypeRustError.INSTANCE,
                (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_ctoolchest_fn_method_userconfighandle_current_state(
                    thisPtr, ref _status)
        ))
        );
    }
    
    public async Task<ToolChestConfig> CurrentStateAsync() {
        var returnValue = await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer((thisPtr) => _UniFFILib.uniffi_ctoolchest_fn_method_userconfighandle_current_state_async(thisPtr)),
            // Pass rust future to scaffolding poll function
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_pointer(future, continuation, data),
            // Pass rust future to scaffolding complete function
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_pointer(future, ref status),
            // Pass rust future to scaffolding free function
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_pointer(future),
            // Lift return type or return void.
            (result) => FfiConverterTypeToolChestConfig.INSTANCE.Lift(result),
            FfiConverterTypeRustError.INSTANCE
            );
        return returnValue;
    }
    

    
}



class FfiConverterTypeUserConfigHandle: FfiConverter<UserConfigHandle, IntPtr> {
    public static FfiConverterTypeUserConfigHandle INSTANCE = new FfiConverterTypeUserConfigHandle();

    /// <summary>
    /// Each Lower yields a fresh clone rather than the handle's own pointer.
    /// </summary>
    public override IntPtr Lower(UserConfigHandle value) {
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    /// <summary>
    /// No clone is made here. The new handle takes over the given reference and frees it when
    /// destroyed.
    /// </summary>
    public override UserConfigHandle Lift(IntPtr value) {
        return new UserConfigHandle(value);
    }

    /// <summary>
    /// Pointers travel as 8-byte big-endian integers on every platform, which matches
    /// AllocationSize.
    /// </summary>
    public override UserConfigHandle Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(UserConfigHandle value)
    {
        return 8;
    }

    public override void Write(UserConfigHandle value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}



}
