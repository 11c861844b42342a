/*
 * Binds the ctoolchest native library to .NET through P/Invoke and refuses to run against a
 * library whose interface differs from these declarations. One static class holds every import.
 * Its static constructor first compares the library's contract version with 26, then compares each
 * API checksum with an expected value, and only after both pass calls
 * UniffiCallbackInterfaceSharePolicy.Register. Objects cross the boundary as IntPtr handles with
 * paired clone and free imports, strings and structured values travel as RustBuffer, and errors
 * come back through a UniffiRustCallStatus passed by reference. Imports that return an IntPtr
 * without that status are futures, driven by the rust_future imports.
 */
using System;
using System.Runtime.InteropServices;



namespace SelviDex.Toolchest{
    /// <summary>
    /// Every member is static, so the static constructor near the end runs exactly once, before the
    /// first access to any import here. If it throws, the runtime wraps the exception in a
    /// TypeInitializationException. Every later use of the class then fails with that same
    /// exception for the life of the application domain, so a mismatched library makes the whole
    /// binding unusable instead of failing call by call.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    static class _UniFFILib {
        /// <summary>
        /// Returns a further handle to the same ActorId object that ptr refers to. The caller owns
        /// the new handle and has to release it with uniffi_ctoolchest_fn_free_actorid
        /// independently of the original, since releasing one doesn't release the other. Failures
        /// are written into the status struct instead of being thrown, so the caller must check the
        /// status before trusting the pointer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_actorid(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ActorId handle obtained from a constructor or from clone. Each handle is
        /// released exactly once, and the object stays alive until every handle to it has come
        /// through here. A method called on a handle after its release hands native code a dangling
        /// pointer that no managed check can catch.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_actorid(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Builds an ActorId from bytes serialized into a RustBuffer. A RustBuffer passed by value
        /// is handed over to the library, which then takes care of freeing it, so the caller must
        /// not free it again afterwards. The IntPtr result is a usable handle only when the status
        /// reports success.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_actorid_from_bytes(
            RustBuffer v,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes nothing but the status and returns a new ActorId handle, owned by the caller like
        /// any constructor result and released the same way.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_actorid_peer_id_bb_dev_api(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Has no input either. Every call creates a distinct handle and each one needs its own
        /// free call, so creating ten random ids in a loop means ten free calls later.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_actorid_random(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Parses an ActorId from a string serialized into the RustBuffer. Text that the library
        /// rejects is reported through the status struct, and the pointer returned next to an error
        /// status must not be used as a handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_actorid_try_from_string(
            RustBuffer s,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Produces the ActorId's text form in a newly allocated RustBuffer. The caller owns that
        /// buffer and must release it through ffi_ctoolchest_rustbuffer_free once the string has
        /// been decoded; otherwise the native allocation leaks.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_actorid_uniffi_trait_display(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Tests the ActorIds behind ptr and other for equality on the native side. The result is
        /// an sbyte instead of a managed bool: 1 means equal and 0 means not equal, so a wrapper
        /// tests it against zero.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_ctoolchest_fn_method_actorid_uniffi_trait_eq_eq(
            IntPtr ptr,
            IntPtr other,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Inequality counterpart with the same encoding, 1 when the two ActorIds differ and 0 when
        /// they match. It is a separate native call, so a wrapper that needs only one of the two
        /// answers can skip the other round trip.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_ctoolchest_fn_method_actorid_uniffi_trait_eq_ne(
            IntPtr ptr,
            IntPtr other,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// DocumentId handles follow the same ownership rule as ActorId handles: the clone is an
        /// extra reference that needs its own free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_documentid(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one DocumentId handle. After one constructor call and two clones, three handles
        /// exist, and the object is released only after all three have come through this import.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_documentid(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Creates a DocumentId with no input. The status is still supplied because every import
        /// here that reports errors synchronously takes one as its last argument.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_documentid_random(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Builds a DocumentId from raw bytes in a RustBuffer. Bytes that the library rejects come
        /// back as an error in the status struct, so callers must check the status before they use
        /// the returned pointer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_documentid_try_from_bytes(
            RustBuffer v,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Parses a DocumentId from a string serialized into the RustBuffer, and fails through the
        /// status in the same way as the byte form.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_documentid_try_from_string(
            RustBuffer s,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the DocumentId as text in a caller-owned RustBuffer, which has to be decoded and
        /// then freed exactly once.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_documentid_uniffi_trait_display(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Tests two DocumentIds for equality and returns 1 or 0 as an sbyte. The arguments are
        /// handles and the values behind them are compared, so two distinct handles whose IntPtr
        /// values differ can still compare equal here.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_ctoolchest_fn_method_documentid_uniffi_trait_eq_eq(
            IntPtr ptr,
            IntPtr other,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns 1 when the two DocumentIds differ and 0 otherwise. With eq_eq, it lets a wrapper
        /// implement both equality operators without comparing raw pointers.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_ctoolchest_fn_method_documentid_uniffi_trait_eq_ne(
            IntPtr ptr,
            IntPtr other,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a 64-bit hash that the library computes for the DocumentId. A .NET hash code has
        /// 32 bits, so using this as one means narrowing it. For hashed collections to find
        /// entries, values that eq_eq reports as equal have to produce the same hash.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong uniffi_ctoolchest_fn_method_documentid_uniffi_trait_hash(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds an ExchangeHandle reference that the caller must free separately from the one it
        /// was cloned from.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_exchangehandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ExchangeHandle reference. Collections obtained from it are separate handles
        /// with their own free imports, and this call doesn't release them.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_exchangehandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes no status argument and returns a future handle instead of a result. direction is
        /// serialized into a RustBuffer and buffer is a plain 32-bit unsigned value. The outcome,
        /// including any error, becomes available only after the future is polled with a
        /// rust_future_poll import and read with the matching complete import. The handle is then
        /// released with the matching free import.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_exchangehandle_connect_peer(
            IntPtr ptr,
            RustBuffer direction,
            uint buffer
        );
        /// <summary>
        /// Synchronous accessor that returns a new handle to the exchange's tool set collection.
        /// That handle has its own lifetime and must be freed separately from the ExchangeHandle it
        /// came from.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_exchangehandle_toolset_collection(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Synchronous accessor for the user config collection. The same ownership rule applies as
        /// for toolset_collection: the returned handle is the caller's to free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_exchangehandle_user_config_collection(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Clones an ExchangeMount reference; the clone and the original are freed independently.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_exchangemount(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ExchangeMount reference; stop is a separate import that starts its own
        /// future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_exchangemount(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a handle object from the mount synchronously. The mount handle and the returned
        /// handle each need their own free call.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_exchangemount_get_handle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Asynchronous: no status is passed and the result is a future handle. The future and the
        /// mount handle are separate resources, so completing and freeing the future still leaves
        /// the mount reference to be freed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_exchangemount_stop(
            IntPtr ptr);
        /// <summary>
        /// Adds a PeerHandle reference. Every PeerHandle method below is asynchronous, so each call
        /// also creates a future that is separate from this reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_peerhandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one PeerHandle reference. Futures created by earlier method calls are separate
        /// handles with their own free imports and remain the caller's to release.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_peerhandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Starts a disconnect and returns a future handle. The outcome is read through the
        /// complete import that matches its result type, and the future must still be freed
        /// afterwards.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_peerhandle_disconnect(
            IntPtr ptr);
        /// <summary>
        /// Even this getter goes through a future. Reading a peer's id takes a poll, complete and
        /// free cycle on the returned handle instead of one synchronous call.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_peerhandle_peer_id(
            IntPtr ptr);
        /// <summary>
        /// Starts one asynchronous receive. Cancelling the returned future through its cancel
        /// import abandons the wait, but the future handle must still be freed after cancelling.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_peerhandle_receive(
            IntPtr ptr);
        /// <summary>
        /// Starts an asynchronous send. The message RustBuffer is handed over when the future is
        /// created, before any poll, so the caller must not reuse or free that buffer while the
        /// send is pending.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_peerhandle_send(
            IntPtr ptr,
            RustBuffer message
        );
        /// <summary>
        /// Sequence references are cloned and freed in the same way as the other objects.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_sequence(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one Sequence reference; getters called after this would read through a dangling
        /// pointer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_sequence(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the enabled flag as an sbyte, 1 for true and 0 for false.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_ctoolchest_fn_method_sequence_enabled(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the sequence id in a caller-owned RustBuffer that needs decoding and one free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_sequence_id(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the increment as a signed 32-bit int by value, so there is no buffer to free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern int uniffi_ctoolchest_fn_method_sequence_increment(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the prefix serialized into a caller-owned RustBuffer, in the same form as the
        /// suffix.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_sequence_prefix(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the renumber flag with the same sbyte encoding as enabled.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_ctoolchest_fn_method_sequence_renumber(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the reset mode serialized into a caller-owned RustBuffer instead of as a plain
        /// number.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_sequence_reset_mode(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the start value as a signed 32-bit int by value, in the same way as increment.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern int uniffi_ctoolchest_fn_method_sequence_start(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the style serialized into a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_sequence_style(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the suffix in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_sequence_suffix(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a SequenceInput reference, which is freed once for each clone.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_sequenceinput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one SequenceInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_sequenceinput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Constructs a SequenceInput from nine positional arguments. Their order and types must
        /// match the library exactly, because cdecl passes arguments by position, and a swapped
        /// pair such as start and increment would still compile and marshal. Flags travel as sbyte
        /// 0 or 1, start and increment as int, and style, resetMode, id, prefix and suffix as five
        /// RustBuffers that the call takes over.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_sequenceinput_new(
            sbyte enabled,
            RustBuffer style,
            int start,
            int increment,
            RustBuffer resetMode,
            sbyte renumber,
            RustBuffer id,
            RustBuffer prefix,
            RustBuffer suffix,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Clones a SharePolicy reference, which is then freed separately from the original.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_sharepolicy(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one SharePolicy reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_sharepolicy(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Gives the library a vtable of function pointers through which native code calls back
        /// into managed code for SharePolicy. The library keeps using those pointers after this
        /// returns. The vtable and every delegate whose pointer it holds must therefore stay alive
        /// for as long as callbacks can arrive, because a delegate collected by the garbage
        /// collector leaves a dangling pointer behind.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_init_callback_vtable_sharepolicy(
            ref UniffiVTableCallbackInterfaceSharePolicy vtable
        );
        /// <summary>
        /// Asks the policy whether to share, with documentId and peerId passed as object handles.
        /// There is no status argument and the result is a future handle, so the answer can be read
        /// only after that future completes.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_sharepolicy_should_share(
            IntPtr ptr,
            IntPtr documentId,
            IntPtr peerId
        );
        /// <summary>
        /// Adds a ToolchestConfig reference; each clone is freed separately.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolchestconfig(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolchestConfig reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolchestconfig(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Creates a ToolchestConfig from an initial value serialized into the RustBuffer, which
        /// the call takes over.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_toolchestconfig_new(
            RustBuffer initial,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a tool set under id, which is an object handle and not a string, with the title
        /// serialized into a RustBuffer. Failure is reported through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolchestconfig_add_tool_set(
            IntPtr ptr,
            IntPtr id,
            RustBuffer title,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Removes the tool set that the id handle identifies and reports failure through the
        /// status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolchestconfig_remove_tool_set(
            IntPtr ptr,
            IntPtr id,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Renames the tool set that id identifies, taking the new title from a RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolchestconfig_set_title(
            IntPtr ptr,
            IntPtr id,
            RustBuffer title,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns every tool set serialized into one caller-owned RustBuffer, so reading the list
        /// takes one decode and one free whatever its length.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolchestconfig_tool_sets(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolResource reference that needs its own free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolresource(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolResource reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolresource(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the resource data in a newly allocated caller-owned RustBuffer. A buffer already
        /// returned doesn't change when set_data is called later.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolresource_data(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the resource id in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolresource_id(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Replaces the resource data with the serialized contents of the RustBuffer, which the
        /// call takes over.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolresource_set_data(
            IntPtr ptr,
            RustBuffer data,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolResourceInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolresourceinput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolResourceInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolresourceinput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Creates a ToolResourceInput from an id and data, both serialized. The call takes over
        /// both buffers, in the order id then data.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_toolresourceinput_new(
            RustBuffer id,
            RustBuffer data,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolSet reference; each clone is freed once.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolset(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSet reference. Handles returned by insert_tool or push_tool are
        /// separate and need their own free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolset(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Constructs a ToolSet from six positional arguments. version is a single-precision float
        /// and every other argument is serialized into a RustBuffer. doScale travels here as a
        /// RustBuffer, while set_do_scale takes a plain sbyte, so a wrapper encodes the same
        /// setting differently for the two calls.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_toolset_new(
            RustBuffer title,
            float version,
            RustBuffer items,
            RustBuffer cloudId,
            RustBuffer baselineScale,
            RustBuffer doScale,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Constructs a ToolSet from a title alone; no other field is passed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_toolset_new_with_title(
            RustBuffer title,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the baseline scale serialized into a caller-owned RustBuffer, the same form that
        /// set_baseline_scale accepts.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolset_baseline_scale(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the cloud id serialized into a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolset_cloud_id(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the count as a byte, so the readable range is 0 to 255. A count of 3 arrives
        /// directly as 3, with nothing to free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte uniffi_ctoolchest_fn_method_toolset_count(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the do-scale value serialized into a RustBuffer, matching the constructor's form
        /// and not the sbyte that the setter takes.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolset_do_scale(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Inserts a tool built from the input handle at position at, an unsigned 32-bit index, and
        /// returns a new object handle that the caller owns. Any rejection, for example of the
        /// position, can only arrive through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolset_insert_tool(
            IntPtr ptr,
            uint at,
            IntPtr input,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns all items serialized into one caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolset_items(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Appends a tool built from the input handle and returns a handle to the result. Unlike
        /// insert_tool, it takes no position.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolset_push_tool(
            IntPtr ptr,
            IntPtr input,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Removes the tool that the id handle identifies and reports failure through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolset_remove_tool(
            IntPtr ptr,
            IntPtr id,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Moves the tool that id identifies to position to, an unsigned 32-bit index.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolset_reorder_tool(
            IntPtr ptr,
            IntPtr id,
            uint to,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the baseline scale from a serialized RustBuffer, the same form that baseline_scale
        /// returns.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolset_set_baseline_scale(
            IntPtr ptr,
            RustBuffer scale,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the do-scale flag as an sbyte, 1 for true and 0 for false.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolset_set_do_scale(
            IntPtr ptr,
            sbyte doScale,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the title from a string serialized into the RustBuffer, which the call takes over.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolset_set_title(
            IntPtr ptr,
            RustBuffer value,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the title in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolset_title(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a diagnostic text form of the whole set in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolset_to_debug_string(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the version as a single-precision float. A value such as 1.1 is held as the
        /// nearest float, about 1.10000002 once widened to double, so exact comparisons with
        /// decimal literals can fail.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float uniffi_ctoolchest_fn_method_toolset_version(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolSetCollection reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolsetcollection(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSetCollection reference. Futures started by create or find are separate
        /// handles.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolsetcollection(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Creates a tool set under the id handle from an initial value serialized into a
        /// RustBuffer. It takes no status argument and returns a future handle, so success or
        /// failure is known only after that future is completed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsetcollection_create(
            IntPtr ptr,
            IntPtr id,
            RustBuffer initial);
        /// <summary>
        /// Looks up the entry for the id handle asynchronously; the result of the lookup is read
        /// from the completed future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsetcollection_find(
            IntPtr ptr,
            IntPtr id);
        /// <summary>
        /// Adds a ToolSetHandle reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolsethandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSetHandle reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolsethandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a future handle without a status argument. Each call creates a new future, which
        /// must be completed or cancelled and then freed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsethandle_changed(
            IntPtr ptr);
        /// <summary>
        /// Commits the ts object handle synchronously and reports failure through the status before
        /// returning.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsethandle_commit(
            IntPtr ptr,
            IntPtr ts,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Asynchronous form of commit with the same ts argument. It returns a future handle
        /// instead of filling a status, so errors surface only when that future is completed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsethandle_commit_async(
            IntPtr ptr,
            IntPtr ts);
        /// <summary>
        /// Reads the current state synchronously and returns it as a new object handle that the
        /// caller owns.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsethandle_current_state(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Asynchronous form of current_state. Its object result arrives through the pointer
        /// variant of the complete import.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsethandle_current_state_async(
            IntPtr ptr);
        /// <summary>
        /// Adds a ToolSetItem reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolsetitem(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSetItem reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolsetitem(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the action serialized into a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_action(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds the resource handle to the item and returns a new object handle that the caller
        /// owns and frees separately.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsetitem_add_resource(
            IntPtr ptr,
            IntPtr resource,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the children serialized into one caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_children(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Disables the action in place. Nothing is returned beyond the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_disable_action(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Enables the action in place. This call, disable_action and remove_action change the item
        /// without taking an argument.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_enable_action(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the item id in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_id(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the index as an unsigned 32-bit value, the same type that set_index takes.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint uniffi_ctoolchest_fn_method_toolsetitem_index(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the mode serialized into a caller-owned RustBuffer, the form that set_mode
        /// accepts.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_mode(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the name in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_name(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the raw value serialized into a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_raw(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Removes the action from the item and reports failure through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_remove_action(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Removes the resource whose id is serialized in the RustBuffer. add_resource takes a
        /// resource handle, but this call identifies the resource by its serialized id.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_remove_resource(
            IntPtr ptr,
            RustBuffer id,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the item's resources serialized into one caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_resources(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the sequence serialized into a RustBuffer. set_sequence, in contrast, takes an
        /// object handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_sequence(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the action from a serialized RustBuffer, which the call takes over.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_action(
            IntPtr ptr,
            RustBuffer action,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the index to an unsigned 32-bit value, so negative positions can't be expressed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_index(
            IntPtr ptr,
            uint index,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the mode from a serialized RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_mode(
            IntPtr ptr,
            RustBuffer mode,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the name from a string serialized into the RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_name(
            IntPtr ptr,
            RustBuffer name,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the raw value from a serialized RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_raw(
            IntPtr ptr,
            RustBuffer raw,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Replaces the item's sequence with the sequence handle and returns a new object handle
        /// that the caller owns.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_toolsetitem_set_sequence(
            IntPtr ptr,
            IntPtr sequence,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the tool type from a serialized RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_tool_type(
            IntPtr ptr,
            RustBuffer toolType,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the version as a single-precision float, with the same rounding as the ToolSet
        /// version.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_version(
            IntPtr ptr,
            float version,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the x position as a float. x and y are set by separate calls, so moving an item
        /// takes two native calls.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_x(
            IntPtr ptr,
            float x,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the y position as a float; see set_x.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitem_set_y(
            IntPtr ptr,
            float y,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the tool type in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitem_tool_type(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the version as a single-precision float, by value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float uniffi_ctoolchest_fn_method_toolsetitem_version(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the x position as a float, by value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float uniffi_ctoolchest_fn_method_toolsetitem_x(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the y position as a float, by value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float uniffi_ctoolchest_fn_method_toolsetitem_y(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolSetItemChild reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolsetitemchild(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSetItemChild reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolsetitemchild(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the child id in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitemchild_id(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the child's index as an unsigned 32-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint uniffi_ctoolchest_fn_method_toolsetitemchild_index(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the child's raw value in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitemchild_raw(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the child's index as an unsigned 32-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitemchild_set_index(
            IntPtr ptr,
            uint index,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the child's raw value from a serialized RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitemchild_set_raw(
            IntPtr ptr,
            RustBuffer raw,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the child's tool type from a serialized RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitemchild_set_tool_type(
            IntPtr ptr,
            RustBuffer toolType,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the child's x position as a float.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitemchild_set_x(
            IntPtr ptr,
            float x,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sets the child's y position as a float.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_toolsetitemchild_set_y(
            IntPtr ptr,
            float y,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the child's tool type in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_method_toolsetitemchild_tool_type(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the child's x position as a float.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float uniffi_ctoolchest_fn_method_toolsetitemchild_x(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns the child's y position as a float.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float uniffi_ctoolchest_fn_method_toolsetitemchild_y(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolSetItemChildInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolsetitemchildinput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSetItemChildInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolsetitemchildinput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Constructs a child input from five positional values: raw and toolType as RustBuffers
        /// that the call takes over, x and y as floats, and index as an unsigned 32-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_toolsetitemchildinput_new(
            RustBuffer raw,
            RustBuffer toolType,
            float x,
            float y,
            uint index,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a ToolSetItemInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_toolsetiteminput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one ToolSetItemInput reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_toolsetiteminput(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Constructs an item input from twelve positional values. The first five, raw, toolType,
        /// x, y and index, have the same order and types as in the child-input constructor, and
        /// version, name, children, resources, mode, sequence and action follow. Eight of the
        /// twelve are RustBuffers that the call takes over, so a wrapper must not free any of them
        /// afterwards.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_constructor_toolsetiteminput_new(
            RustBuffer raw,
            RustBuffer toolType,
            float x,
            float y,
            uint index,
            float version,
            RustBuffer name,
            RustBuffer children,
            RustBuffer resources,
            RustBuffer mode,
            RustBuffer sequence,
            RustBuffer action,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Adds a UserConfigCollection reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_userconfigcollection(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one UserConfigCollection reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_userconfigcollection(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Creates a user config under the id handle from an initial value in a RustBuffer,
        /// asynchronously, with the same shape as the tool set collection's create.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_userconfigcollection_create(
            IntPtr ptr,
            IntPtr id,
            RustBuffer initial);
        /// <summary>
        /// Looks up the entry for the id handle and returns a future handle whose completion
        /// carries the result.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_userconfigcollection_find(
            IntPtr ptr,
            IntPtr id);
        /// <summary>
        /// Adds a UserConfigHandle reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_clone_userconfighandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases one UserConfigHandle reference.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_free_userconfighandle(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a new future handle on each call, with the same shape as the tool set handle's
        /// changed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_userconfighandle_changed(
            IntPtr ptr);
        /// <summary>
        /// Commits the ts object handle synchronously and reports failure through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_method_userconfighandle_commit(
            IntPtr ptr,
            IntPtr ts,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Asynchronous form of commit. Its errors surface when the returned future is completed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_userconfighandle_commit_async(
            IntPtr ptr,
            IntPtr ts);
        /// <summary>
        /// Returns the current state synchronously as a new object handle that the caller owns.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_userconfighandle_current_state(
            IntPtr ptr,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Asynchronous form of current_state, read through the pointer variant of the complete
        /// import.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_method_userconfighandle_current_state_async(
            IntPtr ptr);
        /// <summary>
        /// Takes two doubles and returns a double by value. It is the only free function here whose
        /// arguments and result are all plain numbers.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern double uniffi_ctoolchest_fn_func_add(
            double x,
            double y,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Builds an object from contents serialized into the RustBuffer and returns its handle.
        /// Any failure is reported through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_func_from_btx_string(
            RustBuffer contents,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes the level serialized into a RustBuffer and returns nothing, so the status is the
        /// only sign of failure.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_func_init_console_logger(
            RustBuffer level,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes path and level, both serialized, path first. Swapping them still compiles because
        /// both are RustBuffers.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_func_init_file_logger(
            RustBuffer path,
            RustBuffer level,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes serviceName and level, both serialized. Like the other init functions it returns
        /// nothing and reports failure only through the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_ctoolchest_fn_func_init_otel_exporter(
            RustBuffer serviceName,
            RustBuffer level,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns an object handle built from policy, peerId and path, all three passed serialized
        /// in RustBuffers in that order.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_func_init_with_file_storage(
            RustBuffer policy,
            RustBuffer peerId,
            RustBuffer path,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes only peerId and returns an object handle. No path is passed, unlike
        /// init_with_file_storage.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_ctoolchest_fn_func_init_with_in_memory_storage(
            RustBuffer peerId,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a serialized value, handing the input buffer over, and returns a new caller-owned
        /// RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_func_to_revu_blob(
            RustBuffer value,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes an object handle and not a buffer, and returns text in a caller-owned RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_ctoolchest_fn_func_to_xml_string(
            IntPtr value,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Asks the library to allocate a RustBuffer with room for size bytes. The allocation
        /// happens on the native side so that ffi_ctoolchest_rustbuffer_free can release it later
        /// with the same allocator. Memory from the managed heap must never be passed there.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_ctoolchest_rustbuffer_alloc(
            ulong size,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Copies the bytes that a ForeignBytes describes into a new native RustBuffer, so the
        /// managed side keeps ownership of its own memory.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_ctoolchest_rustbuffer_from_bytes(
            ForeignBytes bytes,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Frees a RustBuffer that the library allocated. Each buffer is freed exactly once, and a
        /// buffer already handed to the library as an argument must not be freed here afterwards.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rustbuffer_free(
            RustBuffer buf,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Grows buf by at least additional bytes and returns the resulting buffer. The returned
        /// value replaces buf, which must not be used or freed afterwards, because growing may move
        /// the data.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_ctoolchest_rustbuffer_reserve(
            RustBuffer buf,
            ulong additional,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Polls a future that yields a byte. callback points to a function shaped like
        /// UniffiRustFutureContinuationCallback, and callbackData is passed back to it so the
        /// caller learns when to poll again or read the result. A future is polled until ready,
        /// read once with complete and released once with free; cancel may come before free to stop
        /// it early.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_u8(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a u8 future. It must still be freed afterwards.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_u8(
            IntPtr handle
        );
        /// <summary>
        /// Releases a u8 future. The handle is invalid afterwards and must not be polled or
        /// completed.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_u8(
            IntPtr handle
        );
        /// <summary>
        /// Reads the byte of a finished u8 future and writes any error from the future into the
        /// status. The result is meaningful only after polling has reported readiness.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ffi_ctoolchest_rust_future_complete_u8(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures whose result is an sbyte. Booleans cross the boundary as sbyte,
        /// so futures with a boolean result are driven through this family.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_i8(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels an i8 future; freeing it is still required.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_i8(
            IntPtr handle
        );
        /// <summary>
        /// Releases an i8 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_i8(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished i8 future, 1 or 0 for a boolean, with errors in the status.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte ffi_ctoolchest_rust_future_complete_i8(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield an unsigned 16-bit value, with the same protocol as
        /// the u8 family.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_u16(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a u16 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_u16(
            IntPtr handle
        );
        /// <summary>
        /// Releases a u16 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_u16(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished u16 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort ffi_ctoolchest_rust_future_complete_u16(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield a signed 16-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_i16(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels an i16 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_i16(
            IntPtr handle
        );
        /// <summary>
        /// Releases an i16 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_i16(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished i16 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern short ffi_ctoolchest_rust_future_complete_i16(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield an unsigned 32-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_u32(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a u32 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_u32(
            IntPtr handle
        );
        /// <summary>
        /// Releases a u32 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_u32(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished u32 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint ffi_ctoolchest_rust_future_complete_u32(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield a signed 32-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_i32(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels an i32 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_i32(
            IntPtr handle
        );
        /// <summary>
        /// Releases an i32 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_i32(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished i32 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ffi_ctoolchest_rust_future_complete_i32(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield an unsigned 64-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_u64(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a u64 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_u64(
            IntPtr handle
        );
        /// <summary>
        /// Releases a u64 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_u64(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished u64 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong ffi_ctoolchest_rust_future_complete_u64(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield a signed 64-bit value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_i64(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels an i64 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_i64(
            IntPtr handle
        );
        /// <summary>
        /// Releases an i64 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_i64(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished i64 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern long ffi_ctoolchest_rust_future_complete_i64(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield a single-precision float.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_f32(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels an f32 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_f32(
            IntPtr handle
        );
        /// <summary>
        /// Releases an f32 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_f32(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished f32 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern float ffi_ctoolchest_rust_future_complete_f32(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures that yield a double.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_f64(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels an f64 future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_f64(
            IntPtr handle
        );
        /// <summary>
        /// Releases an f64 future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_f64(
            IntPtr handle
        );
        /// <summary>
        /// Reads a finished f64 future's value.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern double ffi_ctoolchest_rust_future_complete_f64(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures whose result is an object handle, such as the async
        /// current_state imports.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_pointer(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a pointer future. No object handle is produced, so there is nothing extra to
        /// free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_pointer(
            IntPtr handle
        );
        /// <summary>
        /// Releases a pointer future handle. An object handle already read through complete stays
        /// valid and is freed on its own.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_pointer(
            IntPtr handle
        );
        /// <summary>
        /// Reads the object handle from a finished future. The caller owns that handle and frees it
        /// with the matching object free import.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ffi_ctoolchest_rust_future_complete_pointer(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures whose result is serialized into a RustBuffer.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_rust_buffer(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a RustBuffer future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_rust_buffer(
            IntPtr handle
        );
        /// <summary>
        /// Releases a RustBuffer future handle. A buffer already read through complete is
        /// unaffected.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_rust_buffer(
            IntPtr handle
        );
        /// <summary>
        /// Reads the RustBuffer from a finished future. The caller owns that buffer and frees it
        /// with ffi_ctoolchest_rustbuffer_free.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_ctoolchest_rust_future_complete_rust_buffer(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Poll import for futures with no result value, such as operations that only succeed or
        /// fail.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_poll_void(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// Cancels a void future.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_cancel_void(
            IntPtr handle
        );
        /// <summary>
        /// Releases a void future handle.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_free_void(
            IntPtr handle
        );
        /// <summary>
        /// Returns nothing; completing a void future only fills the status, which is how its
        /// success or failure is learned.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_ctoolchest_rust_future_complete_void(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Each checksum import takes no arguments and returns a 16-bit value, so every expected
        /// checksum lies between 0 and 65535. uniffiCheckApiChecksums compares each of them with
        /// the value these bindings expect.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_add(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_from_btx_string(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_init_console_logger(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_init_file_logger(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_init_otel_exporter(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_init_with_file_storage(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_init_with_in_memory_storage(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_to_revu_blob(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_func_to_xml_string(

        );
        /// <summary>
        /// Method checksums begin here. They are declared in the same order as the checks that run
        /// later: free functions, then methods, then constructors.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_exchangehandle_connect_peer(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_exchangehandle_toolset_collection(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_exchangehandle_user_config_collection(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_exchangemount_get_handle(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_exchangemount_stop(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_peerhandle_disconnect(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_peerhandle_peer_id(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_peerhandle_receive(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_peerhandle_send(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_enabled(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_id(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_increment(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_prefix(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_renumber(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_reset_mode(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_start(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_style(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sequence_suffix(

        );
        /// <summary>
        /// The SharePolicy callback method has a checksum too, so its mismatch is caught before the
        /// callback registration in the static constructor.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_sharepolicy_should_share(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolchestconfig_add_tool_set(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolchestconfig_remove_tool_set(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolchestconfig_set_title(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolchestconfig_tool_sets(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolresource_data(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolresource_id(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolresource_set_data(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_baseline_scale(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_cloud_id(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_count(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_do_scale(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_insert_tool(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_items(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_push_tool(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_remove_tool(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_reorder_tool(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_set_baseline_scale(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_set_do_scale(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_set_title(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_title(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_to_debug_string(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolset_version(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetcollection_create(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetcollection_find(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsethandle_changed(

        );
        /// <summary>
        /// commit and commit_async each have their own checksum, so the two forms are verified
        /// independently.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsethandle_commit(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsethandle_commit_async(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsethandle_current_state(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsethandle_current_state_async(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_action(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_add_resource(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_children(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_disable_action(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_enable_action(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_id(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_index(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_mode(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_name(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_raw(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_remove_action(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_remove_resource(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_resources(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_sequence(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_action(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_index(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_mode(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_name(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_raw(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_sequence(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_tool_type(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_version(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_x(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_set_y(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_tool_type(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_version(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_x(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitem_y(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_id(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_index(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_raw(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_set_index(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_set_raw(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_set_tool_type(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_set_x(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_set_y(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_tool_type(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_x(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_toolsetitemchild_y(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfigcollection_create(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfigcollection_find(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfighandle_changed(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfighandle_commit(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfighandle_commit_async(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfighandle_current_state(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_method_userconfighandle_current_state_async(

        );
        /// <summary>
        /// Constructor checksums begin here. The clone, free, display, eq and hash imports have no
        /// checksum in this list.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_actorid_from_bytes(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_actorid_peer_id_bb_dev_api(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_actorid_random(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_actorid_try_from_string(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_documentid_random(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_documentid_try_from_bytes(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_documentid_try_from_string(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_sequenceinput_new(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_toolchestconfig_new(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_toolresourceinput_new(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_toolset_new(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_toolset_new_with_title(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_toolsetitemchildinput_new(

        );
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_ctoolchest_checksum_constructor_toolsetiteminput_new(

        );
        /// <summary>
        /// Returns the library's contract version as an unsigned 32-bit value.
        /// uniffiCheckContractApiVersion compares it with 26 before any checksum is read.
        /// </summary>
        [DllImport("ctoolchest", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint ffi_ctoolchest_uniffi_contract_version(

        );

        /// <summary>
        /// Runs once, before the first use of this class. The contract version is checked first, so
        /// a library on another contract is rejected with the version message before any checksum
        /// is compared. Registration comes last, so nothing is handed to a library that failed
        /// either check.
        /// </summary>
        static _UniFFILib() {
            // A version mismatch throws UniffiContractVersionException here, and the remaining
            // steps never run.
            uniffiCheckContractApiVersion();
            // Throws UniffiContractChecksumException on the first checksum that differs, and the
            // checks after it are skipped.
            uniffiCheckApiChecksums();

            // Reached only when both checks above have passed, since either failure throws before
            // this line.
            UniffiCallbackInterfaceSharePolicy.Register();

        }

        /// <summary>
        /// Reads the version once and compares it with the constant 26.
        /// </summary>
        static void uniffiCheckContractApiVersion() {
            var scaffolding_contract_version = _UniFFILib.ffi_ctoolchest_uniffi_contract_version();
            // Example: a library returning 25 makes 26 != 25 true, so the exception is thrown and
            // its message shows both 26 and 25.
            if (26 != scaffolding_contract_version) {
                // The message names the namespace and both versions, which is all a user sees of
                // the mismatch.
                throw new UniffiContractVersionException($"SelviDex.Toolchest: uniffi bindings expected version `26`, library returned `{scaffolding_contract_version}`");
            }
        }

        /// <summary>
        /// Compares checksums one by one in a fixed order: the free functions, then methods grouped
        /// by object, then constructors. Each check sits in its own block so that the local name
        /// checksum can be declared again in the next one.
        /// </summary>
        static void uniffiCheckApiChecksums() {
            {
                // Example: if the library returned 43288 here, 43288 != 43287 would throw with
                // uniffi_ctoolchest_checksum_func_add named in the message, and no later checksum
                // would be compared.
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_add();
                if (checksum != 43287) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_add` checksum `43287`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_from_btx_string();
                if (checksum != 25546) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_from_btx_string` checksum `25546`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_init_console_logger();
                if (checksum != 35691) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_init_console_logger` checksum `35691`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_init_file_logger();
                if (checksum != 31553) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_init_file_logger` checksum `31553`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_init_otel_exporter();
                if (checksum != 44427) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_init_otel_exporter` checksum `44427`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_init_with_file_storage();
                if (checksum != 46213) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_init_with_file_storage` checksum `46213`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_init_with_in_memory_storage();
                if (checksum != 5671) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_init_with_in_memory_storage` checksum `5671`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_to_revu_blob();
                if (checksum != 40996) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_to_revu_blob` checksum `40996`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_func_to_xml_string();
                if (checksum != 10916) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_func_to_xml_string` checksum `10916`, library returned `{checksum}`");
                }
            }
            {
                // The checks for methods start here with ExchangeHandle. A failure here is
                // reported only after all free-function checks above have passed.
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_exchangehandle_connect_peer();
                if (checksum != 38440) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_exchangehandle_connect_peer` checksum `38440`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_exchangehandle_toolset_collection();
                if (checksum != 49876) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_exchangehandle_toolset_collection` checksum `49876`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_exchangehandle_user_config_collection();
                if (checksum != 17494) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_exchangehandle_user_config_collection` checksum `17494`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_exchangemount_get_handle();
                if (checksum != 52271) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_exchangemount_get_handle` checksum `52271`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_exchangemount_stop();
                if (checksum != 43973) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_exchangemount_stop` checksum `43973`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_peerhandle_disconnect();
                if (checksum != 23037) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_peerhandle_disconnect` checksum `23037`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_peerhandle_peer_id();
                if (checksum != 63492) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_peerhandle_peer_id` checksum `63492`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_peerhandle_receive();
                if (checksum != 31024) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_peerhandle_receive` checksum `31024`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_peerhandle_send();
                if (checksum != 16195) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_peerhandle_send` checksum `16195`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_enabled();
                if (checksum != 51338) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_enabled` checksum `51338`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_id();
                if (checksum != 36276) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_id` checksum `36276`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_increment();
                if (checksum != 65242) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_increment` checksum `65242`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_prefix();
                if (checksum != 26078) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_prefix` checksum `26078`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_renumber();
                if (checksum != 59693) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_renumber` checksum `59693`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_reset_mode();
                if (checksum != 13362) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_reset_mode` checksum `13362`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_start();
                if (checksum != 10320) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_start` checksum `10320`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_style();
                if (checksum != 53409) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_style` checksum `53409`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sequence_suffix();
                if (checksum != 37326) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sequence_suffix` checksum `37326`, library returned `{checksum}`");
                }
            }
            {
                // The SharePolicy callback method is checked along with the ordinary methods,
                // before the static constructor reaches its registration step.
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_sharepolicy_should_share();
                if (checksum != 1633) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_sharepolicy_should_share` checksum `1633`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolchestconfig_add_tool_set();
                if (checksum != 25679) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolchestconfig_add_tool_set` checksum `25679`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolchestconfig_remove_tool_set();
                if (checksum != 28135) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolchestconfig_remove_tool_set` checksum `28135`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolchestconfig_set_title();
                if (checksum != 19871) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolchestconfig_set_title` checksum `19871`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolchestconfig_tool_sets();
                if (checksum != 64663) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolchestconfig_tool_sets` checksum `64663`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolresource_data();
                if (checksum != 3787) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolresource_data` checksum `3787`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolresource_id();
                if (checksum != 36019) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolresource_id` checksum `36019`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolresource_set_data();
                if (checksum != 41056) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolresource_set_data` checksum `41056`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_baseline_scale();
                if (checksum != 45052) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_baseline_scale` checksum `45052`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_cloud_id();
                if (checksum != 6450) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_cloud_id` checksum `6450`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_count();
                if (checksum != 28708) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_count` checksum `28708`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_do_scale();
                if (checksum != 47936) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_do_scale` checksum `47936`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_insert_tool();
                if (checksum != 39744) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_insert_tool` checksum `39744`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_items();
                if (checksum != 15399) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_items` checksum `15399`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_push_tool();
                if (checksum != 62988) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_push_tool` checksum `62988`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_remove_tool();
                if (checksum != 12930) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_remove_tool` checksum `12930`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_reorder_tool();
                if (checksum != 14596) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_reorder_tool` checksum `14596`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_set_baseline_scale();
                if (checksum != 7588) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_set_baseline_scale` checksum `7588`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_set_do_scale();
                if (checksum != 53534) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_set_do_scale` checksum `53534`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_set_title();
                if (checksum != 45106) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_set_title` checksum `45106`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_title();
                if (checksum != 40992) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_title` checksum `40992`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_to_debug_string();
                if (checksum != 65099) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_to_debug_string` checksum `65099`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolset_version();
                if (checksum != 61746) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolset_version` checksum `61746`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetcollection_create();
                if (checksum != 8814) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetcollection_create` checksum `8814`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetcollection_find();
                if (checksum != 58957) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetcollection_find` checksum `58957`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsethandle_changed();
                if (checksum != 60174) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsethandle_changed` checksum `60174`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsethandle_commit();
                if (checksum != 58651) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsethandle_commit` checksum `58651`, library returned `{checksum}`");
                }
            }
            {
                // The async commit is checked separately from the synchronous commit above it, so
                // either can fail alone.
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsethandle_commit_async();
                if (checksum != 61178) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsethandle_commit_async` checksum `61178`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsethandle_current_state();
                if (checksum != 54484) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsethandle_current_state` checksum `54484`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsethandle_current_state_async();
                if (checksum != 46417) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsethandle_current_state_async` checksum `46417`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_action();
                if (checksum != 18187) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_action` checksum `18187`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_add_resource();
                if (checksum != 26240) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_add_resource` checksum `26240`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_children();
                if (checksum != 48897) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_children` checksum `48897`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_disable_action();
                if (checksum != 17910) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_disable_action` checksum `17910`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_enable_action();
                if (checksum != 55877) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_enable_action` checksum `55877`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_id();
                if (checksum != 21544) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_id` checksum `21544`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_index();
                if (checksum != 51892) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_index` checksum `51892`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_mode();
                if (checksum != 45819) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_mode` checksum `45819`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_name();
                if (checksum != 54161) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_name` checksum `54161`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_raw();
                if (checksum != 28167) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_raw` checksum `28167`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_remove_action();
                if (checksum != 5590) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_remove_action` checksum `5590`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_remove_resource();
                if (checksum != 8619) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_remove_resource` checksum `8619`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_resources();
                if (checksum != 47293) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_resources` checksum `47293`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_sequence();
                if (checksum != 64214) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_sequence` checksum `64214`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_action();
                if (checksum != 12414) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_action` checksum `12414`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_index();
                if (checksum != 56333) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_index` checksum `56333`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_mode();
                if (checksum != 35324) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_mode` checksum `35324`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_name();
                if (checksum != 22455) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_name` checksum `22455`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_raw();
                if (checksum != 43975) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_raw` checksum `43975`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_sequence();
                if (checksum != 54777) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_sequence` checksum `54777`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_tool_type();
                if (checksum != 57150) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_tool_type` checksum `57150`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_version();
                if (checksum != 45597) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_version` checksum `45597`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_x();
                if (checksum != 18657) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_x` checksum `18657`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_set_y();
                if (checksum != 27345) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_set_y` checksum `27345`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_tool_type();
                if (checksum != 40250) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_tool_type` checksum `40250`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_version();
                if (checksum != 10240) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_version` checksum `10240`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_x();
                if (checksum != 14536) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_x` checksum `14536`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitem_y();
                if (checksum != 39968) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitem_y` checksum `39968`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_id();
                if (checksum != 7263) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_id` checksum `7263`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_index();
                if (checksum != 54580) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_index` checksum `54580`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_raw();
                if (checksum != 61999) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_raw` checksum `61999`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_set_index();
                if (checksum != 21109) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_set_index` checksum `21109`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_set_raw();
                if (checksum != 38553) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_set_raw` checksum `38553`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_set_tool_type();
                if (checksum != 56827) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_set_tool_type` checksum `56827`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_set_x();
                if (checksum != 49523) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_set_x` checksum `49523`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_set_y();
                if (checksum != 7778) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_set_y` checksum `7778`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_tool_type();
                if (checksum != 54599) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_tool_type` checksum `54599`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_x();
                if (checksum != 12469) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_x` checksum `12469`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_toolsetitemchild_y();
                if (checksum != 50716) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_toolsetitemchild_y` checksum `50716`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfigcollection_create();
                if (checksum != 22219) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfigcollection_create` checksum `22219`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfigcollection_find();
                if (checksum != 63148) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfigcollection_find` checksum `63148`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfighandle_changed();
                if (checksum != 45815) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfighandle_changed` checksum `45815`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfighandle_commit();
                if (checksum != 6775) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfighandle_commit` checksum `6775`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfighandle_commit_async();
                if (checksum != 34797) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfighandle_commit_async` checksum `34797`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfighandle_current_state();
                if (checksum != 52777) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfighandle_current_state` checksum `52777`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_method_userconfighandle_current_state_async();
                if (checksum != 45279) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_method_userconfighandle_current_state_async` checksum `45279`, library returned `{checksum}`");
                }
            }
            {
                // Constructor checks start here and run to the end of the method.
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_actorid_from_bytes();
                if (checksum != 25498) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_actorid_from_bytes` checksum `25498`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_actorid_peer_id_bb_dev_api();
                if (checksum != 8435) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_actorid_peer_id_bb_dev_api` checksum `8435`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_actorid_random();
                if (checksum != 60359) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_actorid_random` checksum `60359`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_actorid_try_from_string();
                if (checksum != 61821) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_actorid_try_from_string` checksum `61821`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_documentid_random();
                if (checksum != 3) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_documentid_random` checksum `3`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_documentid_try_from_bytes();
                if (checksum != 21827) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_documentid_try_from_bytes` checksum `21827`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_documentid_try_from_string();
                if (checksum != 11598) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_documentid_try_from_string` checksum `11598`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_sequenceinput_new();
                if (checksum != 9720) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_sequenceinput_new` checksum `9720`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_toolchestconfig_new();
                if (checksum != 11407) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_toolchestconfig_new` checksum `11407`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_toolresourceinput_new();
                if (checksum != 24931) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_toolresourceinput_new` checksum `24931`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_toolset_new();
                if (checksum != 36491) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_toolset_new` checksum `36491`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_toolset_new_with_title();
                if (checksum != 39109) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_toolset_new_with_title` checksum `39109`, library returned `{checksum}`");
                }
            }
            {
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_toolsetitemchildinput_new();
                if (checksum != 3325) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_toolsetitemchildinput_new` checksum `3325`, library returned `{checksum}`");
                }
            }
            {
                // This is the last check. Returning normally from this method means every listed
                // checksum matched.
                var checksum = _UniFFILib.uniffi_ctoolchest_checksum_constructor_toolsetiteminput_new();
                if (checksum != 2556) {
                    throw new UniffiContractChecksumException($"SelviDex.Toolchest: uniffi bindings expected function `uniffi_ctoolchest_checksum_constructor_toolsetiteminput_new` checksum `2556`, library returned `{checksum}`");
                }
            }
        }

        /// <summary>
        /// Delegate shape for a cdecl callback that releases whatever a 64-bit handle refers to.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceFree(ulong handle);

        /// <summary>
        /// Sequential layout keeps the fields in declaration order, and the library reads them in
        /// that order. Moving or inserting a field would make it call the wrong pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiVTableCallbackInterfaceSharePolicy {
            /// <summary>
            /// Function pointer that the library calls for the policy's should-share method.
            /// UniffiCallbackInterfaceSharePolicyMethod0 is the delegate shape declared for it.
            /// </summary>
            public IntPtr shouldShare;
            /// <summary>
            /// Function pointer that the library calls to release a managed-side handle once it no
            /// longer needs it.
            /// </summary>
            public IntPtr uniffiFree;
        }

        /// <summary>
        /// Shape of a SharePolicy callback. uniffiHandle identifies the managed object, and
        /// documentId and peerId are object handles. uniffiFutureCallback and uniffiCallbackData
        /// are kept to report the result later. uniffiOutReturn is filled before returning with a
        /// UniffiForeignFuture, which the library uses to release the pending work.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceSharePolicyMethod0(
            ulong uniffiHandle,
            IntPtr documentId,
            IntPtr peerId,
            IntPtr uniffiFutureCallback,
            ulong uniffiCallbackData,
            ref UniffiForeignFuture uniffiOutReturn
        );



        /// <summary>
        /// Describes pending managed-side work to the library: a handle plus a pointer to the
        /// function that frees it. The field order is fixed by the sequential layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFuture {
            /// <summary>
            /// Value that the library passes back to the free function to identify the pending
            /// work.
            /// </summary>
            public ulong handle;
            /// <summary>
            /// Pointer to a function shaped like UniffiForeignFutureFree. Like every function
            /// pointer handed to native code, its delegate must stay reachable until it has been
            /// called.
            /// </summary>
            public IntPtr free;
        }
        /// <summary>
        /// Completion callback for float results. callbackData is the value received with the
        /// callback request, and result carries the value and the status together.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteF32(ulong callbackData, UniffiForeignFutureStructF32 result);
        /// <summary>
        /// Passed by value, so returnValue and callStatus reach the library in one struct, in this
        /// order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructF32 {
            public float returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for double results, with the same calling pattern as the float
        /// variant.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteF64(ulong callbackData, UniffiForeignFutureStructF64 result);
        /// <summary>
        /// Holds a double result beside its status. The double comes first, so the layout differs
        /// from the float struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructF64 {
            public double returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for signed 16-bit results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI16(ulong callbackData, UniffiForeignFutureStructI16 result);
        /// <summary>
        /// Holds a short result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI16 {
            public short returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for signed 32-bit results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI32(ulong callbackData, UniffiForeignFutureStructI32 result);
        /// <summary>
        /// Holds an int result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI32 {
            public int returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for signed 64-bit results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI64(ulong callbackData, UniffiForeignFutureStructI64 result);
        /// <summary>
        /// Holds a long result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI64 {
            public long returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for sbyte results, which includes booleans encoded as 1 or 0.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI8(ulong callbackData, UniffiForeignFutureStructI8 result);
        /// <summary>
        /// Holds an sbyte result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI8 {
            public sbyte returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for object results passed as handles.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompletePointer(ulong callbackData, UniffiForeignFutureStructPointer result);
        /// <summary>
        /// Holds an object handle and its status. The handle belongs to the receiver once the
        /// callback has delivered it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructPointer {
            public IntPtr returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for results serialized into a RustBuffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteRustBuffer(ulong callbackData, UniffiForeignFutureStructRustBuffer result);
        /// <summary>
        /// Holds a RustBuffer result and its status, so a serialized value and an error report
        /// travel in one call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructRustBuffer {
            public RustBuffer returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for unsigned 16-bit results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU16(ulong callbackData, UniffiForeignFutureStructU16 result);
        /// <summary>
        /// Holds a ushort result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU16 {
            public ushort returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for unsigned 32-bit results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU32(ulong callbackData, UniffiForeignFutureStructU32 result);
        /// <summary>
        /// Holds a uint result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU32 {
            public uint returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for unsigned 64-bit results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU64(ulong callbackData, UniffiForeignFutureStructU64 result);
        /// <summary>
        /// Holds a ulong result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU64 {
            public ulong returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for byte results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU8(ulong callbackData, UniffiForeignFutureStructU8 result);
        /// <summary>
        /// Holds a byte result and its status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU8 {
            public byte returnValue;
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Completion callback for operations that produce no value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteVoid(ulong callbackData, UniffiForeignFutureStructVoid result);
        /// <summary>
        /// Has no returnValue field, so only the status tells the library whether the work
        /// succeeded.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructVoid {
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Shape of the function stored in UniffiForeignFuture.free. It receives that struct's
        /// handle and releases the pending work it identifies.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureFree(ulong handle);

        /// <summary>
        /// Continuation callback given to the rust_future poll imports. data echoes what was passed
        /// to poll, and pollResult tells whether the future is ready for complete or needs another
        /// poll. The library calls it, possibly from another thread, so the delegate behind the
        /// pointer must stay reachable until it has been called.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiRustFutureContinuationCallback(ulong data, sbyte pollResult);

    }
}
