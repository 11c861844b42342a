// The UniFFI runtime pieces that the generated bindings in this folder call (buffers, call status,
// big-endian stream, base and primitive converters, call helpers, async polling). They follow the
// UniFFI contract version 26 that _UniFFILib checks.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace SelviDex.Toolchest {

[StructLayout(LayoutKind.Sequential)]
internal struct RustBuffer {
    public ulong capacity;
    public ulong len;
    public IntPtr data;

    public static RustBuffer Alloc(int size) {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            var buffer = _UniFFILib.ffi_ctoolchest_rustbuffer_alloc(Convert.ToUInt64(size), ref status);
            if (buffer.data == IntPtr.Zero) {
                throw new AllocationException($"RustBuffer.Alloc() returned null data pointer (size={size})");
            }
            return buffer;
        });
    }

    public static void Free(RustBuffer buffer) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => _UniFFILib.ffi_ctoolchest_rustbuffer_free(buffer, ref status));
    }

    public BigEndianStream AsStream() {
        unsafe {
            return new BigEndianStream(new UnmanagedMemoryStream((byte*)data.ToPointer(), Convert.ToInt64(len)));
        }
    }

    public BigEndianStream AsWriteableStream() {
        unsafe {
            return new BigEndianStream(new UnmanagedMemoryStream((byte*)data.ToPointer(), Convert.ToInt64(capacity), Convert.ToInt64(capacity), FileAccess.Write));
        }
    }
}

[StructLayout(LayoutKind.Sequential)]
internal struct UniffiRustCallStatus {
    public sbyte code;
    public RustBuffer error_buf;

    public bool IsSuccess() { return code == 0; }
    public bool IsError() { return code == 1; }
    public bool IsPanic() { return code == 2; }
}

public class UniffiException: Exception {
    public UniffiException(): base() {}
    public UniffiException(string message): base(message) {}
}

public class UndeclaredErrorException: UniffiException {
    public UndeclaredErrorException(string message): base(message) {}
}

public class PanicException: UniffiException {
    public PanicException(string message): base(message) {}
}

public class AllocationException: UniffiException {
    public AllocationException(string message): base(message) {}
}

public class InternalException: UniffiException {
    public InternalException(string message): base(message) {}
}

public class UniffiContractVersionException: UniffiException {
    public UniffiContractVersionException(string message): base(message) {}
}

public class UniffiContractChecksumException: UniffiException {
    public UniffiContractChecksumException(string message): base(message) {}
}

public class StreamUnderflowException: UniffiException {
    public StreamUnderflowException(): base("not enough bytes left in the buffer") {}
}

/// <summary>Reads and writes the big-endian wire format of lifted and lowered values.</summary>
internal class BigEndianStream {
    Stream stream;
    public BigEndianStream(Stream stream) {
        this.stream = stream;
    }

    public bool HasRemaining() {
        return (stream.Length - stream.Position) > 0;
    }

    public long Position {
        get => stream.Position;
        set => stream.Position = value;
    }

    public void WriteBytes(byte[] value) { stream.Write(value, 0, value.Length); }
    public void WriteByte(byte value) { stream.WriteByte(value); }
    public void WriteSByte(sbyte value) { stream.WriteByte((byte)value); }
    public void WriteUInt(uint value) {
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }
    public void WriteULong(ulong value) {
        WriteUInt((uint)(value >> 32));
        WriteUInt((uint)value);
    }
    public void WriteInt(int value) { WriteUInt((uint)value); }
    public void WriteLong(long value) { WriteULong((ulong)value); }
    public void WriteFloat(float value) { WriteInt(BitConverter.ToInt32(BitConverter.GetBytes(value), 0)); }
    public void WriteDouble(double value) { WriteLong(BitConverter.DoubleToInt64Bits(value)); }

    public byte[] ReadBytes(int length) {
        CheckRemaining(length);
        byte[] result = new byte[length];
        int read = 0;
        while (read < length) {
            read += stream.Read(result, read, length - read);
        }
        return result;
    }
    public byte ReadByte() {
        CheckRemaining(1);
        return Convert.ToByte(stream.ReadByte());
    }
    public sbyte ReadSByte() { return (sbyte)ReadByte(); }
    public uint ReadUInt() {
        CheckRemaining(4);
        return (uint)(stream.ReadByte() << 24
            | stream.ReadByte() << 16
            | stream.ReadByte() << 8
            | stream.ReadByte());
    }
    public ulong ReadULong() {
        return (ulong)ReadUInt() << 32 | (ulong)ReadUInt();
    }
    public int ReadInt() { return (int)ReadUInt(); }
    public long ReadLong() { return (long)ReadULong(); }
    public float ReadFloat() { return BitConverter.ToSingle(BitConverter.GetBytes(ReadInt()), 0); }
    public double ReadDouble() { return BitConverter.Int64BitsToDouble(ReadLong()); }

