using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SelviDex.Toolchest;
using Xunit;
using TcAction = SelviDex.Toolchest.Action;

namespace Mirilix.Tests.SelviDexToolchest
{
    // The part wraps the native "ctoolchest" library. These tests run the managed half of each
    // crossing (wire encoding of arguments and results, error mapping, callback handles, struct
    // layout); the last one shows that every job goes on into the native library, absent here.
    public class ToolchestBindingTests
    {
        static byte[] Encode<T>(FfiConverterRustBuffer<T> conv, T value)
        {
            var ms = new MemoryStream();
            conv.Write(value, new BigEndianStream(ms));
            Assert.Equal(conv.AllocationSize(value), (int)ms.Length);
            return ms.ToArray();
        }

        static T Decode<T>(FfiConverterRustBuffer<T> conv, byte[] bytes)
        {
            var stream = new BigEndianStream(new MemoryStream(bytes));
            var value = conv.Read(stream);
            Assert.False(stream.HasRemaining());
            return value;
        }

        [Fact]
        public void ToolAction_ArgumentRoundTripsThroughTheWireFormat()
        {
            var goTo = new TcAction("a1", true, new ActionType.GoToR("plan.pdf", true, 3, FitType.Xyz, new List<float> { 1.5f, -2f }));
            var bytes = Encode(FfiConverterTypeAction.INSTANCE, goTo);
            // optional id: present flag, length 2, "a1"; enabled; GoToR tag 2
            Assert.Equal(new byte[] { 1, 0, 0, 0, 2, (byte)'a', (byte)'1', 1, 0, 0, 0, 2 }, bytes.Take(12).ToArray());
            var back = (ActionType.GoToR)Decode(FfiConverterTypeAction.INSTANCE, bytes).action;
            Assert.Equal(("plan.pdf", true, 3u, FitType.Xyz), (back.path, back.relative, back.page, back.destination));
            Assert.Equal(new List<float> { 1.5f, -2f }, back.@params);

            // A GoToR without params and a link without DMS path stay null, not empty.
            var noParams = Decode(FfiConverterTypeAction.INSTANCE, Encode(FfiConverterTypeAction.INSTANCE,
                new TcAction(null, false, new ActionType.GoToR("x", false, 0, FitType.Fit, null))));
            Assert.Null(noParams.id);
            Assert.Null(((ActionType.GoToR)noParams.action).@params);
            var uri = (ActionType.Uri)Decode(FfiConverterTypeAction.INSTANCE, Encode(FfiConverterTypeAction.INSTANCE,
                new TcAction("u", true, new ActionType.Uri("https://example.test", null)))).action;
            Assert.Equal("https://example.test", uri.uri);
            Assert.Null(uri.dms);
        }

