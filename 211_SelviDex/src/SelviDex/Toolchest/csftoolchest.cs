/*
 * Wraps two native objects, a tool set and a collection of tool sets, in disposable C# classes
 * whose methods convert arguments with FfiConverter instances, call the matching native function
 * with a cloned handle, and convert the result back. Each wrapper keeps a call counter that starts
 * at 1 for its own reference. Every call raises the counter while it runs, and Destroy drops the
 * initial reference once, so the native free runs when the count reaches zero. The converter
 * classes pass the wrappers as raw 64-bit handles, and the collection's Create and Find return
 * tasks that poll a native future.
 */
#pragma warning disable 8625

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices.ComTypes;
using System.Collections.Generic;
using System.Threading;

namespace SelviDex.Toolchest {
#pragma warning disable 0162
#pragma warning disable 1998

/// <summary>
/// Holds one native tool-set handle. Every public method goes through CallWithPointer, so a call
/// made after the counter has reached zero throws ObjectDisposedException instead of reaching the
/// native function.
/// </summary>
public class ToolSet : IToolSet, IDisposable {
    /// <summary>
    /// The stored handle is passed directly only to the clone and free functions; the native
    /// methods receive a fresh clone per call.
    /// </summary>
    protected IntPtr pointer;
    /// <summary>
    /// A 0/1 flag that the compare-exchange in Destroy sets once, so the initial reference is
    /// released a single time even when Dispose, the finalizer and other threads all call Destroy.
    /// </summary>
    private int _wasDestroyed;
    /// <summary>
    /// Equals 1 for the wrapper's own reference plus one per call in progress; 0 means the handle
    /// has been freed and no further calls are allowed.
    /// </summary>
    private long _callCounter = 1;

    /// <summary>
    /// Takes ownership of a handle already produced by a native constructor or received from native
    /// code; Lift, NewWithTitle and New all build wrappers this way.
    /// </summary>
    public ToolSet(IntPtr pointer) {
        this.pointer = pointer;
    }

    // The callers write "new ToolSet(...)" for what New(...) does.
    public ToolSet(string title, float version, List<ToolSetItemInput> items, string? cloudId, string? baselineScale, bool? doScale)
        : this(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_constructor_toolset_new(
                FfiConverterString.INSTANCE.Lower(title), FfiConverterFloat.INSTANCE.Lower(version),
                FfiConverterSequenceTypeToolSetItemInput.INSTANCE.Lower(items), FfiConverterOptionalString.INSTANCE.Lower(cloudId),
                FfiConverterOptionalString.INSTANCE.Lower(baselineScale), FfiConverterOptionalBoolean.INSTANCE.Lower(doScale), ref _status))) {}

    /// <summary>
    /// Fallback for wrappers that were never disposed; Destroy's flag makes it harmless if Dispose
    /// already ran.
    /// </summary>
    ~ToolSet() {
        Destroy();
    }