    private void CheckRemaining(int length) {
        if (stream.Length - stream.Position < length) {
            throw new StreamUnderflowException();
        }
    }
}

/// <summary>Base of every converter: how a managed value crosses to the native side and back.</summary>
internal abstract class FfiConverter<CsType, FfiType> {
    public abstract CsType Lift(FfiType value);
    public abstract FfiType Lower(CsType value);
    public abstract CsType Read(BigEndianStream stream);
    public abstract int AllocationSize(CsType value);
    public abstract void Write(CsType value, BigEndianStream stream);

    public RustBuffer LowerIntoRustBuffer(CsType value) {
        var rbuf = RustBuffer.Alloc(AllocationSize(value));
        try {
            var stream = rbuf.AsWriteableStream();
            Write(value, stream);
            rbuf.len = Convert.ToUInt64(stream.Position);
            return rbuf;
        } catch {
            RustBuffer.Free(rbuf);
            throw;
        }
    }

    protected CsType LiftFromRustBuffer(RustBuffer rbuf) {
        var stream = rbuf.AsStream();
        try {
            var item = Read(stream);
            if (stream.HasRemaining()) {
                throw new InternalException("junk remaining in buffer after lifting, something is very wrong!!");
            }
            return item;
        } finally {
            RustBuffer.Free(rbuf);
        }
    }
}

internal abstract class FfiConverterRustBuffer<CsType>: FfiConverter<CsType, RustBuffer> {
    public override CsType Lift(RustBuffer value) {
        return LiftFromRustBuffer(value);
    }
    public override RustBuffer Lower(CsType value) {
        return LowerIntoRustBuffer(value);
    }
}

internal class FfiConverterUInt8: FfiConverter<byte, byte> {
    public static FfiConverterUInt8 INSTANCE = new FfiConverterUInt8();
    public override byte Lift(byte value) { return value; }
    public override byte Read(BigEndianStream stream) { return stream.ReadByte(); }
    public override byte Lower(byte value) { return value; }
    public override int AllocationSize(byte value) { return 1; }
    public override void Write(byte value, BigEndianStream stream) { stream.WriteByte(value); }
}

internal class FfiConverterInt32: FfiConverter<int, int> {
    public static FfiConverterInt32 INSTANCE = new FfiConverterInt32();
    public override int Lift(int value) { return value; }
    public override int Read(BigEndianStream stream) { return stream.ReadInt(); }
    public override int Lower(int value) { return value; }
    public override int AllocationSize(int value) { return 4; }
    public override void Write(int value, BigEndianStream stream) { stream.WriteInt(value); }
}

internal class FfiConverterUInt32: FfiConverter<uint, uint> {
    public static FfiConverterUInt32 INSTANCE = new FfiConverterUInt32();
    public override uint Lift(uint value) { return value; }
    public override uint Read(BigEndianStream stream) { return stream.ReadUInt(); }
    public override uint Lower(uint value) { return value; }
    public override int AllocationSize(uint value) { return 4; }
    public override void Write(uint value, BigEndianStream stream) { stream.WriteUInt(value); }
}

internal class FfiConverterFloat: FfiConverter<float, float> {
    public static FfiConverterFloat INSTANCE = new FfiConverterFloat();
    public override float Lift(float value) { return value; }
    public override float Read(BigEndianStream stream) { return stream.ReadFloat(); }
    public override float Lower(float value) { return value; }
    public override int AllocationSize(float value) { return 4; }
    public override void Write(float value, BigEndianStream stream) { stream.WriteFloat(value); }
}

internal class FfiConverterDouble: FfiConverter<double, double> {
    public static FfiConverterDouble INSTANCE = new FfiConverterDouble();
    public override double Lift(double value) { return value; }
    public override double Read(BigEndianStream stream) { return stream.ReadDouble(); }
    public override double Lower(double value) { return value; }
    public override int AllocationSize(double value) { return 8; }
    public override void Write(double value, BigEndianStream stream) { stream.WriteDouble(value); }
}

