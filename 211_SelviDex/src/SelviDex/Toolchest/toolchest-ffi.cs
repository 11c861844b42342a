/*
 * Wraps a native tool-set item handle so C# code can read and change the item through its id,
 * name, mode, raw text, tool type, version, position, index, action, sequence, resources and
 * children. Each member call takes a reference on the handle through a shared call counter, passes
 * a freshly cloned pointer to the matching native function, and turns results back into managed
 * values through the FfiConverter singletons. Destroy, Dispose or the finalizer drop the wrapper's
 * own reference, and the native object is freed only once that reference and every in-flight call
 * are gone. FfiConverterTypeToolSetItem moves wrappers across the boundary as raw pointers or as
 * 8-byte values in a BigEndianStream.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 219
#pragma warning disable 8981
#nullable enable

namespace SelviDex.Toolchest {
public class ToolSetItem : IToolSetItem, IDisposable
{
    /// <summary>
    /// Native handle owned by this wrapper; it keeps its value after FreeRustArcPtr runs, so only
    /// the call counter tells whether it may still be used.
    /// </summary>
    protected IntPtr pointer;

    /// <summary>
    /// Set from 0 to 1 by the first Destroy, so that later Destroy calls, including the one from
    /// the finalizer after a manual Dispose, never drop the wrapper's reference a second time.
    /// </summary>
    private int _wasDestroyed;
    /// <summary>
    /// Starts at 1 for the wrapper's own reference; each running CallWithPointer adds one, and
    /// reaching 0 is what triggers the native free.
    /// </summary>
    private long _callCounter = 1;

    /// <summary>
    /// Takes ownership of the given pointer without cloning it, so the caller must not free it
    /// separately.
    /// </summary>
    public ToolSetItem(System.IntPtr pointer) {
        this.pointer = pointer;
    }
    /// <summary>
    /// Safety net when Dispose is never called; it goes through the same once-only Destroy path.
    /// </summary>
    ~ToolSetItem() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
            _UniFFILib.uniffi_ctoolchest_fn_free_toolsetitem(
                pointer, ref _status);
        });
    }

    /// <summary>
    /// Asks the native side for a second handle to the same object, which is what each method call
    /// hands to the native function instead of the wrapper's own pointer.
    /// </summary>
    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall<nint>( (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_ctoolchest_fn_clone_toolsetitem(
            pointer, ref _status)
        );
    }
    /// <summary>
    /// Example: counter 1, a call starts (2), Destroy runs mid-call (1, no free), the call ends (0)
    /// and that DecrementCallCounter frees the object; with no call running, Destroy takes the
    /// counter from 1 to 0 and frees it directly.
    /// </summary>
    public void Destroy() {
        if (System.Threading.Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (System.Threading.Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        // Destroy has already run, so the finalizer is skipped rather than queued for a call that
        // would do nothing.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Compare-and-swap loop: if another thread changes the counter between the read and the swap,
    /// the swap fails and the checks run again on the fresh value.
    /// </summary>
    private void IncrementCallCounter() {
        long currentValue;
        long newValue;
        
        do {
            currentValue = System.Threading.Interlocked.Read(ref _callCounter);
            
            // Zero means the native object has been or is being freed, so no new call may start on
            // it.
            if (currentValue == 0) {
                throw new ObjectDisposedException(
                    $"'{GetType().Name}' object has already been destroyed"
                );
            }
            
            // Refuses instead of wrapping to a negative count, which would break the zero test
            // that decides when to free.
            if (currentValue == long.MaxValue) {
                throw new OverflowException(
                    $"'{GetType().Name}' call counter would overflow"
                );
            }
            
            newValue = currentValue + 1;
        }
        while (System.Threading.Interlocked.CompareExchange(ref _callCounter, newValue, currentValue) != currentValue);
    }
    
    private void DecrementCallCounter() {
        if (System.Threading.Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }
    
    /// <summary>
    /// Pins the native object for the whole action: the increment happens before the pointer is
    /// cloned and the decrement runs in finally even if the action throws, so a concurrent Destroy
    /// cannot free the object mid-call.
    /// </summary>
    internal void CallWithPointer(System.Action<nint> action) {
        IncrementCallCounter();
        try {
            action(
            CloneRustArcPtr()
            );
        } finally {
            DecrementCallCounter();
        }
    }
    /// <summary>
    /// Same pinning as the Action overload, returning the function's result after the counter is
    /// released.
    /// </summary>
    internal T CallWithPointer<T>(Func<nint, T> func) {
        IncrementCallCounter();
        try {
            return func(
            CloneRustArcPtr()
            );
        } finally {
            DecrementCallCounter();
        }
    }

    /// <summary>
    /// Returns null when the native item has no action set, since the optional converter lifts an
    /// empty value to null.
    /// </summary>
    public Action? Action() {
        return CallWithPointer(thisPtr => {
            return FfiConverterOptionalTypeAction.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_action(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// Lowers the input record for the native call and returns the resource the native side hands
    /// back, which is separate from the input object.
    /// </summary>
    public ToolResource AddResource(ToolResourceInput resource) {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeToolResource.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_add_resource(thisPtr,
        FfiConverterTypeToolResourceInput.INSTANCE.Lower(resource), ref _status)
    ));
        });
    }

    /// <summary>
    /// Lifts the returned sequence into a new List, so changing the list does not change the native
    /// item.
    /// </summary>
    public List<ToolSetItemChild> Children() {
        return CallWithPointer(thisPtr => {
            return FfiConverterSequenceTypeToolSetItemChild.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_children(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// This and EnableAction take no arguments and return nothing; their effect is seen only
    /// through later native reads such as Action.
    /// </summary>
    public void DisableAction() {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_disable_action(thisPtr, ref _status)
    );
        });
    }

    public void EnableAction() {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_enable_action(thisPtr, ref _status)
    );
        });
    }

    /// <summary>
    /// Each string getter (Id, Mode, Name, Raw, ToolType) makes a new native call and builds a new
    /// string every time rather than caching the value.
    /// </summary>
    public string Id() {
        return CallWithPointer(thisPtr => {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_id(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// Index travels as an unsigned 32-bit value, so it is never negative and SetIndex accepts the
    /// same range.
    /// </summary>
    public uint Index() {
        return CallWithPointer(thisPtr => {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_index(thisPtr, ref _status)
    ));
        });
    }

    public string Mode() {
        return CallWithPointer(thisPtr => {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_mode(thisPtr, ref _status)
    ));
        });
    }

    public string Name() {
        return CallWithPointer(thisPtr => {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_name(thisPtr, ref _status)
    ));
        });
    }

    public string Raw() {
        return CallWithPointer(thisPtr => {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_raw(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// Unlike DisableAction, this goes through the separate remove_action native call.
    /// </summary>
    public void RemoveAction() {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_remove_action(thisPtr, ref _status)
    );
        });
    }

    /// <summary>
    /// The resource is named by its string id, as returned by a ToolResource from AddResource or
    /// Resources.
    /// </summary>
    public void RemoveResource(string id) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_remove_resource(thisPtr,
        FfiConverterString.INSTANCE.Lower(id), ref _status)
    );
        });
    }

    public List<ToolResource> Resources() {
        return CallWithPointer(thisPtr => {
            return FfiConverterSequenceTypeToolResource.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_resources(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// Null when no sequence is attached; SetSequence returns a non-optional Sequence by contrast.
    /// </summary>
    public Sequence? Sequence() {
        return CallWithPointer(thisPtr => {
            return FfiConverterOptionalTypeSequence.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_sequence(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// The Action is lowered by value for the call, so later changes to the C# object are not seen
    /// by the native item unless SetAction is called again.
    /// </summary>
    public void SetAction(Action action) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_action(thisPtr,
        FfiConverterTypeAction.INSTANCE.Lower(action), ref _status)
    );
        });
    }

    public void SetIndex(uint index) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_index(thisPtr,
        FfiConverterUInt32.INSTANCE.Lower(index), ref _status)
    );
        });
    }

    public void SetMode(string mode) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_mode(thisPtr,
        FfiConverterString.INSTANCE.Lower(mode), ref _status)
    );
        });
    }

    public void SetName(string name) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_name(thisPtr,
        FfiConverterString.INSTANCE.Lower(name), ref _status)
    );
        });
    }

    public void SetRaw(string raw) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_raw(thisPtr,
        FfiConverterString.INSTANCE.Lower(raw), ref _status)
    );
        });
    }

    /// <summary>
    /// Returns the Sequence built on the native side from the input, which Sequence() can later
    /// read back.
    /// </summary>
    public Sequence SetSequence(SequenceInput sequence) {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeSequence.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_sequence(thisPtr,
        FfiConverterTypeSequenceInput.INSTANCE.Lower(sequence), ref _status)
    ));
        });
    }

    public void SetToolType(string toolType) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_tool_type(thisPtr,
        FfiConverterString.INSTANCE.Lower(toolType), ref _status)
    );
        });
    }

    /// <summary>
    /// Version is a float like the coordinates, so it goes through FfiConverterFloat both ways.
    /// </summary>
    public void SetVersion(float version) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_version(thisPtr,
        FfiConverterFloat.INSTANCE.Lower(version), ref _status)
    );
        });
    }

    /// <summary>
    /// SetX and SetY each make a separate native call, so updating both coordinates takes two
    /// calls.
    /// </summary>
    public void SetX(float x) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_x(thisPtr,
        FfiConverterFloat.INSTANCE.Lower(x), ref _status)
    );
        });
    }

    public void SetY(float y) {
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_set_y(thisPtr,
        FfiConverterFloat.INSTANCE.Lower(y), ref _status)
    );
        });
    }

    public string ToolType() {
        return CallWithPointer(thisPtr => {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_tool_type(thisPtr, ref _status)
    ));
        });
    }

    public float Version() {
        return CallWithPointer(thisPtr => {
            return FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_version(thisPtr, ref _status)
    ));
        });
    }

    /// <summary>
    /// X and Y read the coordinates through separate calls, so a change made between the two reads
    /// can give a mixed position.
    /// </summary>
    public float X() {
        return CallWithPointer(thisPtr => {
            return FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_x(thisPtr, ref _status)
    ));
        });
    }

    public float Y() {
        return CallWithPointer(thisPtr => {
            return FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitem_y(thisPtr, ref _status)
    ));
        });
    }
}
/// <summary>
/// Converts between ToolSetItem wrappers and the raw pointer form used by native calls and
/// serialized buffers.
/// </summary>
class FfiConverterTypeToolSetItem: FfiConverter<ToolSetItem, IntPtr> {
    public static FfiConverterTypeToolSetItem INSTANCE = new FfiConverterTypeToolSetItem();

    /// <summary>
    /// Hands out a cloned pointer taken while the counter is held, so the wrapper keeps its own
    /// reference and the receiver gets a separate one.
    /// </summary>
    public override IntPtr Lower(ToolSetItem value) {
        return value.CallWithPointer(thisPtr => {
            return thisPtr;
        });
    }

    /// <summary>
    /// Wraps the incoming pointer in a new wrapper that owns it with a counter of 1.
    /// </summary>
    public override ToolSetItem Lift(IntPtr value) {
        return new ToolSetItem(value);
    }

    /// <summary>
    /// The pointer is stored as a 64-bit integer, so it is read with ReadLong before being wrapped
    /// like a lifted pointer.
    /// </summary>
    public override ToolSetItem Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    /// <summary>
    /// Always 8 bytes, the size of the long that Write emits for the pointer.
    /// </summary>
    public override int AllocationSize(ToolSetItem value) {
        return 8;
    }

    /// <summary>
    /// Lowers first, so each serialized wrapper carries its own cloned native reference.
    /// </summary>
    public override void Write(ToolSetItem value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}

}
#pragma warning restore 219
#pragma warning restore 8981