    /// <summary>
    /// Runs only when the counter reaches zero, from Destroy or DecrementCallCounter, so an
    /// in-flight call never loses its object.
    /// </summary>
    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            _UniFFILib.uniffi_ctoolchest_fn_free_toolset(this.pointer,
                ref status);
        });

    }

    /// <summary>
    /// Produces an extra native handle to the same object for the duration of one call.
    /// </summary>
    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_toolset(this.pointer,
                ref status);
        });

    }

    // No primary constructor declared for this class.

    public void Destroy() {
        // Trace: counter 1, a call starts (2), Destroy runs (1, no free), the call ends (0, free).
        // A second Destroy sees the flag already set and does nothing.
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0)  {
            // This decrement always matches the initial count of 1 given at creation time.
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        // Destroy is already idempotent; suppressing finalization only skips the finalizer's
        // redundant pass.
        GC.SuppressFinalize(this);
    }

    
    /// <summary>
    /// Compare-exchange loop: if another thread changes the count between the read and the
    /// exchange, the loop rereads and checks again.
    /// </summary>
    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            // Without this check the count could go from 0 to 1, and the matching decrement would
            // call FreeRustArcPtr a second time.
            if (count == 0) {
                throw new ObjectDisposedException(
                    $"'{GetType().Name}' object has already been destroyed"
                );
            }
            // Refuses to wrap the counter past long.MaxValue into a negative value, which would
            // break the zero test.
            if (count == long.MaxValue) {
                throw new OverflowException(
                    $"'{GetType().Name}' call counter would overflow"
                );
            }
        } while (
            Interlocked.CompareExchange(ref _callCounter, count + 1, count)
                != count
        );
    }

    // This decrement pairs with the implicit increment from CloneRustArcPtr(),
    // as well as the initial count.
    private void DecrementCallCounter() {
        // Whichever of Destroy or the last finishing call brings the count to zero performs the
        // single free.
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// The increment comes before the clone so the object cannot be freed while the handle is
    /// copied. The finally restores the count even when the action throws.
    /// </summary>
    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(this.CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    /// <summary>
    /// Same protocol as the Action overload, but returns the function's result after the counter is
    /// restored.
    /// </summary>
    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }
    
    /// <summary>
    /// Getter pattern for the rest of the class: the native return value is lifted with the
    /// converter for the declared type, and null comes back when the native side reports no value.
    /// </summary>
    public string? BaselineScale() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterOptionalString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_baseline_scale(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    public string? CloudId() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterOptionalString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_cloud_id(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// The result is lifted as an unsigned 8-bit value, so the reported count ranges from 0 to 255.
    /// </summary>
    public byte Count() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterUInt8.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_count(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    public bool? DoScale() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterOptionalBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_do_scale(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// The position is lowered as an unsigned 32-bit value, and the native call returns the item it
    /// created.
    /// </summary>
    public ToolSetItem InsertTool(uint at, ToolSetItemInput input) {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterTypeToolSetItem.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_insert_tool(
                        thisPtr,FfiConverterUInt32.INSTANCE.Lower(at), 
                        FfiConverterTypeToolSetItemInput.INSTANCE.Lower(input), 
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// Lifts the native sequence into a new List on each call, so changes to the returned list do
    /// not affect the tool set.
    /// </summary>
    public List<ToolSetItem> Items() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterSequenceTypeToolSetItem.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_items(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    public ToolSetItem PushTool(ToolSetItemInput input) {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterTypeToolSetItem.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_push_tool(
                        thisPtr,
                        FfiConverterTypeToolSetItemInput.INSTANCE.Lower(input), 
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// Uses the Action overload of CallWithPointer because the native call returns nothing.
    /// </summary>
    public void RemoveTool(DocumentId id) {
        CallWithPointer(thisPtr =>
                    _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_remove_tool(
                        thisPtr,
                        FfiConverterTypeDocumentId.INSTANCE.Lower(id), 
                        ref _status)
                    )
            ); 
    }

            /// <summary>
            /// Passes the item's DocumentId and its target position, lowered as uint, to the native
            /// reorder call.
            /// </summary>
            public void ReorderTool(DocumentId id, uint to) {
                CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_toolset_reorder_tool(
                thisPtr,
                FfiConverterTypeDocumentId.INSTANCE.Lower(id),FfiConverterUInt32.INSTANCE.Lower(to), 
                ref _status)
            )
            );
            }
        
    /// <summary>
    /// Goes through the optional-string converter, so passing null is accepted.
    /// </summary>
    public void SetBaselineScale(string? scale) {
        CallWithPointer(thisPtr =>
                    _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_set_baseline_scale(
                        thisPtr,
                        FfiConverterOptionalString.INSTANCE.Lower(scale), 
                        ref _status)
                    )
            ); 
    }

            /// <summary>
            /// Takes a non-nullable bool, although DoScale returns bool?; this setter cannot
            /// restore the unset state.
            /// </summary>
            public void SetDoScale(bool doScale) {
                CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_toolset_set_do_scale(
                thisPtr,
                FfiConverterBoolean.INSTANCE.Lower(doScale), 
                ref _status)
            )
            );
            }
        
    /// <summary>
    /// Lowers a non-optional string, unlike SetBaselineScale, so the title is always given a value.
    /// </summary>
    public void SetTitle(string value) {
        CallWithPointer(thisPtr =>
                    _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_set_title(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(value), 
                        ref _status)
                    )
            ); 
    }
    public string Title() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_title(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// Returns the native side's text rendering of the whole tool set.
    /// </summary>
    public string ToDebugString() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_to_debug_string(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// Lifted through the float converter, matching how the constructors lower the version.
    /// </summary>
    public float Version() {
        return
                CallWithPointer(thisPtr =>
                    FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_ctoolchest_fn_method_toolset_version(
                        thisPtr,
                        ref _status)
                    ))
            );
    }
    /// <summary>
    /// Builds a tool set from a title alone; the other fields are left to the native constructor.
    /// </summary>
    public static ToolSet NewWithTitle(string title) {
        return new ToolSet(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_constructor_toolset_new_with_title(
        FfiConverterString.INSTANCE.Lower(title), 
        ref _status)));
    }
        
    /// <summary>
    /// Sends the same six lowered arguments as the public constructor, in the same order.
    /// </summary>
    public static ToolSet New(string title, float version, List<ToolSetItemInput> items, string? cloudId, string? baselineScale, bool? doScale) {
        return new ToolSet(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_constructor_toolset_new(
        FfiConverterString.INSTANCE.Lower(title),FfiConverterFloat.INSTANCE.Lower(version),FfiConverterSequenceTypeToolSetItemInput.INSTANCE.Lower(items),FfiConverterOptionalString.INSTANCE.Lower(cloudId),FfiConverterOptionalString.INSTANCE.Lower(baselineScale),FfiConverterOptionalBoolean.INSTANCE.Lower(doScale), 
        ref _status)));
    }
        
}

