/*
 * Wraps native objects reached through the _UniFFILib imports in C# classes that share one
 * lifetime base, and converts those objects to and from the pointer form that native calls use.
 * Every wrapper method goes through CallWithPointer, which raises a call counter, hands the native
 * call a cloned reference and then lowers the counter again. Destroy gives up the wrapper's own
 * count, and whichever step brings the counter to zero frees the native reference. Each concrete
 * wrapper supplies only its free and clone imports and its methods, and a converter subclass per
 * type builds that wrapper from a raw pointer. Async methods create a native future under
 * CallWithPointer, then pass it to _UniFFIAsync.UniffiRustCallAsync along with its poll, complete
 * and free functions.
 */
using System.Diagnostics.CodeAnalysis;
// The object wrappers that the other bindings in this folder and their callers name. Each wraps one
// native reference through the imports in _UniFFILib, in the same way as ToolSet or ToolResourceInput.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelviDex.Toolchest {

/// <summary>
/// Lifetime shared by the wrappers below: the counter starts at 1 for the object itself, each call
/// adds one, and the native pointer is freed once, when it reaches 0.
/// </summary>
public abstract class FFIObject: IDisposable {
    /// <summary>
    /// The native reference this wrapper owns. Only the free and clone imports use it directly,
    /// while method calls receive clones of it.
    /// </summary>
    protected IntPtr pointer;
    /// <summary>
    /// This is 0 until the first Destroy sets it to 1, so the wrapper's own count is given up once
    /// even when Dispose, the finalizer and explicit Destroy calls all run.
    /// </summary>
    private int _wasDestroyed;
    /// <summary>
    /// For example, a call in progress raises this to 2. A Destroy during that call drops it to 1,
    /// and the call's finally then drops it to 0 and frees the pointer.
    /// </summary>
    private long _callCounter = 1;

    /// <summary>
    /// Takes over the given reference without cloning it, so this wrapper becomes responsible for
    /// freeing it.
    /// </summary>
    protected FFIObject(IntPtr pointer) {
        this.pointer = pointer;
    }

    /// <summary>
    /// Runs only when Dispose was never called, because Dispose suppresses finalization. Destroy's
    /// flag makes it harmless if Destroy already ran by hand.
    /// </summary>
    ~FFIObject() {
        Destroy();
    }

    /// <summary>
    /// Each subclass binds these two to its own free and clone imports.
    /// </summary>
    protected abstract void FreeRustArcPtr();
    protected abstract IntPtr CloneRustArcPtr();

    public void Destroy() {
        // The first caller swaps the flag from 0 to 1 and gets 0 back. Every later caller gets 1
        // back and does nothing.
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            // While calls are still running, the counter stays above zero here, and the last of
            // those calls frees the pointer in DecrementCallCounter instead.
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        // After Destroy the native reference is already given up, so the finalizer has nothing
        // left to release.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A compare-and-swap loop is used rather than a plain increment, so a counter that has already
    /// reached 0 is never raised again. If another thread changes the count between the read and
    /// the swap, the swap fails and the loop retries with the new value.
    /// </summary>
    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0L) {
                throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
            }
            // Refuse here rather than let long.MaxValue + 1 wrap to a negative count.
            if (count == long.MaxValue) {
                throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    /// <summary>
    /// Pairs with IncrementCallCounter. If Destroy ran during the call, this decrement is the one
    /// that reaches 0 and performs the free.
    /// </summary>
    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// The clone is taken while the counter is raised, so the pointer cannot be freed between the
    /// check and the clone. The finally lowers the counter even when the action throws.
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
    /// Works like the Action overload but returns func's result. The counter is lowered after func
    /// completes and before the caller receives the value.
    /// </summary>
    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }
}

/// <summary>Objects cross as their pointer; inside a buffer the pointer is one 8-byte long.</summary>
internal class FfiConverterFFIObject<T>: FfiConverter<T, IntPtr> where T: FFIObject {
    /// <summary>
    /// Factory that wraps a raw pointer in the concrete wrapper type. Each subclass passes its own
    /// constructor here.
    /// </summary>
    private readonly Func<IntPtr, T> create;

