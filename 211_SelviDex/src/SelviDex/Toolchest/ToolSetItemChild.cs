using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;






namespace SelviDex.Toolchest {
/// <summary>
/// This is a managed wrapper over a reference-counted native tool-set item child. Dispose it to
/// release the handle without waiting for the finalizer.
/// </summary>
public class ToolSetItemChild: IToolSetItemChild, IDisposable {
    protected IntPtr pointer;
    /// <summary>
    /// Destroy sets this once, so the owner's reference is dropped a single time even when both
    /// Dispose and the finalizer run.
    /// </summary>
    private int _wasDestroyed = 0;
    /// <summary>
    /// Starts at 1 for the reference this object owns. Destroy gives that one back, and each call
    /// in flight adds one while it runs. The native handle is freed only when the count reaches 0,
    /// so a Destroy during a call puts off the free until that call returns.
    /// </summary>
    private long _callCounter = 1;

    public ToolSetItemChild(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~ToolSetItemChild() {
        // This releases the owner's reference when Dispose was never called. After Dispose,
        // _wasDestroyed makes Destroy do nothing.
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_ctoolchest_fn_free_toolsetitemchild(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_toolsetitemchild(this.pointer, ref status);
        });
    }

    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        // The owner's reference is already dropped, so the finalizer would have nothing left to
        // release.
        GC.SuppressFinalize(this);
    }
    private void IncrementCallCounter() {
        long prev;
        // This is a compare-and-swap loop rather than Interlocked.Increment. A count of 0 means
        // the handle is already freed and must never climb back up, and a count at Int64.MaxValue
        // would wrap negative.
        do {
            prev = Interlocked.Read(ref _callCounter);
            if (prev == 0) {
                throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (prev == Int64.MaxValue) {
                throw new OverflowException($"'{GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, prev + 1, prev) != prev);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// The count goes up before the clone, so the pointer cannot be freed between cloning and the
    /// native call. The action receives the clone, not this.pointer.
    /// </summary>
    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            // This runs even when the action throws. If Destroy ran while the call was in flight,
            // this decrement is the one that frees the handle.
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }





        /// <summary>
        /// Every getter crosses into native code on each call, and no value is cached on this side.
        /// </summary>
        public String Id() {
            return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        var _retval = _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_id(
                thisPtr, ref _status);
        return _retval;
    })
    ));
        }
        public uint Index() {
            return CallWithPointer(thisPtr => FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        var _retval = _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_index(
                thisPtr, ref _status);
        return _retval;
    })
    ));
        }
        public String Raw() {
            return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        var _retval = _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_raw(
                thisPtr, ref _status);
        return _retval;
    })
    ));
        }
        /// <summary>
        /// The index is unsigned 32-bit and is lowered as such.
        /// </summary>
        public void SetIndex(uint @index) {
            CallWithPointer((thisPtr) =>
        {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_set_index(
                thisPtr,
                    FfiConverterUInt32.INSTANCE.Lower(@index), ref _status);
    }
    );

        });
        }
        public void SetRaw(String @raw) {
            CallWithPointer((thisPtr) =>
        {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_set_raw(
                thisPtr,
                    FfiConverterString.INSTANCE.Lower(@raw), ref _status);
    }
    );

        });
        }
        public void SetToolType(String @toolType) {
            CallWithPointer((thisPtr) =>
        {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_set_tool_type(
                thisPtr,
                    FfiConverterString.INSTANCE.Lower(@toolType), ref _status);
    }
    );

        });
        }
        /// <summary>
        /// Coordinates are single-precision floats on both sides of the boundary.
        /// </summary>
        public void SetX(float @x) {
            CallWithPointer((thisPtr) =>
        {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_set_x(
                thisPtr,
                    FfiConverterFloat.INSTANCE.Lower(@x), ref _status);
    }
    );

        });
        }
        public void SetY(float @y) {
            CallWithPointer((thisPtr) =>
        {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_set_y(
                thisPtr,
                    FfiConverterFloat.INSTANCE.Lower(@y), ref _status);
    }
    );

        });
        }
        public String ToolType() {
            return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        var _retval = _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_tool_type(
                thisPtr, ref _status);
        return _retval;
    })
    ));
        }
        public float X() {
            return CallWithPointer(thisPtr => FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        var _retval = _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_x(
                thisPtr, ref _status);
        return _retval;
    })
    ));
        }
        public float Y() {
            return CallWithPointer(thisPtr => FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        var _retval = _UniFFILib.uniffi_ctoolchest_fn_method_toolsetitemchild_y(
                thisPtr, ref _status);
        return _retval;
    })
    ));
        }
    

}

