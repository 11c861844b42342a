/*
 * Holds what the collaboration socket classes share: one table mapping command names to stream
 * handlers, one mapping command names to UDP handlers, a transport encoder, and a Rijndael cipher
 * built from a passphrase. Derived classes register handlers through the public methods and call
 * ProcessUdpEncryption to encrypt outgoing datagrams or decrypt incoming ones. UdpEncryptionKey
 * must be set before any UDP traffic, because until then the cipher is null and every encrypt or
 * decrypt returns null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data;
using Mirilix.Studio.Collaboration;

namespace Mirilix.Studio.Collaboration
{
    public abstract class ACommunicationBase
    {
        //
        // Constructor
        //
        protected ACommunicationBase()
        {
        }

        #region Members

        protected string                                                    m_sUdpEncryptionKey;
        /// <summary>
        /// Stays null until UdpEncryptionKey is first assigned; ProcessUdpEncryption treats null as
        /// no cipher available.
        /// </summary>
        protected RijndaelManaged                                           m_oUdpEncryptor;
        /// <summary>
        /// Registering a name that is already present replaces its handler, so each name has at
        /// most one handler.
        /// </summary>
        protected Dictionary<String, HandlerCommand>    m_oCommands = new Dictionary<String, HandlerCommand>();
        protected Dictionary<String, HandlerUdpCommand> m_oUdpCommands = new Dictionary<String, HandlerUdpCommand>();
        protected TransportEncoder                      m_oTransportEncoder = new TransportEncoder();

        #endregion Members

        #region Properties

        //
        // UdpEncryptionKey
        //
        public string UdpEncryptionKey
        {
            get 
            {
                return m_sUdpEncryptionKey;

            }
            // Each assignment builds a new cipher, so both peers must set the same passphrase for
            // their datagrams to decrypt.
            set
            {
                // Save it
                m_sUdpEncryptionKey = value;

                // Initialize the encryption
                byte[] baIvSalt = System.Text.Encoding.UTF8.GetBytes("HGIf3HQKfE4d92im084L91B6g5Q");
                m_oUdpEncryptor = new RijndaelManaged();
                // Derives bytes with PBKDF2 from the passphrase and the fixed salt; the IV and the
                // key are read from this one stream of derived bytes.
                Rfc2898DeriveBytes db = new Rfc2898DeriveBytes(m_sUdpEncryptionKey, baIvSalt);
                // A 256-bit block size is a Rijndael setting that lies outside AES, which fixes
                // blocks at 128 bits, so the peer must use Rijndael with the same size.
                m_oUdpEncryptor.BlockSize = 256;
                m_oUdpEncryptor.KeySize = 256;
                // The IV takes the first 256 / 8 = 32 derived bytes and the key takes the next 32,
                // so swapping these two lines changes both values.
                m_oUdpEncryptor.IV = db.GetBytes(m_oUdpEncryptor.BlockSize / 8);
                m_oUdpEncryptor.Key = db.GetBytes(m_oUdpEncryptor.KeySize / 8);
            }
        }
        #endregion

        //
        // RegisterCommand
        //
        public void RegisterCommand(String pKey, HandlerCommand pHandler)
        {
            m_oCommands[pKey] = pHandler;
        }
        //
        // UnregisterCommand
        //
        public void UnregisterCommand(String pKey)
        {
            // Removing a name that was never registered does nothing.
            m_oCommands.Remove(pKey);
        }
        //
        // RegisterUdpCommand
        //
        public void RegisterUdpCommand(String pKey, HandlerUdpCommand pHandler)
        {
            m_oUdpCommands[pKey] = pHandler;
        }
        //
        // UnregisterUdpCommand
        //
        public void UnregisterUdpCommand(String pKey)
        {
            m_oUdpCommands.Remove(pKey);
        }
        //
        // ProcessUdpEncryption
        //
        protected byte[] ProcessUdpEncryption(byte[] pData, int pBytes, UdpProcessModeEnum pMode)
        {
            if (m_oUdpEncryptor == null)
            {
                return null;
            }
            try
            {
                // A new transform is created on every call, so encrypt and decrypt calls don't
                // share block state.
                ICryptoTransform encryptor = (pMode == UdpProcessModeEnum.Encrypt ? m_oUdpEncryptor.CreateEncryptor() : m_oUdpEncryptor.CreateDecryptor());
                MemoryStream input = new MemoryStream();
                CryptoStream output = new CryptoStream(input, encryptor, CryptoStreamMode.Write);
                
                output.Write(pData, 0, pBytes);

                // Writes the padded final block when encrypting, or checks and strips the padding
                // when decrypting; without it the last block would be missing.
                output.FlushFinalBlock();
                output.Close();

                return input.ToArray();
            }
            catch
            {
                // Any failure, for example bad padding from a wrong key or a damaged datagram,
                // yields null, the same result as having no cipher.
                return null;

            }
        }
        //
        // UdpProcessModeEnum
        //
        protected enum UdpProcessModeEnum
        {
            Encrypt,
            Decrypt
        }
    }
}
