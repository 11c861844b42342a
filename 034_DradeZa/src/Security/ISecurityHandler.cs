using System;
using System.Linq;

namespace DradeZa.Security
{
	#region Types

	/// <summary>
	/// Type of encryption that may be used for encrypting data.
	/// </summary>
	public enum EncryptionLevelEnum
	{
		/// <summary>
		/// Member order fixes the underlying values, RC4 = 0, AES128 = 1 and AES256 = 2, so
		/// inserting or reordering members changes any stored or compared value.
		/// </summary>
		RC4,
		AES128,
		AES256,
	}

	#endregion

	#region Interface

	/// <summary>
	/// Interface used for document and object encryption and decryption.
	/// NOTE!!!! Any think an implementation needs to access public members on the DocSecurityManager during
	/// initialize or create it does so through the pDocSecurityManager DocSecurityManager overload. pDocSecurityManager is a DocSecurityManager a in a
	/// special state where DocSecurityManager.ILockTrue is override so that DocSecurityManager.ILockTrue returns true
	/// and avoids circular initilization issues.
	/// </summary>
	public interface ISecurityHandler
	{
		/// <summary>
		/// Initializes the handler from a given security dictionary.  This method checks
		/// the provided user password or, if none is provided, the file's trust chain.
		/// </summary>
		/// <param name="pUnlocked">is set by Initialize True if the input password unlocked the document</param>
		/// <returns>Read/Write privileges associated with open of this document.</returns>
		PrivilegesFlags Initialize(out bool pUnlocked);

		/// <summary>
		/// Creates a deep clone of the underlying object with the provided PDF parent.
		/// </summary>
		/// <param name="pDocSecurityManager">DocSecurityManager instance in a special state where it does not
		/// attempt to lock itself.</param>
		/// <returns>A deep clone of the object.</returns>
		ISecurityHandler Clone(DocSecurityManager pDocSecurityManager);

		/// <summary>
		/// Whether or not the document is capable of being encrypted. If this is false,
		/// all methods will throw an exception if used.
		/// </summary>
		bool CanTransform { get; }

		/// <summary>
		/// Name of the security type (always Standard for now).
		/// </summary>
		string Filter { get; }

		/// <summary>
		/// Access privileges allowed while the document is open.
		/// </summary>
		PrivilegesFlags Privileges { get; }

		/// <summary>
		/// Activates the security handler, if it's not activated
		/// </summary>
		void Activate();

		/// <summary>

		/// Closes off the handler, releasing resources / decrypting as necessary. The caller is
		/// responsible for removing the /Encrypt trailer entry.
		/// </summary>
		void Close();

		#region Encryption

		/// <summary>
		/// Encryption key is stored (this may be the master key or the key used to encrypt/decrypt data).
		/// </summary>
		byte[] Key { get; }

		/// <summary>
		/// Gets the default encryption algorithm if one is not specified in the PDF
		/// </summary>
		/// <param name="pKeyLength">Key length, null for default; for RC4 valid ranges are 5-16 bytes per spec; 16-32 is used for compatibility with Acrobat (both check rev to verify)</param>
		EncryptionAlgorithmEnum GetAlgorithmDefault(out int? pKeyLength);

		/// <summary>
		/// Get the algoirthm for a given type of document (specified via Filter and optional DecodeParameterName parameters)
		/// </summary>
		/// <param name="pFilter">Document type</param>
		/// <param name="pDecodeParameterName">Name of the decode parameter in the crypt filter (otherwise get from the last crypt filter)</param>
		/// <param name="pKeyLength">Key length, null for default; for RC4 valid ranges are 5-16 bytes per spec; 16-32 is used for compatibility with Acrobat (both check rev to verify)</param>
		EncryptionAlgorithmEnum GetAlgorithmForStream(string pFilter, string pDecodeParameterName, out int? pKeyLength);

		#endregion

		#region Creation

		/// <summary>
		/// Can this specific handler instance create a new protected document.
		/// </summary>
		bool CanCreate { get; }

		/// <summary>
		/// Creates a security handler representing a new protected document.
		/// </summary>
		/// <param name="pOptions">
		/// Object containing all security options and parameters.
		/// Intentionally not Dictionary<string, object> as users can (and sometimes should) implement ISecurityOptions.
		/// </param>
		void Create(ISecurityOptions pOptions);

		#endregion

		#region Password Management

		/// <summary>
		/// Indicates that the caller should obtain a password from the user and try to Authenticate it.
		/// </summary>
		bool PromptForPassword { get; }

		/// <summary>
		/// Attempts to verify the given password against either the document's user or master (owner) password.
		/// </summary>
		/// <param name="pPassword">Password to check against the document.
		/// </param>
		/// <returns>True if the password is OK, false otherwise</returns>
		bool Authenticate(string pPassword);

		#endregion

		/// <summary>
		/// Name of the crypt filter to ignore/override on a given stream.
		/// Currently this should only ever return "Identity", but allows for future,
		/// filtered encryption.
		/// </summary>
		string ExceptionKey { get; }


	}

	/// <summary>
	/// Interface to hold encryption options related to a given security scheme. Updatable using
	/// different dependent values.
	/// </summary>
	public interface ISecurityOptions
	{
        /// <summary>
	    /// The filter type/name. In the PDF specification, different encryption methods utilize different
	    /// content types. All encrypted pDocument streams must use the same filter type.
	    /// </summary>
	    string Filter { get; }