// Left out of the build: repeats IToolSetItemChild, built from toolchest.SequenceConverters.cs.
#if SELVIDEX_DUPLICATE_COPY
interface IToolSetItemChild {
    String Id();
    uint Index();
    String Raw();
    void SetIndex(uint @index);
    void SetRaw(String @raw);
    void SetToolType(String @toolType);
    void SetX(float @x);
    void SetY(float @y);
    String ToolType();
    float X();
    float Y();
}
#endif



class FfiConverterTypeToolSetItemChild: FfiConverter<ToolSetItemChild, IntPtr> {
    public override IntPtr Lower(ToolSetItemChild value) {
        // This returns a freshly cloned pointer, so each Lower hands the native side a new
        // reference. The count on value ends where it started.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override ToolSetItemChild Lift(IntPtr value) {
        return new ToolSetItemChild(value);
    }

    public override ToolSetItemChild Read(BigEndianStream stream) {
        // The lifted wrapper starts with a count of 1 and owns the reference read from the stream.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolSetItemChild value) {
        // Handles always travel as 64-bit values through WriteLong and ReadLong, whatever the
        // process pointer size.
        return 8;
    }

    public override void Write(ToolSetItemChild value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }


    /// <summary>
    /// One shared instance serves all calls, and the converter holds no state.
    /// </summary>
    public static FfiConverterTypeToolSetItemChild INSTANCE = new FfiConverterTypeToolSetItemChild();
}






