/*
 * Base for communication classes: it keeps tables that map command names to TCP and UDP handlers,
 * and encrypts or decrypts UDP payloads with Rijndael. Setting UdpEncryptionKey derives the
 * cipher's key and IV from the key string. ProcessUdpEncryption then uses that cipher, so it must
 * be set first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Net.Sockets;
using System.Security.Cryptography;
using Mirilix.Core.Utilities;

namespace Mirilix.Utilities.Collaboration
{
	/// <summary>
	/// The base class with some useful Rijndael (AES) methods and encryption of UDP packets.
	/// </summary>
	public abstract class ACommunicationBase
	{
		#region Private Message Variables
		/// <summary>
		/// Keyed by command name; the registration methods overwrite an existing entry instead of
		/// throwing on duplicates.
		/// </summary>
		protected Dictionary<string, HandlerCommand> m_oCommands = new Dictionary<string,HandlerCommand>();
		protected Dictionary<string, HandlerUdpCommand> m_oUdpCommands = new Dictionary<string, HandlerUdpCommand>();
		#endregion

		#region Public Properties

		protected string m_sUdpEncryptionKey = null;
		/// <summary>
		/// Stays null until UdpEncryptionKey is set, and ProcessUdpEncryption returns null while it
		/// is.
		/// </summary>
		protected RijndaelManaged m_oUdpEncryptor;
		/// <summary>
		/// The UDP Encryption key for the session, this is similar to a password.
		/// </summary>
		public string UdpEncryptionKey
		{
			get
			{
				return m_sUdpEncryptionKey;
			}
			set
			{
				m_sUdpEncryptionKey = value;
				// With a fixed salt, peers that set the same key string derive the same IV and
				// key.
				byte[] salt = Encoding.UTF8.GetBytes("saLT%666*");

				m_oUdpEncryptor = new RijndaelManaged();
				Rfc2898DeriveBytes dKey = new Rfc2898DeriveBytes(m_sUdpEncryptionKey, salt);

				// A 256-bit block needs a 32-byte IV (256 / 8), drawn from the derived stream
				// before the 32-byte key; swapping the two reads gives different values and breaks
				// compatibility with peers.
				m_oUdpEncryptor.BlockSize = 256;
				m_oUdpEncryptor.KeySize = 256;
				m_oUdpEncryptor.IV = dKey.GetBytes(m_oUdpEncryptor.BlockSize / 8);
				m_oUdpEncryptor.Key = dKey.GetBytes(m_oUdpEncryptor.KeySize / 8);
			}
		}
		#endregion

		#region Public Methods

		public void RegisterCommand(string pKey, HandlerCommand pHandler)
		{
			m_oCommands[pKey] = pHandler;
		}

		public void UnregisterCommand(string pKey)
		{
			m_oCommands.Remove(pKey);
		}

		public void RegisterUdpCommand(string pKey, HandlerUdpCommand pHandler)
		{
			m_oUdpCommands[pKey] = pHandler;
		}

		public void UnregisterUdpCommand(string pKey)
		{
			m_oUdpCommands.Remove(pKey);
		}

		#endregion

		#region Protected Message Variables
		protected TransportEncoder m_oTransportEncoder = new TransportEncoder();
		#endregion

		protected enum UdpProcessModeEnum { Encrypt, Decrypt };
		/// <summary>
		/// Only the first pBytes bytes of pData are used, so a larger receive buffer can be passed
		/// as is; returns null when no key is set or the transform fails, such as bad padding on
		/// decrypt.
		/// </summary>
		protected byte[] ProcessUdpEncryption(byte[] pData, int pBytes, UdpProcessModeEnum pMode)
		{
			if (m_oUdpEncryptor == null)
				return null;

			try
			{
				ICryptoTransform encrypt = (pMode == UdpProcessModeEnum.Encrypt) ? m_oUdpEncryptor.CreateEncryptor() : m_oUdpEncryptor.CreateDecryptor();
				
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, encrypt, CryptoStreamMode.Write);

				cryptoStream.Write(pData, 0, pBytes);
				// FlushFinalBlock writes the last padded block; without it the output would be cut
				// short.
				cryptoStream.FlushFinalBlock();
				cryptoStream.Close();

				return memoryStream.ToArray();
			}
			catch
			{
				return null;
			}
		}
	}
}