		/// <summary>
		/// Access privileges to grant when creating a password-protected document.
        /// In the case of FileOpen, this is unused. For trust transforms they are
        /// the union of all recpients' permissions.
        /// </summary>
        PrivilegesFlags Flags { get; }

	}

	#endregion

	#region Flags

	/// <summary>
	/// Access privileges flags.
	/// </summary>
	[Flags]
	public enum PrivilegesFlags : uint
	{
		/// <summary>
		/// No right: changing the document is not allowed.
		/// </summary>
		ChangesNotAllowed = 0,
		/// <summary>
		/// Bits 1 and 2 are declared so the whole 32-bit mask is named. The low-order bits keep
		/// their positions, so bit N of the permission word is 1 &lt;&lt; (N - 1); for example bit
		/// 3 is 0x4.
		/// </summary>
		_Reserved1 = 0x00000001,

		/// <summary>
		/// Bit 2 is 0x2. Like bit 1, it carries no permission of its own and is kept so combined
		/// masks round-trip unchanged.
		/// </summary>
		_Reserved2 = 0x00000002,

		/// <summary>
		/// Bit 3: Print the document in low-resolution(refer to implementation notes).
		/// </summary>
		Bit3 = 0x0004, // distinguishing synonym

		/// <summary>
		/// Print the document in low-resolution (refer to implementation notes).
		/// </summary>
		PrintDoc = 0x00000004,

		/// <summary>
		/// Bit 4: Modify the contents of the document by operations other than
		/// those controlled by bits 6, 9, and 11.
		/// 
		/// </summary>
		Bit4 = 0x0008, // distinguishing synonym

		/// <summary>
		/// Modify the contents of the document by operations other than
		/// those controlled by bits 6, 9, and 11.
		/// </summary>
		ModifyDoc = 0x00000008,

		/// <summary>
		/// Bit 5: Copy or otherwise extract text and graphics from the document
		/// (refer to implementation notes).
		/// </summary>
		Bit5 = 0x0010, // distinguishing synonym

		/// <summary>
		/// Copy or otherwise extract text and graphics from the document
		/// (refer to implementation notes).
		/// </summary>
		CopyFrom = 0x00000010,

		/// <summary>
		/// Bit 6: Add or modify text annotations, fill in interactive form fields,
		/// and, if bit 4 is also set, create or modify interactive form fields
		/// (including signature fields).
		/// </summary>
		Bit6 = 0x0020, // distinguishing synonym

		/// <summary>
		/// Add or modify text annotations, fill in interactive form fields,
		/// and, if bit 4 is also set, create or modify interactive form fields
		/// (including signature fields).
		/// </summary>
		Commenting = 0x00000020,

		/// <summary>
		/// Bit 7 is 0x40. It sits between the named permissions Commenting (bit 6) and
		/// FillFormFields (bit 9), so those keep their 0x20 and 0x100 values.
		/// </summary>
		_Reserved7 = 0x00000040,

		/// <summary>
		/// Bit 8 is 0x80. Each BitN member and its named twin share one value, so a set flag prints
		/// under either name and a test on one always matches the other.
		/// </summary>
		_Reserved8 = 0x00000080,

		/// <summary>
		/// Bit 9: Fill in existing interactive form fields (including signature fields),
		/// even if bit 6 is clear.
		/// </summary>
		Bit9 = 0x0100, // distinguishing synonym

		/// <summary>
		/// Fill in existing interactive form fields (including signature fields),
		/// even if bit 6 is clear.
		/// </summary>
		FillFormFields = 0x0000100,

		/// <summary>
		/// Bit 10: Extract text and graphics (in support of accessibility to
		/// disabled users or for other purposes).
		/// </summary>
		Bit10 = 0x0200, // distinguishing synonym

		/// <summary>
		/// Extract text and graphics (in support of accessibility to
		/// disabled users or for other purposes).
		/// </summary>
		CopyFromWAccess = 0x00000200,

		/// <summary>
		/// Bit 11: Assemble the document (insert, rotate, or delete pages and
		/// create bookmarks or thumbnail images), even if bit 4 is clear.
		/// </summary>
		Bit11 = 0x0400, // distinguishing synonym

		/// <summary>
		/// Assemble the document (insert, rotate, or delete pages and
		/// create bookmarks or thumbnail images), even if bit 4 is clear.
		/// </summary>
		AssembleDoc = 0x00000400,

		/// <summary>
		/// Bit 12: Print the document to a representation from which a faithful
		/// digital copy of the PDF content could be generated.When this bit is clear
		/// (and bit 3 is set), printing is limited to a low-level representation of
		/// the appearance, possibly of degraded quality.
		/// </summary>
		Bit12 = 0x0800, // distinguishing synonym

		/// <summary>
		/// Print the document to a representation from which a faithful
		/// digital copy of the PDF content could be generated.When this bit is clear
		/// (and bit 3 is set), printing is limited to a low-level representation of
		/// the appearance, possibly of degraded quality.
		/// </summary>
		PrintDocHigh = 0x00000800,

		/// <summary>
		/// Reserved (should always be true).
		/// </summary>
		_Reserved13to32 = 0xFFFFF000,
	}

	#endregion
}