/// <summary>Booleans cross as one signed byte, 1 for true and 0 for false.</summary>
internal class FfiConverterBoolean: FfiConverter<bool, sbyte> {
    public static FfiConverterBoolean INSTANCE = new FfiConverterBoolean();
    public override bool Lift(sbyte value) { return value != 0; }
    public override bool Read(BigEndianStream stream) { return Lift(stream.ReadSByte()); }
    public override sbyte Lower(bool value) { return value ? (sbyte)1 : (sbyte)0; }
    public override int AllocationSize(bool value) { return 1; }
    public override void Write(bool value, BigEndianStream stream) { stream.WriteSByte(Lower(value)); }
}

/// <summary>
/// A string on its own is a buffer holding its UTF-8 bytes; inside a larger buffer it is a 4-byte
/// byte count followed by those bytes.
/// </summary>
internal class FfiConverterString: FfiConverter<string, RustBuffer> {
    public static FfiConverterString INSTANCE = new FfiConverterString();

    public override string Lift(RustBuffer value) {
        try {
            var bytes = value.AsStream().ReadBytes(Convert.ToInt32(value.len));
            return System.Text.Encoding.UTF8.GetString(bytes);
        } finally {
            RustBuffer.Free(value);
        }
    }

    public override string Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var bytes = stream.ReadBytes(length);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public override RustBuffer Lower(string value) {
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        var rbuf = RustBuffer.Alloc(bytes.Length);
        rbuf.AsWriteableStream().WriteBytes(bytes);
        return rbuf;
    }

    public override int AllocationSize(string value) {
        const int sizeForLength = 4;
        var sizeForString = System.Text.Encoding.UTF8.GetByteCount(value);
        return sizeForLength + sizeForString;
    }

    public override void Write(string value, BigEndianStream stream) {
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        stream.WriteInt(bytes.Length);
        stream.WriteBytes(bytes);
    }
}

internal class FfiConverterByteArray: FfiConverterRustBuffer<byte[]> {
    public static FfiConverterByteArray INSTANCE = new FfiConverterByteArray();

    public override byte[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        return stream.ReadBytes(length);
    }

    public override int AllocationSize(byte[] value) {
        return 4 + value.Length;
    }

    public override void Write(byte[] value, BigEndianStream stream) {
        stream.WriteInt(value.Length);
        stream.WriteBytes(value);
    }
}

/// <summary>Used by calls that declare no error type: any error the library reports is undeclared.</summary>
internal class NullCallStatusErrorHandler: CallStatusErrorHandler<UniffiException> {
    public static NullCallStatusErrorHandler INSTANCE = new NullCallStatusErrorHandler();

    public UniffiException Lift(RustBuffer error_buf) {
        RustBuffer.Free(error_buf);
        return new UndeclaredErrorException("library has returned an error not declared in UNIFFI interface file");
    }
}

internal static class _UniffiHelpers {
    public delegate void RustCallAction(ref UniffiRustCallStatus status);
    public delegate U RustCallFunc<out U>(ref UniffiRustCallStatus status);

    public static U RustCallWithError<U, E>(CallStatusErrorHandler<E> errorHandler, RustCallFunc<U> callback)
        where E: UniffiException
    {
        var status = new UniffiRustCallStatus();
        var return_value = callback(ref status);
        CheckCallStatus(errorHandler, status);
        return return_value;
    }

    public static void RustCallWithError<E>(CallStatusErrorHandler<E> errorHandler, RustCallAction callback)
        where E: UniffiException
    {
        _UniffiHelpers.RustCallWithError(errorHandler, (ref UniffiRustCallStatus status) => {
            callback(ref status);
            return 0;
        });
    }

    public static U RustCall<U>(RustCallFunc<U> callback) {
        return _UniffiHelpers.RustCallWithError(NullCallStatusErrorHandler.INSTANCE, callback);
    }