    public FfiConverterFFIObject(Func<IntPtr, T> create) {
        this.create = create;
    }

    /// <summary>
    /// Returns a fresh clone rather than the wrapper's own pointer, so each Lower hands over a
    /// separate reference and value stays usable afterwards.
    /// </summary>
    public override IntPtr Lower(T value) {
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    /// <summary>
    /// No clone is made here. The new wrapper takes over the given reference and frees it when
    /// destroyed.
    /// </summary>
    public override T Lift(IntPtr value) {
        return create(value);
    }

    /// <summary>
    /// Reads the 8-byte long that Write emits and lifts it into a new wrapper, which then owns that
    /// reference.
    /// </summary>
    public override T Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    /// <summary>
    /// Always 8 bytes for any value, matching the single long that Write emits.
    /// </summary>
    public override int AllocationSize(T value) {
        return 8;
    }

    /// <summary>
    /// Goes through Lower, so every write places a newly cloned reference in the stream.
    /// </summary>
    public override void Write(T value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}

/// <summary>
/// Wrapper for an actor id, whose only operation here is producing its display text.
/// </summary>
public class ActorId: FFIObject {
    public ActorId(IntPtr pointer): base(pointer) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_actorid(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_actorid(this.pointer, ref status));
    }

    /// <summary>
    /// Formats the id through the native display method and lifts the returned string. The counter
    /// stays raised for the length of the call.
    /// </summary>
    public override string ToString() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_actorid_uniffi_trait_display(thisPtr, ref _status))));
    }
}

internal class FfiConverterTypeActorId: FfiConverterFFIObject<ActorId> {
    /// <summary>
    /// Shared converter instance used to lift and lower ActorId values.
    /// </summary>
    public static FfiConverterTypeActorId INSTANCE = new FfiConverterTypeActorId();
    public FfiConverterTypeActorId(): base(p => new ActorId(p)) {}
}

public class DocumentId: FFIObject {
    public DocumentId(IntPtr pointer): base(pointer) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_documentid(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_documentid(this.pointer, ref status));
    }

    /// <summary>Parses a document id; a string the library rejects raises a RustException.</summary>
    public static DocumentId TryFromString(string s) {
        // The pointer from the native constructor goes straight into a new wrapper that owns it.
        // When the call fails, the error passes through FfiConverterTypeRustError and no wrapper
        // is created.
        return new DocumentId(_UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_constructor_documentid_try_from_string(FfiConverterString.INSTANCE.Lower(s), ref _status)));
    }

    /// <summary>
    /// Follows the same display pattern as ActorId.ToString.
    /// </summary>
    public override string ToString() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_documentid_uniffi_trait_display(thisPtr, ref _status))));
    }
}

internal class FfiConverterTypeDocumentId: FfiConverterFFIObject<DocumentId> {
    public static FfiConverterTypeDocumentId INSTANCE = new FfiConverterTypeDocumentId();
    public FfiConverterTypeDocumentId(): base(p => new DocumentId(p)) {}
}

/// <summary>
/// Exposes a sequence's settings through getters. Each getter is a separate native call under its
/// own CallWithPointer, so reading several settings means several native calls.
/// </summary>
public class Sequence: FFIObject, ISequence {
    public Sequence(IntPtr pointer): base(pointer) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_sequence(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_sequence(this.pointer, ref status));
    }

    /// <summary>
    /// Booleans and ints are lifted from their native form with the matching converter, and strings
    /// are lifted with FfiConverterString.
    /// </summary>
    public bool Enabled() {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_enabled(thisPtr, ref _status))));
    }

    public string Id() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_id(thisPtr, ref _status))));
    }

    /// <summary>
    /// Increment is a getter that returns an int read from the native object. It changes nothing on
    /// the C# side.
    /// </summary>
    public int Increment() {
        return CallWithPointer(thisPtr => FfiConverterInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_increment(thisPtr, ref _status))));
    }

    public string Prefix() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_prefix(thisPtr, ref _status))));
    }

    public bool Renumber() {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_renumber(thisPtr, ref _status))));
    }

    public string ResetMode() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_reset_mode(thisPtr, ref _status))));
    }

    public int Start() {
        return CallWithPointer(thisPtr => FfiConverterInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_start(thisPtr, ref _status))));
    }

    public string Style() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_style(thisPtr, ref _status))));
    }

    public string Suffix() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_sequence_suffix(thisPtr, ref _status))));
    }
}