/// <summary>
/// This uses the same ownership scheme as ToolSetItemChild. It has no methods of its own and
/// reaches native code only through its converter.
/// </summary>
public class ToolSetItemChildInput: IToolSetItemChildInput, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed = 0;
    /// <summary>
    /// The counting is the same as in ToolSetItemChild: 1 stands for the owner's reference, and the
    /// handle is freed at 0.
    /// </summary>
    private long _callCounter = 1;

    public ToolSetItemChildInput(IntPtr pointer) {
        this.pointer = pointer;
    }

    // The callers build inputs with "new"; this is the library's toolsetitemchildinput_new.
    public ToolSetItemChildInput(string raw, string toolType, float x, float y, uint index)
        : this(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_constructor_toolsetitemchildinput_new(
                FfiConverterString.INSTANCE.Lower(raw), FfiConverterString.INSTANCE.Lower(toolType),
                FfiConverterFloat.INSTANCE.Lower(x), FfiConverterFloat.INSTANCE.Lower(y),
                FfiConverterUInt32.INSTANCE.Lower(index), ref _status))) {}

    ~ToolSetItemChildInput() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_ctoolchest_fn_free_toolsetitemchildinput(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_toolsetitemchildinput(this.pointer, ref status);
        });
    }

    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long prev;
        do {
            prev = Interlocked.Read(ref _callCounter);
            if (prev == 0) {
                throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (prev == Int64.MaxValue) {
                throw new OverflowException($"'{GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, prev + 1, prev) != prev);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }
    

}

interface IToolSetItemChildInput {
}



class FfiConverterTypeToolSetItemChildInput: FfiConverter<ToolSetItemChildInput, IntPtr> {
    public override IntPtr Lower(ToolSetItemChildInput value) {
        // This returns a freshly cloned pointer, so each Lower hands out a new reference and
        // leaves the count on value unchanged.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override ToolSetItemChildInput Lift(IntPtr value) {
        return new ToolSetItemChildInput(value);
    }

    public override ToolSetItemChildInput Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolSetItemChildInput value) {
        return 8;
    }

    public override void Write(ToolSetItemChildInput value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }


    public static FfiConverterTypeToolSetItemChildInput INSTANCE = new FfiConverterTypeToolSetItemChildInput();
}






/// <summary>
/// This uses the same ownership scheme as ToolSetItemChild. It has no methods of its own and
/// reaches native code only through its converter.
/// </summary>
public class ToolSetItemInput: IToolSetItemInput, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed = 0;
    /// <summary>
    /// The counting is the same as in ToolSetItemChild: 1 stands for the owner's reference, and the
    /// handle is freed at 0.
    /// </summary>
    private long _callCounter = 1;

    public ToolSetItemInput(IntPtr pointer) {
        this.pointer = pointer;
    }

    // The callers build inputs with "new"; this is the library's toolsetiteminput_new. Sequence
    // and action are optional.
    public ToolSetItemInput(string raw, string toolType, float x, float y, uint index, float version, string name,
        System.Collections.Generic.List<ToolSetItemChildInput> children, System.Collections.Generic.List<ToolResourceInput> resources, string mode, SequenceInput sequence, Action action)
        : this(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_ctoolchest_fn_constructor_toolsetiteminput_new(
                FfiConverterString.INSTANCE.Lower(raw), FfiConverterString.INSTANCE.Lower(toolType),
                FfiConverterFloat.INSTANCE.Lower(x), FfiConverterFloat.INSTANCE.Lower(y),
                FfiConverterUInt32.INSTANCE.Lower(index), FfiConverterFloat.INSTANCE.Lower(version),
                FfiConverterString.INSTANCE.Lower(name),
                FfiConverterSequenceTypeToolSetItemChildInput.INSTANCE.Lower(children),
                FfiConverterSequenceTypeToolResourceInput.INSTANCE.Lower(resources),
                FfiConverterString.INSTANCE.Lower(mode),
                FfiConverterOptionalTypeSequenceInput.INSTANCE.Lower(sequence),
                FfiConverterOptionalTypeAction.INSTANCE.Lower(action), ref _status))) {}

    ~ToolSetItemInput() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_ctoolchest_fn_free_toolsetiteminput(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_toolsetiteminput(this.pointer, ref status);
        });
    }

    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long prev;
        do {
            prev = Interlocked.Read(ref _callCounter);
            if (prev == 0) {
                throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (prev == Int64.MaxValue) {
                throw new OverflowException($"'{GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, prev + 1, prev) != prev);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }
    

}

interface IToolSetItemInput {
}



class FfiConverterTypeToolSetItemInput: FfiConverter<ToolSetItemInput, IntPtr> {
    public override IntPtr Lower(ToolSetItemInput value) {
        // This returns a freshly cloned pointer, so each Lower hands out a new reference and
        // leaves the count on value unchanged.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override ToolSetItemInput Lift(IntPtr value) {
        return new ToolSetItemInput(value);
    }

    public override ToolSetItemInput Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(ToolSetItemInput value) {
        return 8;
    }

    public override void Write(ToolSetItemInput value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }


    public static FfiConverterTypeToolSetItemInput INSTANCE = new FfiConverterTypeToolSetItemInput();
}






/// <summary>
/// This collection of per-document user configurations uses the same counted-handle scheme, and
/// both of its operations are asynchronous.
/// </summary>
public class UserConfigCollection: IUserConfigCollection, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed = 0;
    /// <summary>
    /// The counting is the same as in ToolSetItemChild: 1 stands for the owner's reference, and the
    /// handle is freed at 0.
    /// </summary>
    private long _callCounter = 1;

    public UserConfigCollection(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~UserConfigCollection() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_ctoolchest_fn_free_userconfigcollection(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_ctoolchest_fn_clone_userconfigcollection(this.pointer, ref status);
        });
    }

    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long prev;
        do {
            prev = Interlocked.Read(ref _callCounter);
            if (prev == 0) {
                throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (prev == Int64.MaxValue) {
                throw new OverflowException($"'{GetType().Name}' call counter would overflow");
            }
        } while (Interlocked.CompareExchange(ref _callCounter, prev + 1, prev) != prev);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    

    
        
        public async Task<UserConfigHandle> Create(DocumentId @id, ToolChestConfig? @initial) {
            // CallWithPointer covers only starting the future. The count is back to its earlier
            // value before the await, so it is not held across the native work.
            return await _UniFFIAsync.UniffiRustCallAsync(
                this.CallWithPointer(
    thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_userconfigcollection_create(
                    thisPtr,
                        FfiConverterTypeDocumentId.INSTANCE.Lower(id),FfiConverterOptionalTypeToolChestConfig.INSTANCE.Lower(initial)
                )
                ),
                (future, continuation, data) =>
        {
            // The pointer variants of poll, complete and free are used because the result is an
            // object handle, lifted into UserConfigHandle.
            _UniFFILib.ffi_ctoolchest_rust_future_poll_pointer(future, continuation, data);
        },
                _UniFFILib.ffi_ctoolchest_rust_future_complete_pointer,
                future =>
        {
            _UniFFILib.ffi_ctoolchest_rust_future_free_pointer(future);
        },
                result => FfiConverterTypeUserConfigHandle.INSTANCE.Lift(result),
                FfiConverterTypeRustError.INSTANCE
            );
        }
        
        /// <summary>
        /// The task yields null when no configuration is stored for id.
        /// </summary>
        public async Task<UserConfigHandle?> Find(DocumentId @id) {
            return await _UniFFIAsync.UniffiRustCallAsync(
                this.CallWithPointer(
    thisPtr => _UniFFILib.uniffi_ctoolchest_fn_method_userconfigcollection_find(
                    thisPtr,
                        FfiConverterTypeDocumentId.INSTANCE.Lower(id)
                )
                ),
                (future, continuation, data) =>
        {
            // Unlike Create, this uses the rust-buffer variants because the optional result comes
            // back serialized and is lifted by the optional converter.
            _UniFFILib.ffi_ctoolchest_rust_future_poll_rust_buffer(future, continuation, data);
        },
                _UniFFILib.ffi_ctoolchest_rust_future_complete_rust_buffer,
                future =>
        {
            _UniFFILib.ffi_ctoolchest_rust_future_free_rust_buffer(future);
        },
                result => FfiConverterOptionalTypeUserConfigHandle.INSTANCE.Lift(result),
                FfiConverterTypeRustError.INSTANCE
            );
        }
        
}

// Left out of the build: repeats IUserConfigCollection, built from toolchest.SequenceConverters.cs.
#if SELVIDEX_DUPLICATE_COPY
interface IUserConfigCollection {
    
    Task<UserConfigHandle> Create(DocumentId @id, ToolChestConfig? @initial);
    Task<UserConfigHandle?> Find(DocumentId @id);
}
#endif



class FfiConverterTypeUserConfigCollection: FfiConverter<UserConfigCollection, IntPtr> {
    public override IntPtr Lower(UserConfigCollection value) {
        // This returns a freshly cloned pointer, so each Lower hands out a new reference and
        // leaves the count on value unchanged.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override UserConfigCollection Lift(IntPtr value) {
        return new UserConfigCollection(value);
    }

    public override UserConfigCollection Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(UserConfigCollection value) {
        return 8;
    }

    public override void Write(UserConfigCollection value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }


    public static FfiConverterTypeUserConfigCollection INSTANCE = new FfiConverterTypeUserConfigCollection();
}


}
