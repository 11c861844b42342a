/*
 * Converts Toolchest values to and from the byte layout that BigEndianStream reads and writes.
 * Each type has one converter object, reached through a static INSTANCE field. In every converter
 * the three methods must stay in step: AllocationSize must return exactly the number of bytes
 * Write emits, and Read must consume fields in the same order Write produced them. Enums travel as
 * a 4-byte code equal to the member's value plus one. Tagged variants and error types travel as a
 * 4-byte case number followed by that case's fields, optionals as a presence byte before the inner
 * value, and lists as a 4-byte count before their items. Converters nest by calling each other's
 * INSTANCE, so ActionType's GoToR case reaches the FitType and optional float-list converters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace SelviDex.Toolchest {
    /// <summary>
    /// Encodes ActionType as a 4-byte case tag (1 for Uri, 2 for GoToR, 3 for Launch) followed by
    /// that case's fields. The tag numbers in Read, AllocationSize and Write must agree, or a value
    /// written as one case would decode as another.
    /// </summary>
    internal class FfiConverterTypeActionType: FfiConverterRustBuffer<ActionType> {
        /// <summary>
        /// The singleton is typed as the base converter, so callers reach it only through Read,
        /// AllocationSize and Write.
        /// </summary>
        public static FfiConverterRustBuffer<ActionType> INSTANCE = new FfiConverterTypeActionType();
    
        /// <summary>
        /// Reads the tag first, then each field through its own converter. C# evaluates constructor
        /// arguments left to right, so the argument order in each case is the byte order consumed
        /// from the stream.
        /// </summary>
        public override ActionType Read(BigEndianStream stream) {
            var value = stream.ReadInt();
            switch (value) {
                case 1: return new ActionType.Uri(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterOptionalString.INSTANCE.Read(stream)
                    );
                // GoToR consumes five fields in sequence: a path string, a boolean, an unsigned
                // 32-bit page, a FitType code and an optional list of floats. These match the five
                // Write calls for the same case.
                case 2: return new ActionType.GoToR(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterBoolean.INSTANCE.Read(stream),
                    FfiConverterUInt32.INSTANCE.Read(stream),
                    FfiConverterTypeFitType.INSTANCE.Read(stream),
                    FfiConverterOptionalSequenceFloat.INSTANCE.Read(stream)
                    );
                case 3: return new ActionType.Launch(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterBoolean.INSTANCE.Read(stream)
                    );
                // Any tag other than 1, 2 or 3, including 0, stops decoding with InternalException
                // rather than picking a case. By then the 4 tag bytes have already been consumed.
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeActionType.Read()");
            }
        }
    
        /// <summary>
        /// Adds the 4 tag bytes to each field's own size, so a buffer can be sized before Write
        /// runs. For example, a Uri whose dms is null costs 4, plus the string size of uri, plus 1
        /// byte for the absent optional.
        /// </summary>
        public override int AllocationSize(ActionType value) {
            switch (value) {
                case ActionType.Uri _: return 4 + FfiConverterString.INSTANCE.AllocationSize(((ActionType.Uri)value).uri) + FfiConverterOptionalString.INSTANCE.AllocationSize(((ActionType.Uri)value).dms);
                // GoToR's total includes a fixed 4 bytes for the destination, because the FitType
                // converter always returns 4. It also includes just 1 byte for @params when that
                // list is null.
                case ActionType.GoToR _: return 4 + FfiConverterString.INSTANCE.AllocationSize(((ActionType.GoToR)value).path) + FfiConverterBoolean.INSTANCE.AllocationSize(((ActionType.GoToR)value).relative) + FfiConverterUInt32.INSTANCE.AllocationSize(((ActionType.GoToR)value).page) + FfiConverterTypeFitType.INSTANCE.AllocationSize(((ActionType.GoToR)value).destination) + FfiConverterOptionalSequenceFloat.INSTANCE.AllocationSize(((ActionType.GoToR)value).@params);
                case ActionType.Launch _: return 4 + FfiConverterString.INSTANCE.AllocationSize(((ActionType.Launch)value).path) + FfiConverterBoolean.INSTANCE.AllocationSize(((ActionType.Launch)value).relative);
                // A null ActionType matches no type pattern and lands here, so sizing throws
                // instead of returning a size for null.
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeActionType.AllocationSize()");
            }
        }
    
        /// <summary>
        /// Writes the tag, then the fields in the same order Read consumes them. Reordering fields
        /// in one method but not the other would shift every later field and corrupt the decode.
        /// </summary>
        public override void Write(ActionType value, BigEndianStream stream) {
            switch (value) {
                case ActionType.Uri _: {
                    stream.WriteInt(1);
                    FfiConverterString.INSTANCE.Write(((ActionType.Uri)value).uri, stream);
                    FfiConverterOptionalString.INSTANCE.Write(((ActionType.Uri)value).dms, stream);
                    break;
                }
                case ActionType.GoToR _: {
                    stream.WriteInt(2);
                    FfiConverterString.INSTANCE.Write(((ActionType.GoToR)value).path, stream);
                    FfiConverterBoolean.INSTANCE.Write(((ActionType.GoToR)value).relative, stream);
                    FfiConverterUInt32.INSTANCE.Write(((ActionType.GoToR)value).page, stream);
                    FfiConverterTypeFitType.INSTANCE.Write(((ActionType.GoToR)value).destination, stream);
                    FfiConverterOptionalSequenceFloat.INSTANCE.Write(((ActionType.GoToR)value).@params, stream);
                    break;
                }
                case ActionType.Launch _: {
                    stream.WriteInt(3);
                    FfiConverterString.INSTANCE.Write(((ActionType.Launch)value).path, stream);
                    FfiConverterBoolean.INSTANCE.Write(((ActionType.Launch)value).relative, stream);
                    break;
                }
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeActionType.Write()");
            }
        }
    
    }
    
    /// <summary>
    /// Stores a ChangeEvent as its integer value plus one in a single 4-byte int. Read undoes the
    /// shift and rejects codes that map to no declared member.
    /// </summary>
    internal class FfiConverterTypeChangeEvent: FfiConverterRustBuffer<ChangeEvent> {
        public static FfiConverterTypeChangeEvent INSTANCE = new FfiConverterTypeChangeEvent();
    
        public override ChangeEvent Read(BigEndianStream stream) {
            // Subtracting 1 maps wire code 1 to enum value 0. A wire code of 0 becomes -1, which
            // Enum.IsDefined rejects unless the enum declares -1.
            var value = stream.ReadInt() - 1;
            if (!Enum.IsDefined(typeof(ChangeEvent), value)) {
                // The message reports the already-shifted value, so a wire code of 7 appears as
                // '6'.
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeChangeEvent.Read()");
            }
            return (ChangeEvent)value;
        }
    
        public override int AllocationSize(ChangeEvent value) {
            // The size is fixed at 4 bytes for every value, since only the int code is written.
            return 4;
        }
    
        public override void Write(ChangeEvent value, BigEndianStream stream) {
            // The +1 here is the inverse of the -1 in Read, and the two must change together.
            stream.WriteInt((int)value + 1);
        }
    }
    
    
    /// <summary>
    /// Uses the same shifted 4-byte code as ChangeEvent. Wire code 1 reads as ConnectionDir value
    /// 0, and writing value 0 emits 1.
    /// </summary>
    internal class FfiConverterTypeConnectionDir: FfiConverterRustBuffer<ConnectionDir> {
        public static FfiConverterTypeConnectionDir INSTANCE = new FfiConverterTypeConnectionDir();
    
        public override ConnectionDir Read(BigEndianStream stream) {
            // An unmatched code, such as 0 shifted to -1, raises InternalException instead of
            // producing an undeclared ConnectionDir.
            var value = stream.ReadInt() - 1;
            if (!Enum.IsDefined(typeof(ConnectionDir), value)) {
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeConnectionDir.Read()");
            }
            return (ConnectionDir)value;
        }
    
        public override int AllocationSize(ConnectionDir value) {
            return 4;
        }
    
        public override void Write(ConnectionDir value, BigEndianStream stream) {
            stream.WriteInt((int)value + 1);
        }
    }
    
    
    /// <summary>
    /// Encodes FitType with the shifted 4-byte scheme. It is reached from ActionType.GoToR as the
    /// destination field, so its fixed 4 bytes feed GoToR's size.
    /// </summary>
    internal class FfiConverterTypeFitType: FfiConverterRustBuffer<FitType> {
        public static FfiConverterTypeFitType INSTANCE = new FfiConverterTypeFitType();
    
        public override FitType Read(BigEndianStream stream) {
            // Wire code 3, for example, becomes value 2 and is accepted only if FitType defines 2.
            var value = stream.ReadInt() - 1;
            if (!Enum.IsDefined(typeof(FitType), value)) {
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeFitType.Read()");
            }
            return (FitType)value;
        }
    
        public override int AllocationSize(FitType value) {
            return 4;
        }
    
        public override void Write(FitType value, BigEndianStream stream) {
            stream.WriteInt((int)value + 1);
        }
    }
    
    
    /// <summary>
    /// Base of the errors decoded by FfiConverterTypeRustError. Its constructors are private, so
    /// only the nested classes below can derive from it directly. Each nested case is identified by
    /// its type alone and carries no fields.
    /// </summary>
    public class RustException: UniffiException {
        RustException() {}
        RustException(string Message): base(Message) {}
        
        
        /// <summary>
        /// Each nested constructor implicitly chains to the private parameterless base constructor,
        /// which nested types are allowed to call.
        /// </summary>
        public class ModelException: RustException {
            public ModelException() {}
        }
        
        public class StorageException: RustException {
            public StorageException() {}
        }
        
        public class ExchangeException: RustException {
            public ExchangeException() {}
        }
        
        public class DocHandleException: RustException {
            public DocHandleException() {}
        }
        
        public class HandleDisconnected: RustException {
            public HandleDisconnected() {}
        }
        
        public class LockTimeoutException: RustException {
            public LockTimeoutException() {}
        }
        
        public class DocHandleSyncException: RustException {
            public DocHandleSyncException() {}
        }
        
        public class ObserverDisconnected: RustException {
            public ObserverDisconnected() {}
        }
        
        public class SyncResponseMissing: RustException {
            public SyncResponseMissing() {}
        }
        
        public class NetworkMessageEncoding: RustException {
            public NetworkMessageEncoding() {}
        }
        
        public class UnknownException: RustException {
            public UnknownException() {}
        }
        
    }
    
    /// <summary>
    /// Maps RustException subclasses to codes 1 through 11, in the order the nested classes are
    /// declared. Because no case carries fields, the code is the whole encoding. The class is also
    /// declared as a CallStatusErrorHandler for RustException, so it can be passed wherever that
    /// handler type is expected.
    /// </summary>
    internal class FfiConverterTypeRustError: FfiConverterRustBuffer<RustException>, CallStatusErrorHandler<RustException> {
        public static FfiConverterTypeRustError INSTANCE = new FfiConverterTypeRustError();
    
        /// <summary>
        /// Each decode builds a fresh exception with the default message, so only the case survives
        /// a round trip.
        /// </summary>
        public override RustException Read(BigEndianStream stream) {
            var value = stream.ReadInt();
            switch (value) {
                case 1: return new RustException.ModelException();
                case 2: return new RustException.StorageException();
                case 3: return new RustException.ExchangeException();
                case 4: return new RustException.DocHandleException();
                case 5: return new RustException.HandleDisconnected();
                case 6: return new RustException.LockTimeoutException();
                case 7: return new RustException.DocHandleSyncException();
                case 8: return new RustException.ObserverDisconnected();
                case 9: return new RustException.SyncResponseMissing();
                case 10: return new RustException.NetworkMessageEncoding();
                case 11: return new RustException.UnknownException();
                // A code of 0 or anything above 11 raises InternalException instead of returning a
                // RustException.
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeRustError.Read()");
            }
        }
        
        /// <summary>
        /// Every case costs exactly 4 bytes, the code alone. A null value matches no pattern,
        /// reaches the default branch and throws.
        /// </summary>
        public override int AllocationSize(RustException value) {
            switch (value) {
                case RustException.ModelException _: return 4;
                case RustException.StorageException _: return 4;
                case RustException.ExchangeException _: return 4;
                case RustException.DocHandleException _: return 4;
                case RustException.HandleDisconnected _: return 4;
                case RustException.LockTimeoutException _: return 4;
                case RustException.DocHandleSyncException _: return 4;
                case RustException.ObserverDisconnected _: return 4;
                case RustException.SyncResponseMissing _: return 4;
                case RustException.NetworkMessageEncoding _: return 4;
                case RustException.UnknownException _: return 4;
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeRustError.AllocationSize()");
            }
        }
        
        /// <summary>
        /// Type patterns also match subclasses. A class derived from, say, StorageException would
        /// be written as code 2 and read back as a plain StorageException.
        /// </summary>
        public override void Write(RustException value, BigEndianStream stream) {
            switch (value) {
                case RustException.ModelException _: {
                    stream.WriteInt(1);
                    break;
                }
                case RustException.StorageException _: {
                    stream.WriteInt(2);
                    break;
                }
                case RustException.ExchangeException _: {
                    stream.WriteInt(3);
                    break;
                }
                case RustException.DocHandleException _: {
                    stream.WriteInt(4);
                    break;
                }
                case RustException.HandleDisconnected _: {
                    stream.WriteInt(5);
                    break;
                }
                case RustException.LockTimeoutException _: {
                    stream.WriteInt(6);
                    break;
                }
                case RustException.DocHandleSyncException _: {
                    stream.WriteInt(7);
                    break;
                }
                case RustException.ObserverDisconnected _: {
                    stream.WriteInt(8);
                    break;
                }
                case RustException.SyncResponseMissing _: {
                    stream.WriteInt(9);
                    break;
                }
                case RustException.NetworkMessageEncoding _: {
                    stream.WriteInt(10);
                    break;
                }
                case RustException.UnknownException _: {
                    stream.WriteInt(11);
                    break;
                }
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeRustError.Write()");
            }
        }
        
    }
    
    
    /// <summary>
    /// Encodes ShareDecision with the same value-plus-one 4-byte code as the other enums here.
    /// </summary>
    internal class FfiConverterTypeShareDecision: FfiConverterRustBuffer<ShareDecision> {
        public static FfiConverterTypeShareDecision INSTANCE = new FfiConverterTypeShareDecision();
    
        public override ShareDecision Read(BigEndianStream stream) {
            // Wire code 1 maps to value 0. Codes that Enum.IsDefined does not accept after the
            // shift raise InternalException with the shifted value in the message.
            var value = stream.ReadInt() - 1;
            if (!Enum.IsDefined(typeof(ShareDecision), value)) {
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeShareDecision.Read()");
            }
            return (ShareDecision)value;
        }
    
        public override int AllocationSize(ShareDecision value) {
            return 4;
        }
    
        public override void Write(ShareDecision value, BigEndianStream stream) {
            stream.WriteInt((int)value + 1);
        }
    }
    
    
    /// <summary>
    /// Base for ShareDecision errors. Its private constructors limit direct subclasses to the
    /// nested UnexpectedException.
    /// </summary>
    public class ShareDecisionException: UniffiException {
        ShareDecisionException() {}
        ShareDecisionException(string Message): base(Message) {}
        
        
        public class UnexpectedException: ShareDecisionException {
            public string v1;
            public UnexpectedException(string v1): base("@v1=" + v1) {
                this.v1 = v1;
            }
        }
        
    }
    
    /// <summary>
    /// Encodes ShareDecisionException as code 1 followed by the UnexpectedException string. It also
    /// serves as the CallStatusErrorHandler for this exception type.
    /// </summary>
    internal class FfiConverterTypeShareDecisionError: FfiConverterRustBuffer<ShareDecisionException>, CallStatusErrorHandler<ShareDecisionException> {
        public static FfiConverterTypeShareDecisionError INSTANCE = new FfiConverterTypeShareDecisionError();
    
        public override ShareDecisionException Read(BigEndianStream stream) {
            var value = stream.ReadInt();
            switch (value) {
                // The string following the code becomes both the v1 field and part of the message,
                // through UnexpectedException's constructor.
                case 1: return new ShareDecisionException.UnexpectedException(
                    FfiConverterString.INSTANCE.Read(stream)
                    );
                // Any code other than 1 is rejected, since UnexpectedException is the only case
                // defined.
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeShareDecisionError.Read()");
            }
        }
        
        public override int AllocationSize(ShareDecisionException value) {
            switch (value) {
                // Here the pattern variable v1 is the exception itself, and v1.v1 is its string
                // field. The size is 4 bytes for the code plus the string's own size.
                case ShareDecisionException.UnexpectedException v1: return 4 + FfiConverterString.INSTANCE.AllocationSize(v1.v1);
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeShareDecisionError.AllocationSize()");
            }
        }
        
        public override void Write(ShareDecisionException value, BigEndianStream stream) {
            switch (value) {
                case ShareDecisionException.UnexpectedException v1: {
                    stream.WriteInt(1);
                    // The string follows the code, which is the order Read expects.
                    FfiConverterString.INSTANCE.Write(v1.v1, stream);
                    break;
                }
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeShareDecisionError.Write()");
            }
        }
        
    }
    
    
    /// <summary>
    /// Prefixes a bool? with one presence byte: 0 for null, or 1 followed by the boolean's own
    /// encoding.
    /// </summary>
    internal class FfiConverterOptionalBoolean: FfiConverterRustBuffer<bool?> {
        public static FfiConverterOptionalBoolean INSTANCE = new FfiConverterOptionalBoolean();
    
        public override bool? Read(BigEndianStream stream) {
            // Read treats any nonzero presence byte as present, while Write only ever emits 0 or
            // 1.
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterBoolean.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(bool? value) {
            if (value == null) {
                return 1;
            } else {
                // A present value costs the presence byte plus whatever the boolean converter
                // reports for the payload.
                return 1 + FfiConverterBoolean.INSTANCE.AllocationSize((bool)value);
            }
        }
    
        public override void Write(bool? value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterBoolean.INSTANCE.Write((bool)value, stream);
            }
        }
    }
    
    
    
    /// <summary>
    /// Marks a string as absent with a 0 byte. An empty string is still present, written as 1
    /// followed by an empty string encoding, so null and "" stay distinct.
    /// </summary>
    internal class FfiConverterOptionalString: FfiConverterRustBuffer<string> {
        public static FfiConverterOptionalString INSTANCE = new FfiConverterOptionalString();
    
        public override string Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterString.INSTANCE.Read(stream);
        }
    
        /// <summary>
        /// A null dms in ActionType.Uri therefore contributes a single byte to that case's size.
        /// </summary>
        public override int AllocationSize(string value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterString.INSTANCE.AllocationSize((string)value);
            }
        }
    
        public override void Write(string value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterString.INSTANCE.Write((string)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Wraps the ActorId converter with the presence byte. A null reference means absent, and
    /// anything else is written as 1 plus the full ActorId encoding.
    /// </summary>
    internal class FfiConverterOptionalTypeActorId: FfiConverterRustBuffer<ActorId> {
        public static FfiConverterOptionalTypeActorId INSTANCE = new FfiConverterOptionalTypeActorId();
    
        public override ActorId Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeActorId.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(ActorId value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeActorId.INSTANCE.AllocationSize((ActorId)value);
            }
        }
    
        public override void Write(ActorId value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeActorId.INSTANCE.Write((ActorId)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Same presence-byte wrapper, delegating the payload to the Sequence converter. Null
    /// round-trips as null.
    /// </summary>
    internal class FfiConverterOptionalTypeSequence: FfiConverterRustBuffer<Sequence> {
        public static FfiConverterOptionalTypeSequence INSTANCE = new FfiConverterOptionalTypeSequence();
    
        public override Sequence Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeSequence.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(Sequence value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeSequence.INSTANCE.AllocationSize((Sequence)value);
            }
        }
    
        public override void Write(Sequence value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeSequence.INSTANCE.Write((Sequence)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the SequenceInput converter. Its size is 1 for null, or 1 plus
    /// the inner size.
    /// </summary>
    internal class FfiConverterOptionalTypeSequenceInput: FfiConverterRustBuffer<SequenceInput> {
        public static FfiConverterOptionalTypeSequenceInput INSTANCE = new FfiConverterOptionalTypeSequenceInput();
    
        public override SequenceInput Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeSequenceInput.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(SequenceInput value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeSequenceInput.INSTANCE.AllocationSize((SequenceInput)value);
            }
        }
    
        public override void Write(SequenceInput value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeSequenceInput.INSTANCE.Write((SequenceInput)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the SharePolicy converter. Read stops after a single 0 byte
    /// without touching the inner converter.
    /// </summary>
    internal class FfiConverterOptionalTypeSharePolicy: FfiConverterRustBuffer<SharePolicy> {
        public static FfiConverterOptionalTypeSharePolicy INSTANCE = new FfiConverterOptionalTypeSharePolicy();
    
        public override SharePolicy Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeSharePolicy.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(SharePolicy value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeSharePolicy.INSTANCE.AllocationSize((SharePolicy)value);
            }
        }
    
        public override void Write(SharePolicy value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeSharePolicy.INSTANCE.Write((SharePolicy)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the ToolChestConfig converter, with the same 1 or 1-plus-inner
    /// sizing.
    /// </summary>
    internal class FfiConverterOptionalTypeToolChestConfig: FfiConverterRustBuffer<ToolChestConfig> {
        public static FfiConverterOptionalTypeToolChestConfig INSTANCE = new FfiConverterOptionalTypeToolChestConfig();
    
        public override ToolChestConfig Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeToolChestConfig.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(ToolChestConfig value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeToolChestConfig.INSTANCE.AllocationSize((ToolChestConfig)value);
            }
        }
    
        public override void Write(ToolChestConfig value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeToolChestConfig.INSTANCE.Write((ToolChestConfig)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the ToolSet converter. Write's byte count matches
    /// AllocationSize in both branches.
    /// </summary>
    internal class FfiConverterOptionalTypeToolSet: FfiConverterRustBuffer<ToolSet> {
        public static FfiConverterOptionalTypeToolSet INSTANCE = new FfiConverterOptionalTypeToolSet();
    
        public override ToolSet Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeToolSet.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(ToolSet value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeToolSet.INSTANCE.AllocationSize((ToolSet)value);
            }
        }
    
        public override void Write(ToolSet value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeToolSet.INSTANCE.Write((ToolSet)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the ToolSetHandle converter.
    /// </summary>
    internal class FfiConverterOptionalTypeToolSetHandle: FfiConverterRustBuffer<ToolSetHandle> {
        public static FfiConverterOptionalTypeToolSetHandle INSTANCE = new FfiConverterOptionalTypeToolSetHandle();
    
        public override ToolSetHandle Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeToolSetHandle.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(ToolSetHandle value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeToolSetHandle.INSTANCE.AllocationSize((ToolSetHandle)value);
            }
        }
    
        public override void Write(ToolSetHandle value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeToolSetHandle.INSTANCE.Write((ToolSetHandle)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the UserConfigHandle converter.
    /// </summary>
    internal class FfiConverterOptionalTypeUserConfigHandle: FfiConverterRustBuffer<UserConfigHandle> {
        public static FfiConverterOptionalTypeUserConfigHandle INSTANCE = new FfiConverterOptionalTypeUserConfigHandle();
    
        public override UserConfigHandle Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeUserConfigHandle.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(UserConfigHandle value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeUserConfigHandle.INSTANCE.AllocationSize((UserConfigHandle)value);
            }
        }
    
        public override void Write(UserConfigHandle value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeUserConfigHandle.INSTANCE.Write((UserConfigHandle)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the Action converter. The 0 or 1 flag is written before the
    /// Action payload and read back in the same order.
    /// </summary>
    internal class FfiConverterOptionalTypeAction: FfiConverterRustBuffer<Action> {
        public static FfiConverterOptionalTypeAction INSTANCE = new FfiConverterOptionalTypeAction();
    
        public override Action Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeAction.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(Action value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterTypeAction.INSTANCE.AllocationSize((Action)value);
            }
        }
    
        public override void Write(Action value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterTypeAction.INSTANCE.Write((Action)value, stream);
            }
        }
    }
    
    
    internal class FfiConverterOptionalSequenceFloat: FfiConverterRustBuffer<List<float>> {
        public static FfiConverterOptionalSequenceFloat INSTANCE = new FfiConverterOptionalSequenceFloat();
    
        public override List<float> Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterSequenceFloat.INSTANCE.Read(stream);
        }
    
        /// <summary>
        /// A present list costs 1 plus the sequence size, for example 1 + 4 + the item sizes.
        /// </summary>
        public override int AllocationSize(List<float> value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterSequenceFloat.INSTANCE.AllocationSize((List<float>)value);
            }
        }
    
        public override void Write(List<float> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterSequenceFloat.INSTANCE.Write((List<float>)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Presence-byte wrapper around the ToolSetLocator list converter. As with the float list, an
    /// absent list differs from an empty one.
    /// </summary>
    internal class FfiConverterOptionalSequenceTypeToolSetLocator: FfiConverterRustBuffer<List<ToolSetLocator>> {
        public static FfiConverterOptionalSequenceTypeToolSetLocator INSTANCE = new FfiConverterOptionalSequenceTypeToolSetLocator();
    
        public override List<ToolSetLocator> Read(BigEndianStream stream) {
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterSequenceTypeToolSetLocator.INSTANCE.Read(stream);
        }
    
        public override int AllocationSize(List<ToolSetLocator> value) {
            if (value == null) {
                return 1;
            } else {
                return 1 + FfiConverterSequenceTypeToolSetLocator.INSTANCE.AllocationSize((List<ToolSetLocator>)value);
            }
        }
    
        public override void Write(List<ToolSetLocator> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                stream.WriteByte(1);
                FfiConverterSequenceTypeToolSetLocator.INSTANCE.Write((List<ToolSetLocator>)value, stream);
            }
        }
    }
    
    
    /// <summary>
    /// Writes a float list as a 4-byte count followed by each float in list order, and reads it
    /// back in the same order.
    /// </summary>
    internal class FfiConverterSequenceFloat: FfiConverterRustBuffer<List<float>> {
        public static FfiConverterSequenceFloat INSTANCE = new FfiConverterSequenceFloat();
    
        public override List<float> Read(BigEndianStream stream) {
            // The count comes straight from the stream. A negative count makes the List
            // constructor throw ArgumentOutOfRangeException before any item is read.
            var length = stream.ReadInt();
            // The list's capacity is preallocated from the count, so the loop's adds need no
            // regrowth.
            var list = new List<float>(length);
            for (int i = 0; i < length; i++) {
                list.Add(FfiConverterFloat.INSTANCE.Read(stream));
            }
            return list;
        }
    
        public override int AllocationSize(List<float> value) {
            const int sizeForLength = 4;
            // A null list is sized as an empty one, just the count, matching Write, which emits a
            // count of 0 for null.
            if (value == null) {
                return sizeForLength;
            }
            
            // Sums each float's own size. For a three-item list the result is 4 plus the three
            // item sizes, and Enumerable.Sum over ints throws OverflowException instead of
            // wrapping.
            var sizeForItems = value.Select(item => FfiConverterFloat.INSTANCE.AllocationSize(item)).Sum();
            return sizeForLength + sizeForItems;
        }
    
        public override void Write(List<float> value, BigEndianStream stream) {
            if (value == null) {
                // Null is written as an empty list, so Read returns an empty list rather than
                // null. Use FfiConverterOptionalSequenceFloat when null must survive.
                stream.WriteInt(0);
                return;
            }
            // The count is written before any item, because Read needs it to know how many floats
            // follow.
            stream.WriteInt(value.Count);
            value.ForEach(item => {
                FfiConverterFloat.INSTANCE.Write(item, stream);
            });
        }
    }
    
    
    /// <summary>
    /// Writes a ToolResource list as a 4-byte count followed by each item's encoding, delegating
    /// every item to FfiConverterTypeToolResource.
    /// </summary>
    internal class FfiConverterSequenceTypeToolResource: FfiConverterRustBuffer<List<ToolResource>> {
        public static FfiConverterSequenceTypeToolResource INSTANCE = new FfiConverterSequenceTypeToolResource();
    
        public override List<ToolResource> Read(BigEndianStream stream) {
            // A negative count makes the List constructor throw ArgumentOutOfRangeException.
            // Otherwise exactly that many items are read in order.
            var length = stream.ReadInt();
            var list = new List<ToolResource>(length);
            for (int i = 0; i < length; i++) {
                list.Add(FfiConverterTypeToolResource.INSTANCE.Read(stream));
            }
            return list;
        }
    
        public override int AllocationSize(List<ToolResource> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            
            // Items are sized one by one because each ToolResource's encoding can differ in
            // length. The total is the 4-byte count plus their sum.
            var sizeForItems = value.Select(item => FfiConverterTypeToolResource.INSTANCE.AllocationSize(item)).Sum();
            return sizeForLength + sizeForItems;
        }
    
        public override void Write(List<ToolResource> value, BigEndianStream stream) {
            if (value == null) {
                // Null becomes a count of 0 and reads back as an empty list, matching the 4 bytes
                // AllocationSize reports for null.
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            value.ForEach(item => {
                FfiConverterTypeToolResource.INSTANCE.Write(item, stream);
            });
        }
    }
    
}