internal class FfiConverterTypeSequence: FfiConverterFFIObject<Sequence> {
    public static FfiConverterTypeSequence INSTANCE = new FfiConverterTypeSequence();
    public FfiConverterTypeSequence(): base(p => new Sequence(p)) {}
}

public class SequenceInput: FFIObject {
    public SequenceInput(IntPtr pointer): base(pointer) {}

    /// <summary>
    /// Lowers the nine arguments in exactly this order, which must match the parameter order of the
    /// native constructor. The returned pointer goes to the pointer constructor, which takes
    /// ownership. RustCall is used here rather than RustCallWithError, so no RustError converter is
    /// applied.
    /// </summary>
    public SequenceInput(bool enabled, string style, int start, int increment, string resetMode, bool renumber, string id, string prefix, string suffix)
        : this(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_constructor_sequenceinput_new(
                FfiConverterBoolean.INSTANCE.Lower(enabled), FfiConverterString.INSTANCE.Lower(style),
                FfiConverterInt32.INSTANCE.Lower(start), FfiConverterInt32.INSTANCE.Lower(increment),
                FfiConverterString.INSTANCE.Lower(resetMode), FfiConverterBoolean.INSTANCE.Lower(renumber),
                FfiConverterString.INSTANCE.Lower(id), FfiConverterString.INSTANCE.Lower(prefix),
                FfiConverterString.INSTANCE.Lower(suffix), ref _status))) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_sequenceinput(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_sequenceinput(this.pointer, ref status));
    }
}

internal class FfiConverterTypeSequenceInput: FfiConverterFFIObject<SequenceInput> {
    public static FfiConverterTypeSequenceInput INSTANCE = new FfiConverterTypeSequenceInput();
    public FfiConverterTypeSequenceInput(): base(p => new SequenceInput(p)) {}
}

/// <summary>
/// Mount wrapper that hands out an ExchangeHandle and can be stopped asynchronously.
/// </summary>
public class ExchangeMount: FFIObject, IExchangeMount {
    public ExchangeMount(IntPtr pointer): base(pointer) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_exchangemount(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_exchangemount(this.pointer, ref status));
    }

    /// <summary>
    /// Lifts the returned pointer into a new ExchangeHandle that owns its own reference, separate
    /// from this mount's pointer.
    /// </summary>
    public ExchangeHandle GetHandle() {
        return CallWithPointer(thisPtr => FfiConverterTypeExchangeHandle.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_exchangemount_get_handle(thisPtr, ref _status))));
    }

    /// <summary>
    /// Only the creation of the future runs under CallWithPointer. The counter drops before the
    /// await, so the mount may be destroyed while Stop is still pending. The void poll, complete
    /// and free functions are used because no value is lifted.
    /// </summary>
    public async Task Stop() {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_exchangemount_stop(thisPtr)),
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_void(future, continuation, data),
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_void(future, ref status),
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_void(future),
            FfiConverterTypeRustError.INSTANCE);
    }
}

internal class FfiConverterTypeExchangeMount: FfiConverterFFIObject<ExchangeMount> {
    public static FfiConverterTypeExchangeMount INSTANCE = new FfiConverterTypeExchangeMount();
    public FfiConverterTypeExchangeMount(): base(p => new ExchangeMount(p)) {}
}

