/*
 * Encodes lists of toolchest records to and from a big-endian byte stream, declares the enums,
 * interop struct and interfaces of the toolchest API, and exposes its free functions as static
 * wrappers over native calls. Each sequence converter writes a 4-byte element count and then every
 * element through that element type's own converter, and reads the same layout back. Every
 * LibToolchest method lowers its arguments through converters, runs a native function with a call
 * status passed by reference, and lifts the result through the converter for its return type. The
 * interfaces chain together: a mount's GetHandle gives an ExchangeHandle, whose collections create
 * or find per-document handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SelviDex.Toolchest {

/// <summary>
/// Encodes List&lt;ToolResourceInput&gt; as a 4-byte count followed by each item through
/// FfiConverterTypeToolResourceInput. A null list is written as count 0, so it reads back as an
/// empty list, not null.
/// </summary>
internal class FfiConverterSequenceTypeToolResourceInput: FfiConverterRustBuffer<List<ToolResourceInput>> {
    public override List<ToolResourceInput> Read(BigEndianStream stream) {
        // The count read here is both the loop bound and the initial capacity; a negative count
        // makes the List constructor throw ArgumentOutOfRangeException before any item is read.
        var length = stream.ReadInt();
        var result = new List<ToolResourceInput>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeToolResourceInput.INSTANCE.Read(stream));
        }
        return result;
    }

    /// <summary>
    /// Mirrors Write byte for byte: 4 bytes for the count plus the sum of each item's own size. For
    /// example, two items sized 12 and 8 give 4 + 12 + 8 = 24.
    /// </summary>
    public override int AllocationSize(List<ToolResourceInput> value) {
        if (value == null) {
            // Null costs only the 4-byte zero count that Write emits for it.
            return 4;
        }
        var sizeForLength = 4;
        var sizeForItems = value.Select(item => FfiConverterTypeToolResourceInput.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<ToolResourceInput> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        // The count goes first so that Read knows how many element reads to perform; items follow
        // in list order, and Read keeps that order.
        stream.WriteInt(value.Count);
        value.ForEach(item => {
            FfiConverterTypeToolResourceInput.INSTANCE.Write(item, stream);
        });
    }

    /// <summary>
    /// One shared instance serves every caller, since the converter keeps no state of its own.
    /// </summary>
    public static FfiConverterSequenceTypeToolResourceInput INSTANCE = new FfiConverterSequenceTypeToolResourceInput();
}

/// <summary>
/// Same layout and null handling as the converter above, with each item encoded by
/// FfiConverterTypeToolSetItem.
/// </summary>
internal class FfiConverterSequenceTypeToolSetItem: FfiConverterRustBuffer<List<ToolSetItem>> {
    public override List<ToolSetItem> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<ToolSetItem>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeToolSetItem.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<ToolSetItem> value) {
        if (value == null) {
            return 4;
        }
        var sizeForLength = 4;
        var sizeForItems = value.Select(item => FfiConverterTypeToolSetItem.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<ToolSetItem> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        value.ForEach(item => {
            FfiConverterTypeToolSetItem.INSTANCE.Write(item, stream);
        });
    }

    public static FfiConverterSequenceTypeToolSetItem INSTANCE = new FfiConverterSequenceTypeToolSetItem();
}

/// <summary>
/// Same count-then-items layout, with each item encoded by FfiConverterTypeToolSetItemChild; a null
/// list is written as an empty one.
/// </summary>
internal class FfiConverterSequenceTypeToolSetItemChild: FfiConverterRustBuffer<List<ToolSetItemChild>> {
    public override List<ToolSetItemChild> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<ToolSetItemChild>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeToolSetItemChild.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<ToolSetItemChild> value) {
        if (value == null) {
            return 4;
        }
        var sizeForLength = 4;
        var sizeForItems = value.Select(item => FfiConverterTypeToolSetItemChild.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<ToolSetItemChild> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        value.ForEach(item => {
            FfiConverterTypeToolSetItemChild.INSTANCE.Write(item, stream);
        });
    }

    public static FfiConverterSequenceTypeToolSetItemChild INSTANCE = new FfiConverterSequenceTypeToolSetItemChild();
}

/// <summary>
/// Same layout for ToolSetItemChildInput lists; AllocationSize must keep matching what Write emits.
/// </summary>
internal class FfiConverterSequenceTypeToolSetItemChildInput: FfiConverterRustBuffer<List<ToolSetItemChildInput>> {
    public override List<ToolSetItemChildInput> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<ToolSetItemChildInput>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeToolSetItemChildInput.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<ToolSetItemChildInput> value) {
        if (value == null) {
            return 4;
        }
        var sizeForLength = 4;
        var sizeForItems = value.Select(item => FfiConverterTypeToolSetItemChildInput.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<ToolSetItemChildInput> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        value.ForEach(item => {
            FfiConverterTypeToolSetItemChildInput.INSTANCE.Write(item, stream);
        });
    }

    public static FfiConverterSequenceTypeToolSetItemChildInput INSTANCE = new FfiConverterSequenceTypeToolSetItemChildInput();
}

/// <summary>
/// Same layout for ToolSetItemInput lists, with elements handled by
/// FfiConverterTypeToolSetItemInput.
/// </summary>
internal class FfiConverterSequenceTypeToolSetItemInput: FfiConverterRustBuffer<List<ToolSetItemInput>> {
    public override List<ToolSetItemInput> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<ToolSetItemInput>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeToolSetItemInput.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<ToolSetItemInput> value) {
        if (value == null) {
            return 4;
        }
        var sizeForLength = 4;
        var sizeForItems = value.Select(item => FfiConverterTypeToolSetItemInput.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<ToolSetItemInput> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        value.ForEach(item => {
            FfiConverterTypeToolSetItemInput.INSTANCE.Write(item, stream);
        });
    }

    public static FfiConverterSequenceTypeToolSetItemInput INSTANCE = new FfiConverterSequenceTypeToolSetItemInput();
}

/// <summary>
/// Same layout for ToolSetLocator lists; IToolChestConfig.ToolSets returns a list of this element
/// type.
/// </summary>
internal class FfiConverterSequenceTypeToolSetLocator: FfiConverterRustBuffer<List<ToolSetLocator>> {
    public override List<ToolSetLocator> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<ToolSetLocator>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeToolSetLocator.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<ToolSetLocator> value) {
        if (value == null) {
            return 4;
        }
        var sizeForLength = 4;
        var sizeForItems = value.Select(item => FfiConverterTypeToolSetLocator.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<ToolSetLocator> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        value.ForEach(item => {
            FfiConverterTypeToolSetLocator.INSTANCE.Write(item, stream);
        });
    }

    public static FfiConverterSequenceTypeToolSetLocator INSTANCE = new FfiConverterSequenceTypeToolSetLocator();
}

/// <summary>
/// The handles' Changed tasks yield this type. Members take the default values 0 and 1 in
/// declaration order, so reordering them changes their numbers.
/// </summary>
public enum ChangeEvent {
    Local,
    Remote
}

/// <summary>
/// The eight members are numbered 0 to 7 in declaration order, and any reordering shifts those
/// values.
/// </summary>
public enum FitType {
    Fit,
    FitB,
    FitBh,
    FitBv,
    FitH,
    FitR,
    FitV,
    Xyz
}


/// <summary>
/// Direction argument of IExchangeHandle.ConnectPeer.
/// </summary>
public enum ConnectionDir {
    Incoming,
    Outgoing
}

/// <summary>
/// Answer that a SharePolicy gives for one document and peer.
/// </summary>
public enum ShareDecision {
    Share,
    NoShare
}

/// <summary>
/// Sequential layout places length before data in memory, in declaration order; reordering or
/// retyping these fields changes the layout seen across the native boundary.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct ForeignBytes {
    public int length;
    public IntPtr data;
}

/// <summary>
/// Lets a call wrapper turn the error buffer from a failed native call into an exception of type E.
/// </summary>
internal interface CallStatusErrorHandler<E> where E: Exception {
    E Lift(RustBuffer error_buf);
}


/// <summary>
/// Entry points that need no object. Each one lowers its inputs, calls the matching native function
/// through _UniffiHelpers, and lifts the returned value.
/// </summary>
public static class LibToolchest {
    public static double Add(double x, double y) {
            // Both doubles are lowered and passed with the status, and the native return value is
            // lifted back to a double.
            return FfiConverterDouble.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_func_add(FfiConverterDouble.INSTANCE.Lower(x), FfiConverterDouble.INSTANCE.Lower(y), ref _status)
    ));
    }
    /// <summary>
    /// The string is lowered and the native result lifted through the ToolSet converter. This call
    /// goes through RustCall, with no error converter.
    /// </summary>
    public static ToolSet FromBtxString(string contents) {
            return FfiConverterTypeToolSet.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_func_from_btx_string(FfiConverterString.INSTANCE.Lower(contents), ref _status)
    ));
    }
    public static void InitConsoleLogger(string level) {
            // RustCallWithError receives the RustError converter, so the error buffer of a failed
            // call is handed to it. level goes through the optional-string converter rather than
            // the plain one.
            _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE,
    (ref UniffiRustCallStatus _status) =>
_UniFFILib.uniffi_ctoolchest_fn_func_init_console_logger(FfiConverterOptionalString.INSTANCE.Lower(level), ref _status)
    );
    }
    /// <summary>
    /// path uses the plain string converter and level the optional one, as in InitConsoleLogger.
    /// </summary>
    public static void InitFileLogger(string path, string level) {
            _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE,
    (ref UniffiRustCallStatus _status) =>
_UniFFILib.uniffi_ctoolchest_fn_func_init_file_logger(FfiConverterString.INSTANCE.Lower(path), FfiConverterOptionalString.INSTANCE.Lower(level), ref _status)
    );
    }
    /// <summary>
    /// serviceName is lowered as a plain string and level as an optional string; errors go through
    /// the RustError converter.
    /// </summary>
    public static void InitOtelExporter(string serviceName, string level) {
            _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE,
    (ref UniffiRustCallStatus _status) =>
_UniFFILib.uniffi_ctoolchest_fn_func_init_otel_exporter(FfiConverterString.INSTANCE.Lower(serviceName), FfiConverterOptionalString.INSTANCE.Lower(level), ref _status)
    );
    }
    /// <summary>
    /// policy and peerId go through optional converters and path through the plain one. The policy
    /// is the SharePolicy interface declared below, which callers implement to answer ShouldShare.
    /// </summary>
    public static ExchangeMount InitWithFileStorage(SharePolicy policy, ActorId peerId, string path) {
            return FfiConverterTypeExchangeMount.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_func_init_with_file_storage(FfiConverterOptionalTypeSharePolicy.INSTANCE.Lower(policy), FfiConverterOptionalTypeActorId.INSTANCE.Lower(peerId), FfiConverterString.INSTANCE.Lower(path), ref _status)
    ));
    }
    /// <summary>
    /// Takes only the optional peer id; no share policy or path is passed.
    /// </summary>
    public static ExchangeMount InitWithInMemoryStorage(ActorId peerId) {
            return FfiConverterTypeExchangeMount.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_func_init_with_in_memory_storage(FfiConverterOptionalTypeActorId.INSTANCE.Lower(peerId), ref _status)
    ));
    }
    /// <summary>
    /// The native result is lifted as a byte array, and no error converter is supplied.
    /// </summary>
    public static byte[] ToRevuBlob(string value) {
            return FfiConverterByteArray.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_ctoolchest_fn_func_to_revu_blob(FfiConverterString.INSTANCE.Lower(value), ref _status)
    ));
    }
    /// <summary>
    /// The whole ToolSet is lowered through its converter and the string result lifted; errors go
    /// through the RustError converter.
    /// </summary>
    public static string ToXmlString(ToolSet value) {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE,
    (ref UniffiRustCallStatus _status) =>
_UniFFILib.uniffi_ctoolchest_fn_func_to_xml_string(FfiConverterTypeToolSet.INSTANCE.Lower(value), ref _status)
    ));
    }
}

/// <summary>
/// ConnectPeer is asynchronous and yields a PeerHandle, while both collection accessors return
/// synchronously.
/// </summary>
public interface IExchangeHandle {
    
    Task<PeerHandle> ConnectPeer(ConnectionDir direction, uint buffer)
;
    ToolSetCollection ToolsetCollection();
    UserConfigCollection UserConfigCollection();
    
}

/// <summary>
/// GetHandle gives the ExchangeHandle that reaches collections and peers; Stop returns a Task to
/// await.
/// </summary>
public interface IExchangeMount {
    
    ExchangeHandle GetHandle();
    Task Stop()
;
    
}

/// <summary>
/// Send and Receive carry raw byte arrays, and PeerId is also fetched asynchronously.
/// </summary>
public interface IPeerHandle {
    
    Task Disconnect()
;
    Task<ActorId> PeerId()
;
    Task<byte[]> Receive()
;
    Task Send(byte[] message)
;
    
}

public interface ISequence {
    
    bool Enabled();
    string Id();
    int Increment();
    string Prefix();
    bool Renumber();
    string ResetMode();
    int Start();
    string Style();
    string Suffix();
    
}

/// <summary>
/// Tool sets are addressed by DocumentId. ToolSets returns a list of ToolSetLocator, the element
/// type of the last sequence converter above.
/// </summary>
public interface IToolChestConfig {
    
    void AddToolSet(DocumentId id, string title);
    void RemoveToolSet(DocumentId id);
    void SetTitle(DocumentId id, string title);
    List<ToolSetLocator> ToolSets();
    
}

public interface IToolResource {
    
    string Data();
    string Id();
    void SetData(string data);
    
}

/// <summary>
/// InsertTool takes a position and PushTool none; both take a ToolSetItemInput and return a
/// ToolSetItem.
/// </summary>
public interface IToolSet {
    
    string BaselineScale();
    string CloudId();
    byte Count();
    bool? DoScale();
    ToolSetItem InsertTool(uint at, ToolSetItemInput input);
    List<ToolSetItem> Items();
    ToolSetItem PushTool(ToolSetItemInput input);
    void RemoveTool(DocumentId id);
    void ReorderTool(DocumentId id, uint to);
    void SetBaselineScale(string scale);
    void SetDoScale(bool doScale);
    void SetTitle(string value);
    string Title();
    string ToDebugString();
    float Version();
    
}

/// <summary>
/// Create takes a DocumentId and an initial ToolSet, and Find takes only the id; both yield a
/// ToolSetHandle asynchronously.
/// </summary>
public interface IToolSetCollection {
    
    Task<ToolSetHandle> Create(DocumentId id, ToolSet initial)
;
    Task<ToolSetHandle> Find(DocumentId id)
;
    
}

/// <summary>
/// Commit and CurrentState each come in a synchronous and an awaitable form. Changed yields a
/// ChangeEvent, either Local or Remote.
/// </summary>
public interface IToolSetHandle {
    
    Task<ChangeEvent> Changed()
;
    void Commit(ToolSet ts);
    Task CommitAsync(ToolSet ts)
;
    ToolSet CurrentState();
    Task<ToolSet> CurrentStateAsync()
;
    
}

/// <summary>
/// Most getters have a matching setter. AddResource and SetSequence take input types and return
/// ToolResource and Sequence.
/// </summary>
public interface IToolSetItem {
    
    Action Action();
    ToolResource AddResource(ToolResourceInput resource);
    List<ToolSetItemChild> Children();
    void DisableAction();
    void EnableAction();
    string Id();
    uint Index();
    string Mode();
    string Name();
    string Raw();
    void RemoveAction();
    void RemoveResource(string id);
    List<ToolResource> Resources();
    Sequence Sequence();
    void SetAction(Action action);
    void SetIndex(uint index);
    void SetMode(string mode);
    void SetName(string name);
    void SetRaw(string raw);
    Sequence SetSequence(SequenceInput sequence);
    void SetToolType(string toolType);
    void SetVersion(float version);
    void SetX(float x);
    void SetY(float y);
    string ToolType();
    float Version();
    float X();
    float Y();
    
}

/// <summary>
/// A smaller getter and setter set than IToolSetItem: position, index, raw text and tool type only.
/// </summary>
public interface IToolSetItemChild {
    
    string Id();
    uint Index();
    string Raw();
    void SetIndex(uint index);
    void SetRaw(string raw);
    void SetToolType(string toolType);
    void SetX(float x);
    void SetY(float y);
    string ToolType();
    float X();
    float Y();
    
}

/// <summary>
/// Mirrors IToolSetCollection, but the initial state is a ToolChestConfig and the result a
/// UserConfigHandle.
/// </summary>
public interface IUserConfigCollection {
    
    Task<UserConfigHandle> Create(DocumentId id, ToolChestConfig initial)
;
    Task<UserConfigHandle> Find(DocumentId id)
;
    
}

/// <summary>
/// Same shape as IToolSetHandle, with ToolChestConfig in place of ToolSet.
/// </summary>
public interface IUserConfigHandle {
    
    Task<ChangeEvent> Changed()
;
    void Commit(ToolChestConfig ts);
    Task CommitAsync(ToolChestConfig ts)
;
    ToolChestConfig CurrentState();
    Task<ToolChestConfig> CurrentStateAsync()
;
    
}

/// <summary>
/// Implemented by callers and passed to InitWithFileStorage. ShouldShare is asynchronous and
/// decides for one document and one peer at a time.
/// </summary>
public interface SharePolicy {
    
    Task<ShareDecision> ShouldShare(DocumentId documentId, ActorId peerId)
;
    
}

/// <summary>
/// Cdecl function-pointer type for callbacks from native code, taking a continuation handle and a
/// poll-result byte.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate void UniFfiFutureCallback(IntPtr continuationHandle, byte pollResult);

}