    public static void RustCall(RustCallAction callback) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            callback(ref status);
            return 0;
        });
    }

    /// <summary>
    /// Code 0 is success, 1 an error of the declared type (lifted by errorHandler), 2 a panic whose
    /// message, if any, is in error_buf; any other code is a broken contract.
    /// </summary>
    internal static void CheckCallStatus<E>(CallStatusErrorHandler<E> errorHandler, UniffiRustCallStatus status)
        where E: UniffiException
    {
        if (status.IsSuccess()) {
            return;
        } else if (status.IsError()) {
            throw errorHandler.Lift(status.error_buf);
        } else if (status.IsPanic()) {
            if (status.error_buf.len > 0) {
                throw new PanicException(FfiConverterString.INSTANCE.Lift(status.error_buf));
            } else {
                throw new PanicException("Rust panic");
            }
        } else {
            throw new InternalException($"Unknown RustCallStatus code: {status.code}");
        }
    }
}

internal static class _UniFFIAsync {
    internal const sbyte UNIFFI_RUST_FUTURE_POLL_READY = 0;

    internal static ConcurrentHandleMap<TaskCompletionSource<sbyte>> _async_handle_map = new ConcurrentHandleMap<TaskCompletionSource<sbyte>>();
    public static ConcurrentHandleMap<CancellationTokenSource> _foreign_futures_map = new ConcurrentHandleMap<CancellationTokenSource>();

    /// <summary>Called by the library when a polled future is ready or wants another poll.</summary>
    internal class UniffiRustFutureContinuationCallback {
        public static _UniFFILib.UniffiRustFutureContinuationCallback callback = Callback;

        public static void Callback(ulong continuationHandle, sbyte pollResult) {
            if (_async_handle_map.Remove(continuationHandle, out TaskCompletionSource<sbyte> task)) {
                task.SetResult(pollResult);
            } else {
                throw new InternalException($"Unable to find continuation handle: {continuationHandle}");
            }
        }
    }

    /// <summary>Called by the library when it no longer needs a future started on this side.</summary>
    public class UniffiForeignFutureFreeCallback {
        public static _UniFFILib.UniffiForeignFutureFree callback = Callback;

        public static void Callback(ulong handle) {
            if (_foreign_futures_map.Remove(handle, out CancellationTokenSource task)) {
                task.Cancel();
            } else {
                throw new InternalException($"Unable to find cancellation token: {handle}");
            }
        }
    }

    public delegate F CompleteFuncDelegate<F>(IntPtr ptr, ref UniffiRustCallStatus status);
    public delegate void CompleteActionDelegate(IntPtr ptr, ref UniffiRustCallStatus status);

    private static async Task PollFuture(IntPtr rustFuture, Action<IntPtr, IntPtr, IntPtr> pollFunc) {
        sbyte pollResult;
        do {
            var tcs = new TaskCompletionSource<sbyte>(TaskCreationOptions.RunContinuationsAsynchronously);
            IntPtr callback = Marshal.GetFunctionPointerForDelegate(UniffiRustFutureContinuationCallback.callback);
            ulong mapEntry = _async_handle_map.Insert(tcs);
            pollFunc(rustFuture, callback, (IntPtr)(long)mapEntry);
            pollResult = await tcs.Task;
        } while (pollResult != UNIFFI_RUST_FUTURE_POLL_READY);
    }

    public static async Task<T> UniffiRustCallAsync<T, F, E>(
        IntPtr rustFuture,
        Action<IntPtr, IntPtr, IntPtr> pollFunc,
        CompleteFuncDelegate<F> completeFunc,
        Action<IntPtr> freeFunc,
        Func<F, T> liftFunc,
        CallStatusErrorHandler<E> errorHandler
    ) where E: UniffiException
    {
        try {
            await PollFuture(rustFuture, pollFunc);
            var result = _UniffiHelpers.RustCallWithError(errorHandler, (ref UniffiRustCallStatus status) => completeFunc(rustFuture, ref status));
            return liftFunc(result);
        } finally {
            freeFunc(rustFuture);
        }
    }

    public static async Task UniffiRustCallAsync<E>(
        IntPtr rustFuture,
        Action<IntPtr, IntPtr, IntPtr> pollFunc,
        CompleteActionDelegate completeFunc,
        Action<IntPtr> freeFunc,
        CallStatusErrorHandler<E> errorHandler
    ) where E: UniffiException
    {
        try {
            await PollFuture(rustFuture, pollFunc);
            _UniffiHelpers.RustCallWithError(errorHandler, (ref UniffiRustCallStatus status) => completeFunc(rustFuture, ref status));
        } finally {
            freeFunc(rustFuture);
        }
    }
}
}