public class ExchangeHandle: FFIObject, IExchangeHandle {
    public ExchangeHandle(IntPtr pointer): base(pointer) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_exchangehandle(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_exchangehandle(this.pointer, ref status));
    }

    /// <summary>
    /// direction and buffer are both lowered inside the borrow, before the future exists. The
    /// future yields a pointer, which is lifted into a PeerHandle that owns it.
    /// </summary>
    public async Task<PeerHandle> ConnectPeer(ConnectionDir direction, uint buffer) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_exchangehandle_connect_peer(thisPtr,
                FfiConverterTypeConnectionDir.INSTANCE.Lower(direction), FfiConverterUInt32.INSTANCE.Lower(buffer))),
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_pointer(future, continuation, data),
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_pointer(future, ref status),
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_pointer(future),
            (IntPtr result) => FfiConverterTypePeerHandle.INSTANCE.Lift(result),
            FfiConverterTypeRustError.INSTANCE);
    }

    /// <summary>
    /// Each call returns a new wrapper around the reference that the native method returns, so
    /// every result should be disposed on its own.
    /// </summary>
    public ToolSetCollection ToolsetCollection() {
        return CallWithPointer(thisPtr => FfiConverterTypeToolSetCollection.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_exchangehandle_toolset_collection(thisPtr, ref _status))));
    }

    public UserConfigCollection UserConfigCollection() {
        return CallWithPointer(thisPtr => FfiConverterTypeUserConfigCollection.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_method_exchangehandle_user_config_collection(thisPtr, ref _status))));
    }
}

internal class FfiConverterTypeExchangeHandle: FfiConverterFFIObject<ExchangeHandle> {
    public static FfiConverterTypeExchangeHandle INSTANCE = new FfiConverterTypeExchangeHandle();
    public FfiConverterTypeExchangeHandle(): base(p => new ExchangeHandle(p)) {}
}

/// <summary>
/// Wrapper for a peer connection. All four of its methods are async, and each one borrows the
/// pointer only to create its future.
/// </summary>
public class PeerHandle: FFIObject, IPeerHandle {
    public PeerHandle(IntPtr pointer): base(pointer) {}

    protected override void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_free_peerhandle(this.pointer, ref status));
    }

    protected override IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.uniffi_ctoolchest_fn_clone_peerhandle(this.pointer, ref status));
    }

    public async Task Disconnect() {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_peerhandle_disconnect(thisPtr)),
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_void(future, continuation, data),
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_void(future, ref status),
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_void(future),
            FfiConverterTypeRustError.INSTANCE);
    }

    /// <summary>
    /// The peer id arrives as a pointer and becomes an ActorId that owns it, so it is disposed like
    /// any other wrapper.
    /// </summary>
    public async Task<ActorId> PeerId() {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_peerhandle_peer_id(thisPtr)),
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_pointer(future, continuation, data),
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_pointer(future, ref status),
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_pointer(future),
            (IntPtr result) => FfiConverterTypeActorId.INSTANCE.Lift(result),
            FfiConverterTypeRustError.INSTANCE);
    }

    /// <summary>
    /// Uses the rust_buffer future functions, and the resulting buffer is lifted to a byte[] by
    /// FfiConverterByteArray.
    /// </summary>
    public async Task<byte[]> Receive() {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_peerhandle_receive(thisPtr)),
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_rust_buffer(future, continuation, data),
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_rust_buffer(future, ref status),
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_rust_buffer(future),
            (RustBuffer result) => FfiConverterByteArray.INSTANCE.Lift(result),
            FfiConverterTypeRustError.INSTANCE);
    }

    /// <summary>
    /// message is lowered inside the borrow, so it is converted when the future is created rather
    /// than when the task is awaited.
    /// </summary>
    public async Task Send(byte[] message) {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_peerhandle_send(thisPtr, FfiConverterByteArray.INSTANCE.Lower(message))),
            (IntPtr future, IntPtr continuation, IntPtr data) => _UniFFILib.ffi_ctoolchest_rust_future_poll_void(future, continuation, data),
            (IntPtr future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rust_future_complete_void(future, ref status),
            (IntPtr future) => _UniFFILib.ffi_ctoolchest_rust_future_free_void(future),
            FfiConverterTypeRustError.INSTANCE);
    }
}

internal class FfiConverterTypePeerHandle: FfiConverterFFIObject<PeerHandle> {
    public static FfiConverterTypePeerHandle INSTANCE = new FfiConverterTypePeerHandle();
    public FfiConverterTypePeerHandle(): base(p => new PeerHandle(p)) {}
}

/// <summary>ToolResourceInput exposes no methods of its own beyond its lifetime.</summary>
public interface IToolResourceInput {
}
}