/// <summary>
/// Carries ToolSet across the boundary as a raw handle: lowering hands out a cloned reference, and
/// lifting wraps a received handle in a new owning instance.
/// </summary>
class FfiConverterTypeToolSet: FfiConverter<ToolSet, IntPtr> {
    public static FfiConverterTypeToolSet INSTANCE = new FfiConverterTypeToolSet();

    public override IntPtr Lower(ToolSet value)
    {
        // Returns the clone from CallWithPointer. The counter is already restored when Lower
        // returns, so the wrapper keeps its own reference and the clone belongs to the receiver.
        return value.CallWithPointer(thisPtr => thisPtr);
    }
    
    public override ToolSet Lift(IntPtr value)
    {
        return new ToolSet(value);
    }

    public override ToolSet Read(BigEndianStream stream)
    {
        // Reads a 64-bit value from the stream. Lift then wraps it in a fresh ToolSet whose
        // counter starts at 1.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolSet value)
    {
        // Eight bytes, matching the single WriteLong in Write.
        return 8;
    }

    public override void Write(ToolSet value, BigEndianStream stream)
    {
        // Writes the cloned handle as a 64-bit value, the same layout that Read expects.
        stream.WriteLong(Lower(value).ToInt64());
    }
}




/// <summary>
/// Uses the same counter, flag and clone-per-call protocol as ToolSet, around a native collection
/// handle; its two methods are asynchronous.
/// </summary>
public class ToolSetCollection : IToolSetCollection, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed;
    private long _callCounter = 1;

    public ToolSetCollection(IntPtr pointer) {
        this.pointer = pointer;
    }

