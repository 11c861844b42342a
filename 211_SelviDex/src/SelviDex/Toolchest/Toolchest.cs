/*
 * Wraps native Rust objects and one callback interface in C# classes. SharePolicyImpl,
 * ToolChestConfig, ToolResource and ToolResourceInput each hold a native pointer plus a call
 * counter. Their native method calls go through CallWithPointer, which pins the object, hands the
 * call a cloned pointer and then unpins it; the last release frees the native pointer. The
 * FfiConverterType classes turn these objects into pointers and back, and serialize them as 8-byte
 * values. SharePolicy also goes the other way: C# implementations are stored in a
 * ConcurrentHandleMap under integer handles and are reached from Rust through a vtable of static
 * callbacks that Register installs.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace SelviDex.Toolchest{

/// <summary>
/// A SharePolicy backed by a native pointer, produced when FfiConverterTypeSharePolicy lifts a
/// pointer that came from native code.
/// </summary>
public class SharePolicyImpl: SharePolicy, IDisposable {
    protected IntPtr pointer;
    /// <summary>
    /// Stays 0 until Destroy first runs, then becomes 1, so the object's own reference is released
    /// at most once.
    /// </summary>
    private int _wasDestroyed;
    /// <summary>
    /// Starts at 1 for the object's own reference, and each call in flight adds 1. For example, the
    /// counter is 1 when idle, 2 during a call, and 0 after Destroy with no calls running, and
    /// reaching 0 frees the pointer.
    /// </summary>
    private long _callCounter = 1;

    public SharePolicyImpl(IntPtr pointer) {
        this.pointer = pointer;
    }

    /// <summary>
    /// The finalizer only does work if Dispose was never called, because Dispose suppresses
    /// finalization.
    /// </summary>
    ~SharePolicyImpl() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_sharepolicy(this.pointer, ref status));
    }

    /// <summary>
    /// Produces a second native reference to the same object for a callee to consume, so this
    /// wrapper's own pointer stays valid after the call.
    /// </summary>
    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_sharepolicy(this.pointer, ref status));
    }

    public void Destroy()
    {
        // The compare-exchange lets only the first of several repeated or concurrent Destroy calls
        // drop the own reference; the later ones do nothing.
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            // If a call is still running, the counter drops only to the number of calls, for
            // example from 2 to 1. The finishing call's DecrementCallCounter then reaches 0 and
            // frees the pointer.
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose()
    {
        Destroy();
        // A finalizer run would only call Destroy again, which the flag already makes a no-op, so
        // finalization is skipped.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A compare-and-swap loop reads the counter and refuses to go on at 0 or at long.MaxValue. It
    /// retries when another thread changed the counter between the read and the swap, so it never
    /// raises a count that has already reached 0.
    /// </summary>
    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            // A count of 0 means the own reference was released and no calls remain, so the
            // pointer may already be freed.
            if (count == 0L) {
                throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
            }
            if (count == long.MaxValue) {
                throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// Keeps the native object alive while the action runs. The action receives a fresh clone whose
    /// ownership passes to the native function it calls.
    /// </summary>
    internal void CallWithPointer(Action<IntPtr> action) {
        this.IncrementCallCounter();
        try {
            action(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }

    /// <summary>
    /// Works like the Action overload but returns the function's result. The finally block releases
    /// the pin even when the function throws.
    /// </summary>
    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }
    
    
    /// <summary>
    /// CallWithPointer covers only the start of the native call, which returns a future pointer;
    /// the counter is released before the await. The poll, complete and free lambdas drive that
    /// future, the Lift lambda turns the returned buffer into a ShareDecision, and the
    /// ShareDecisionError converter maps an error status to ShareDecisionException.
    /// </summary>
    public async Task<ShareDecision> ShouldShare(DocumentId documentId, ActorId peerId) {
            return await _UniFFIAsync.UniffiRustCallAsync<ShareDecision,RustBuffer,ShareDecisionException>(CallWithPointer<IntPtr>(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_sharepolicy_should_share(
                thisPtr, 
                FfiConverterTypeDocumentId.INSTANCE.Lower(documentId), 
                FfiConverterTypeActorId.INSTANCE.Lower(peerId)
                )),
                (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_rust_buffer(future, continuation, data),
                (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_rust_buffer(future, ref status),
                (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_rust_buffer(future),
                (RustBuffer result) => FfiConverterTypeShareDecision.INSTANCE.Lift(result),
                FfiConverterTypeShareDecisionError.INSTANCE
    );
    }
    
}



/// <summary>
/// Holds the static entry points native code uses to reach the C# SharePolicy implementations
/// stored in FfiConverterTypeSharePolicy.handleMap.
/// </summary>
internal class UniffiCallbackInterfaceSharePolicy {
    
    /// <summary>
    /// Looks up the implementation by handle, starts its ShouldShare on the thread pool and returns
    /// at once with a future handle. The result is delivered later through the native completion
    /// function pointer, together with uniffiCallbackData.
    /// </summary>
    private static void ShouldShare(ulong uniffiHandle,   IntPtr documentId, IntPtr peerId, IntPtr uniffiFutureCallback, ulong uniffiCallbackData, ref _UniFFILib.UniffiForeignFuture uniffiOutReturn) {
        SharePolicy uniffiObject;
        var handle2 = (ulong)uniffiHandle;
        // A missing handle throws synchronously, before any task is started or any future handle
        // is written.
        if (!FfiConverterTypeSharePolicy.INSTANCE.handleMap.TryGet(handle2, out uniffiObject)) {
            throw new InternalException($"No callback in handlemap '{handle2}'");
        }
           // This source's token is passed to Task.Run, which prevents the task only if
           // cancellation happens before the task starts. The awaited ShouldShare call never
           // receives the token.
           var result = new CancellationTokenSource();
        _ = Task.Run(async () => {
                _UniFFILib.UniffiForeignFutureStructRustBuffer ret = new _UniFFILib.UniffiForeignFutureStructRustBuffer();

                // Begins from a fresh status, and each branch below sets its own code.
                ret.callStatus = new UniffiRustCallStatus();
                try {
    var returnValue = await uniffiObject.ShouldShare(FfiConverterTypeDocumentId.INSTANCE.Lift(documentId), FfiConverterTypeActorId.INSTANCE.Lift(peerId));
     ret.returnValue =  FfiConverterTypeShareDecision.INSTANCE.Lower(returnValue);
    ret.callStatus.code = UniffiCallbackResponseStatus.SUCCESS;
                } catch (ShareDecisionException e) {
                    ret.callStatus.code = UniffiCallbackResponseStatus.ERROR;
                    ret.callStatus.error_buf = FfiConverterTypeShareDecisionError.INSTANCE.Lower(e);
                } catch (Exception e) {
                    ret.callStatus.code = UniffiCallbackResponseStatus.UNEXPECTED_ERROR;
                    try {
                        ret.callStatus.error_buf = FfiConverterString.INSTANCE.Lower(e.Message);
                    } catch {
                        // Ignore
                    }
                }
            // Runs after the try/catch whichever branch was taken. It turns the raw pointer into a
            // delegate and passes back the caller's data with the filled struct.
            var upcall = Marshal.GetDelegateForFunctionPointer<_UniFFILib.UniffiForeignFutureCompleteRustBuffer>(uniffiFutureCallback);
            upcall(uniffiCallbackData, ret);
     }, result.Token);

        // The handle for the cancellation source goes back through uniffiOutReturn, together with
        // the shared free callback, so native code can later release this pending call.
        var handle = _UniFFIAsync._foreign_futures_map.Insert(result);
       uniffiOutReturn.handle = handle;
       uniffiOutReturn.free = Marshal.GetFunctionPointerForDelegate<_UniFFILib.UniffiForeignFutureFree>(_UniFFIAsync.UniffiForeignFutureFreeCallback.callback);
    }
    

    /// <summary>
    /// Drops the implementation when native code releases its handle, so later ShouldShare lookups
    /// for that handle throw InternalException.
    /// </summary>
    private static void UniffiFree(ulong handle) {
        FfiConverterTypeSharePolicy.INSTANCE.handleMap.Remove(handle);
    }
    
    /// <summary>
    /// The delegates live in static fields so they stay reachable while native code holds their
    /// function pointers. A collected delegate would leave those pointers invalid.
    /// </summary>
    private static _UniFFILib.UniffiCallbackInterfaceSharePolicyMethod0 _m0 = ShouldShare;
    private static _UniFFILib.UniffiCallbackInterfaceFree _callback_interface_free = UniffiFree;

    /// <summary>
    /// Built once from the two delegates above; Register passes it by reference to the native init
    /// function.
    /// </summary>
    public static _UniFFILib.UniffiVTableCallbackInterfaceSharePolicy _vtable = new _UniFFILib.UniffiVTableCallbackInterfaceSharePolicy  {
        shouldShare = Marshal.GetFunctionPointerForDelegate(_m0),
        uniffiFree = Marshal.GetFunctionPointerForDelegate(_callback_interface_free),
    };

    // Registers the foreign callback with the Rust side.
    public static void Register() {
        _UniFFILib.uniffi_ctoolchest_fn_init_callback_vtable_sharepolicy(ref _vtable);
    }
}








/// <summary>
/// Maps ulong handles to objects under a single lock, so code on any thread can refer to a C#
/// object by number.
/// </summary>
class ConcurrentHandleMap<T>
{
    Dictionary<ulong, T> map = new Dictionary<ulong, T>();
    /// <summary>
    /// Holds the last handle issued. It is incremented before use, so the first handle is 1 and 0
    /// is never handed out.
    /// </summary>
    private ulong currentHandle = 0;
    private object lock_ = new object();

    public ulong Insert(T obj)
    {
        lock(lock_) {
            // Handles are not reused. For example, inserting A and B gives 1 and 2, and after
            // removing 1 the next insert gives 3.
            currentHandle += 1;
            map[currentHandle] = obj;
            return currentHandle;
        }
    }

    public bool TryGet(ulong handle, out T result) {
        lock(lock_) {
            return map.TryGetValue(handle, out result);
        }
    }

    /// <summary>
    /// Performs the same lookup as TryGet, but a missing handle throws instead of returning false.
    /// </summary>
    public T Get(ulong handle) {
        if(!this.TryGet(handle, out var result)) {
            throw new InternalException("ConcurrentHandleMap: Invalid handle");
        }
        return result;
    }

    public bool Remove(ulong handle) {
        return this.Remove(handle, out var result);
    }

    /// <summary>
    /// The lookup and the removal happen under one lock, so two concurrent removals of the same
    /// handle cannot both return true.
    /// </summary>
    public bool Remove(ulong handle, out T result) {
        lock(lock_) {
            if (map.TryGetValue(handle, out result)) {
                map.Remove(handle);
                return true;
            } else {
                return false;
            }
        }
    }
}







/// <summary>
/// These codes are written to callStatus.code to tell native code how a callback finished.
/// </summary>
static class UniffiCallbackResponseStatus {
    public static sbyte SUCCESS = 0;
    public static sbyte ERROR = 1;
    public static sbyte UNEXPECTED_ERROR = 2;
}


// FfiConverter that uses `handleMap` to lower a language object into a `FfiType`.
//
// This is suitable for language objects that implement Rust traits (AKA, "callback
// interfaces"). The Rust code implements a trait that delegates to the foreign language code.
//
// The `handleMap` is used to store the language objects in such a way that Rust code can reference
// them.
internal class FfiConverterTypeSharePolicy: FfiConverter<SharePolicy, IntPtr> {
    /// <summary>
    /// Keeps every SharePolicy that has been lowered to native code until UniffiFree removes it by
    /// handle.
    /// </summary>
    public ConcurrentHandleMap<SharePolicy> handleMap = new ConcurrentHandleMap<SharePolicy>();

    public static FfiConverterTypeSharePolicy INSTANCE = new FfiConverterTypeSharePolicy();

    /// <summary>
    /// Each Lower inserts the value again, so lowering the same object twice gives two handles, for
    /// example 1 and 2. The handle is widened to long before it becomes an IntPtr.
    /// </summary>
    public override IntPtr Lower(SharePolicy value) {
        return (IntPtr)(long)this.handleMap.Insert(value);
    }

    /// <summary>
    /// Lift does not use the handle map. It treats the value as a native pointer and wraps it in a
    /// SharePolicyImpl, which then owns it.
    /// </summary>
    public override SharePolicy Lift(IntPtr value) {
        return new SharePolicyImpl(value);
    }

    public override SharePolicy Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }
    /// <summary>
    /// Eight bytes matches the WriteLong in Write and the ReadLong in Read.
    /// </summary>
    public override int AllocationSize(SharePolicy value) {
        return 8;
    }

    public override void Write(SharePolicy value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}







/// <summary>
/// Wraps a native configuration object with the same counter and Destroy protocol as
/// SharePolicyImpl.
/// </summary>
public class ToolChestConfig: IToolChestConfig, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed;
    private long _callCounter = 1;

    public ToolChestConfig(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~ToolChestConfig() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_toolchestconfig(this.pointer, ref status));
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_toolchestconfig(this.pointer, ref status));
    }

    public void Destroy()
    {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose()
    {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0L) {
                throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
            }
            if (count == long.MaxValue) {
                throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        this.IncrementCallCounter();
        try {
            action(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }

    /// <summary>
    /// Lowers the id and title and calls the native add_tool_set while the object is pinned;
    /// nothing is returned.
    /// </summary>
    public void AddToolSet(DocumentId id, string title) {
            CallWithPointer(thisPtr => _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolchestconfig_add_tool_set(
        thisPtr,
        FfiConverterTypeDocumentId.INSTANCE.Lower(id), 
        FfiConverterString.INSTANCE.Lower(title), 
        ref _status)
    
    ));
    }
    
    /// <summary>
    /// Lowers only the id and calls the native remove_tool_set while the object is pinned.
    /// </summary>
    public void RemoveToolSet(DocumentId id) {
            CallWithPointer(thisPtr => _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolchestconfig_remove_tool_set(
        thisPtr,
        FfiConverterTypeDocumentId.INSTANCE.Lower(id), 
        ref _status)
    
    ));
    }
    
    /// <summary>
    /// Lowers the id and the new title and calls the native set_title while the object is pinned.
    /// </summary>
    public void SetTitle(DocumentId id, string title) {
            CallWithPointer(thisPtr => _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolchestconfig_set_title(
        thisPtr,
        FfiConverterTypeDocumentId.INSTANCE.Lower(id), 
        FfiConverterString.INSTANCE.Lower(title), 
        ref _status)
    
    ));
    }
    
    /// <summary>
    /// Each call lifts the buffer returned by tool_sets into a newly built list, so changes to that
    /// list do not reach the native side.
    /// </summary>
    public 
        List<ToolSetLocator>
     ToolSets() {
            return 
            CallWithPointer(thisPtr => FfiConverterSequenceTypeToolSetLocator.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolchestconfig_tool_sets(
        thisPtr, 
        ref _status)
    
    )));
    }
    
}


/// <summary>
/// Moves ToolChestConfig across the native boundary as a pointer, or as an 8-byte value inside a
/// stream.
/// </summary>
internal class FfiConverterTypeToolChestConfig: FfiConverter<ToolChestConfig, IntPtr> {
    public static FfiConverterTypeToolChestConfig INSTANCE = new FfiConverterTypeToolChestConfig();

    /// <summary>
    /// Returns the clone made by CallWithPointer, so native code gets its own reference while this
    /// object keeps its own. A destroyed object throws ObjectDisposedException here.
    /// </summary>
    public override IntPtr Lower(ToolChestConfig value) {
        return value.CallWithPointer(thisPtr => {
    return thisPtr;
        });
    }

    /// <summary>
    /// The new wrapper takes ownership of the pointer and frees it on Dispose or finalization.
    /// </summary>
    public override ToolChestConfig Lift(IntPtr value) {
        return new ToolChestConfig(value);
    }

    public override ToolChestConfig Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolChestConfig value) {
        return 8;
    }

    /// <summary>
    /// Stores the lowered pointer as an 8-byte integer; Read reverses this with ReadLong and Lift.
    /// </summary>
    public override void Write(ToolChestConfig value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}



/// <summary>
/// Wraps a native resource exposing an id and string data, using the same counter and Destroy
/// protocol.
/// </summary>
public class ToolResource: IToolResource, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed;
    private long _callCounter = 1;

    public ToolResource(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~ToolResource() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_toolresource(this.pointer, ref status));
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_toolresource(this.pointer, ref status));
    }

    public void Destroy()
    {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose()
    {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0L) {
                throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
            }
            if (count == long.MaxValue) {
                throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        this.IncrementCallCounter();
        try {
            action(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }

    /// <summary>
    /// Lifts the string returned by the native data call; each call crosses to native code again.
    /// </summary>
    public 
        string
     Data() {
            return 
            CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolresource_data(
        thisPtr, 
        ref _status)
    
    )));
    }
    
    public 
        string
     Id() {
            return 
            CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolresource_id(
        thisPtr, 
        ref _status)
    
    )));
    }
    
    /// <summary>
    /// Lowers the string and passes it to the native set_data while the object is pinned.
    /// </summary>
    public void SetData(string data) {
            CallWithPointer(thisPtr => _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolresource_set_data(
        thisPtr,
        FfiConverterString.INSTANCE.Lower(data), 
        ref _status)
    
    ));
    }
    
}


/// <summary>
/// Uses the same pointer scheme as FfiConverterTypeToolChestConfig: lowering hands over a clone,
/// and lifting takes ownership.
/// </summary>
internal class FfiConverterTypeToolResource: FfiConverter<ToolResource, IntPtr> {
    public static FfiConverterTypeToolResource INSTANCE = new FfiConverterTypeToolResource();

    public override IntPtr Lower(ToolResource value) {
        return value.CallWithPointer(thisPtr => {
    return thisPtr;
        });
    }

    public override ToolResource Lift(IntPtr value) {
        return new ToolResource(value);
    }

    public override ToolResource Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolResource value) {
        return 8;
    }

    public override void Write(ToolResource value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}



/// <summary>
/// Exposes no native methods of its own. It is built from an id and data and passed to native calls
/// through its converter.
/// </summary>
public class ToolResourceInput: IToolResourceInput, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed;
    private long _callCounter = 1;

    public ToolResourceInput(IntPtr pointer) {
        this.pointer = pointer;
    }

    // The callers build inputs with "new"; this is the library's toolresourceinput_new.
    public ToolResourceInput(string id, string data)
        : this(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_constructor_toolresourceinput_new(
                FfiConverterString.INSTANCE.Lower(id), FfiConverterString.INSTANCE.Lower(data), ref _status))) {}

    /// <summary>
    /// Reaches Destroy only if Dispose was not called, releasing the own reference even when the
    /// object is dropped without disposal.
    /// </summary>
    ~ToolResourceInput() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_toolresourceinput(this.pointer, ref status));
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_toolresourceinput(this.pointer, ref status));
    }

    public void Destroy()
    {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose()
    {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0L) {
                throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
            }
            if (count == long.MaxValue) {
                throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        this.IncrementCallCounter();
        try {
            action(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }
}


/// <summary>
/// Lowering hands native code a cloned pointer and leaves this wrapper usable; lifting wraps and
/// owns the given pointer.
/// </summary>
internal class FfiConverterTypeToolResourceInput: FfiConverter<ToolResourceInput, IntPtr> {
    public static FfiConverterTypeToolResourceInput INSTANCE = new FfiConverterTypeToolResourceInput();

    public override IntPtr Lower(ToolResourceInput value) {
        return value.CallWithPointer(thisPtr => {
    return thisPtr;
        });
    }

    public override ToolResourceInput Lift(IntPtr value) {
        return new ToolResourceInput(value);
    }

    public override ToolResourceInput Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    /// <summary>
    /// Eight bytes, the size of the long that Write stores and Read reads back.
    /// </summary>
    public override int AllocationSize(ToolResourceInput value) {
        return 8;
    }

    public override void Write(ToolResourceInput value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}
}