        [Fact]
        public void ToolSetLocators_ListKeepsOrderAndOptionalListKeepsNullApartFromEmpty()
        {
            var list = new List<ToolSetLocator> { new ToolSetLocator("id-1", "Civil"), new ToolSetLocator("id-2", "Électrique") };
            var back = Decode(FfiConverterSequenceTypeToolSetLocator.INSTANCE, Encode(FfiConverterSequenceTypeToolSetLocator.INSTANCE, list));
            Assert.Equal(list, back);

            Assert.Equal(new byte[] { 0 }, Encode(FfiConverterOptionalSequenceTypeToolSetLocator.INSTANCE, null));
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0 }, Encode(FfiConverterOptionalSequenceTypeToolSetLocator.INSTANCE, new List<ToolSetLocator>()));
            Assert.Null(Decode(FfiConverterOptionalSequenceTypeToolSetLocator.INSTANCE, new byte[] { 0 }));
            // The plain list writes null as an empty list.
            Assert.Empty(Decode(FfiConverterSequenceTypeToolSetLocator.INSTANCE, Encode(FfiConverterSequenceTypeToolSetLocator.INSTANCE, null)));
        }

        [Fact]
        public void MalformedWireData_IsRejected()
        {
            // Unknown variant tag, unknown enum values (wire 0 and past the end), a null variant,
            // and a buffer cut short.
            Assert.Throws<InternalException>(() => Decode(FfiConverterTypeActionType.INSTANCE, new byte[] { 0, 0, 0, 0 }));
            Assert.Throws<InternalException>(() => Decode(FfiConverterTypeChangeEvent.INSTANCE, new byte[] { 0, 0, 0, 0 }));
            Assert.Throws<InternalException>(() => Decode(FfiConverterTypeFitType.INSTANCE, new byte[] { 0, 0, 0, 9 }));
            Assert.Equal(FitType.Xyz, Decode(FfiConverterTypeFitType.INSTANCE, new byte[] { 0, 0, 0, 8 }));
            Assert.Equal(ChangeEvent.Remote, Decode(FfiConverterTypeChangeEvent.INSTANCE, new byte[] { 0, 0, 0, 2 }));
            Assert.Throws<InternalException>(() => FfiConverterTypeActionType.INSTANCE.AllocationSize(null));
            var truncated = Encode(FfiConverterTypeToolSetLocator.INSTANCE, new ToolSetLocator("abc", "title"));
            Assert.ThrowsAny<UniffiException>(() => Decode(FfiConverterTypeToolSetLocator.INSTANCE, truncated.Take(truncated.Length - 1).ToArray()));
        }

        [Fact]
        public void NativeErrors_MapToTheirExceptionClasses()
        {
            var expected = new[] {
                typeof(RustException.ModelException), typeof(RustException.StorageException), typeof(RustException.ExchangeException),
                typeof(RustException.DocHandleException), typeof(RustException.HandleDisconnected), typeof(RustException.LockTimeoutException),
                typeof(RustException.DocHandleSyncException), typeof(RustException.ObserverDisconnected), typeof(RustException.SyncResponseMissing),
                typeof(RustException.NetworkMessageEncoding), typeof(RustException.UnknownException) };
            for (int code = 1; code <= expected.Length; code++)
            {
                var ex = Decode(FfiConverterTypeRustError.INSTANCE, new byte[] { 0, 0, 0, (byte)code });
                Assert.IsType(expected[code - 1], ex);
                Assert.Equal(new byte[] { 0, 0, 0, (byte)code }, Encode(FfiConverterTypeRustError.INSTANCE, ex));
            }
            Assert.Throws<InternalException>(() => Decode(FfiConverterTypeRustError.INSTANCE, new byte[] { 0, 0, 0, 12 }));

            var share = Decode(FfiConverterTypeShareDecisionError.INSTANCE,
                Encode(FfiConverterTypeShareDecisionError.INSTANCE, new ShareDecisionException.UnexpectedException("no peer")));
            Assert.Equal("no peer", Assert.IsType<ShareDecisionException.UnexpectedException>(share).v1);
        }

        [Fact]
        public void CallStatus_SuccessReturnsAndPanicOrUnknownCodesThrow()
        {
            Assert.Equal(42, _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE,
                (ref UniffiRustCallStatus s) => { s.code = 0; return 42; }));
            Assert.Equal("Rust panic", Assert.Throws<PanicException>(() => _UniffiHelpers.RustCall(
                (ref UniffiRustCallStatus s) => { s.code = 2; })).Message);
            Assert.Throws<InternalException>(() => _UniffiHelpers.RustCallWithError(FfiConverterTypeRustError.INSTANCE,
                (ref UniffiRustCallStatus s) => { s.code = 5; return 0; }));
        }

        class FixedPolicy : SharePolicy
        {
            public Task<ShareDecision> ShouldShare(DocumentId documentId, ActorId peerId) => Task.FromResult(ShareDecision.NoShare);
        }

        [Fact]
        public void SharePolicyCallback_GetsItsOwnHandleUntilFreed()
        {
            var policy = new FixedPolicy();
            var conv = FfiConverterTypeSharePolicy.INSTANCE;
            ulong h1 = (ulong)conv.Lower(policy).ToInt64(), h2 = (ulong)conv.Lower(policy).ToInt64();
            Assert.NotEqual(0UL, h1);
            Assert.NotEqual(h1, h2);
            Assert.True(conv.handleMap.TryGet(h2, out var found));
            Assert.Same(policy, found);
            Assert.True(conv.handleMap.Remove(h1));
            Assert.False(conv.handleMap.TryGet(h1, out _));
            Assert.Throws<InternalException>(() => conv.handleMap.Get(h1));
            conv.handleMap.Remove(h2);
        }

        [Fact]
        public void CallbackStructs_KeepTheFieldOrderTheLibraryReads()
        {
            Assert.Equal(0, (int)Marshal.OffsetOf(typeof(_UniFFILib.UniffiVTableCallbackInterfaceSharePolicy), "shouldShare"));
            Assert.Equal(IntPtr.Size, (int)Marshal.OffsetOf(typeof(_UniFFILib.UniffiVTableCallbackInterfaceSharePolicy), "uniffiFree"));
            Assert.Equal(0, (int)Marshal.OffsetOf(typeof(_UniFFILib.UniffiForeignFuture), "handle"));
            Assert.Equal(0, (int)Marshal.OffsetOf(typeof(_UniFFILib.UniffiForeignFutureStructRustBuffer), "returnValue"));
            Assert.True((int)Marshal.OffsetOf(typeof(_UniFFILib.UniffiForeignFutureStructRustBuffer), "callStatus") > 0);
            Assert.Equal(0, (int)Marshal.OffsetOf(typeof(ForeignBytes), "length"));
        }

        [Fact]
        public void Jobs_ReachTheNativeLibrary_WhichIsAbsentHere()
        {
            // The first native call runs the load checks; without ctoolchest they fail, and every
            // later call fails the same way.
            var first = Assert.Throws<TypeInitializationException>(() => LibToolchest.Add(1, 2));
            Assert.IsAssignableFrom<DllNotFoundException>(first.InnerException);
            Assert.Throws<TypeInitializationException>(() => DocumentId.TryFromString("8f1c"));
        }
    }
}