    /// <summary>
    /// Finalizer fallback, made harmless after Dispose by the _wasDestroyed flag in Destroy.
    /// </summary>
    ~ToolSetCollection() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            _UniFFILib.uniffi_ctoolchest_fn_free_toolsetcollection(this.pointer,
                ref status);
        });

    }

    /// <summary>
    /// Gives each native method its own handle to the collection.
    /// </summary>
    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_toolsetcollection(this.pointer,
                ref status);
        });

    }

    // No primary constructor declared for this class.

    public void Destroy() {
        // The single release of the initial reference. Any call still running frees the handle on
        // its own final decrement.
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0)  {
            // This decrement always matches the initial count of 1 given at creation time.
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
    /// Same retry loop as ToolSet: it rejects a count of 0 or long.MaxValue before raising the
    /// count by one.
    /// </summary>
    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0) {
                throw new ObjectDisposedException(
                    $"'{GetType().Name}' object has already been destroyed"
                );
            }
            if (count == long.MaxValue) {
                throw new OverflowException(
                    $"'{GetType().Name}' call counter would overflow"
                );
            }
        } while (
            Interlocked.CompareExchange(ref _callCounter, count + 1, count)
                != count
        );
    }

    // This decrement pairs with the implicit increment from CloneRustArcPtr(),
    // as well as the initial count.
    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// Keeps the collection alive only while the native call starts; the async methods await the
    /// future afterwards, outside this guard.
    /// </summary>
    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(this.CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }
    
    /// <summary>
    /// CallWithPointer runs synchronously and returns a native future, so the counter is restored
    /// before the await. The result is then polled, completed and freed with the pointer-returning
    /// functions and lifted into a ToolSetHandle. Passing null for initial goes through the
    /// optional ToolSet converter.
    /// </summary>
    public async Task<ToolSetHandle> Create(DocumentId id, ToolSet? initial) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_toolsetcollection_create(
                thisPtr,FfiConverterTypeDocumentId.INSTANCE.Lower(id),FfiConverterOptionalTypeToolSet.INSTANCE.Lower(initial))),
            (future, continuation, data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_pointer(future, continuation, data),
                _UniFFILib.ffi_ctoolchest_rust_future_complete_pointer,
                _UniFFILib.ffi_ctoolchest_rust_future_free_pointer,
            FfiConverterTypeToolSetHandle.INSTANCE.Lift,
            FfiConverterTypeRustError.INSTANCE);
    }
    /// <summary>
    /// Same flow as Create, but it uses the buffer-returning poll, complete and free functions and
    /// lifts an optional handle, so a missing document gives null. Errors go through
    /// FfiConverterTypeRustError in both methods.
    /// </summary>
    public async Task<ToolSetHandle?> Find(DocumentId id) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_toolsetcollection_find(
                thisPtr,FfiConverterTypeDocumentId.INSTANCE.Lower(id))),
            (future, continuation, data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_rust_buffer(future, continuation, data),
                _UniFFILib.ffi_ctoolchest_rust_future_complete_rust_buffer,
                _UniFFILib.ffi_ctoolchest_rust_future_free_rust_buffer,
            FfiConverterOptionalTypeToolSetHandle.INSTANCE.Lift,
            FfiConverterTypeRustError.INSTANCE);
    }
}

/// <summary>
/// Same handle layout as the ToolSet converter: 8 bytes, with a cloned reference on Lower and a new
/// owning wrapper on Lift.
/// </summary>
class FfiConverterTypeToolSetCollection: FfiConverter<ToolSetCollection, IntPtr> {
    public static FfiConverterTypeToolSetCollection INSTANCE = new FfiConverterTypeToolSetCollection();

    public override IntPtr Lower(ToolSetCollection value)
    {
        // Returns a cloned handle; the collection's own reference and counter are unchanged once
        // this returns.
        return value.CallWithPointer(thisPtr => thisPtr);
    }
    
    public override ToolSetCollection Lift(IntPtr value)
    {
        return new ToolSetCollection(value);
    }

    public override ToolSetCollection Read(BigEndianStream stream)
    {
        // Each read creates a separate wrapper with its own counter.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolSetCollection value)
    {
        // The 8 bytes match the single WriteLong in Write.
        return 8;
    }

    public override void Write(ToolSetCollection value, BigEndianStream stream)
    {
        stream.WriteLong(Lower(value).ToInt64());
    }
}




#pragma warning restore 0162
#pragma warning restore 1998
}
