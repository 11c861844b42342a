using System;

namespace Mirilix.Core.Registration.KeyCoder
{
	/// <summary>
	/// This class is used to generate and load product keys. 
	/// </summary>
    internal class ProductKey
    {
        #region private data members
        private ushort key;
        private byte code;
        private ushort prodEncode;
        private uint serialNumber;
        private uint trialType;

        private const int PRODUCT_KEY_LENGTH = 13;
        #endregion

        #region internal
        /// <summary>Initializes a new instance of the <see cref="ProductKey"/> class.</summary>
        internal ProductKey()
        {
            key = 0;
            code = 0;
            prodEncode = 0;
            serialNumber = 0;
            trialType = 1;
        }

        /// <summary>Sets this key using a set of input parameters.</summary>
        /// <param name="pProductCode">Initialized input parameters to generate key</param>
        /// <param name="pVersionMajor">The major version of this instance.</param>
        /// <param name="pVersionMinor">The minor version of this instance.</param>
        /// <param name="pSerialNum">The serial number of this instance.</param>
        /// <param name="pTrialType">The trial type of this instance</param>
        /// <returns>Whether or not the set was successful</returns>
        internal bool Set(ProductCodeEnum pProductCode, ushort pVersionMajor, ushort pVersionMinor, string pSerialNum, uint pTrialType)
        {
            serialNumber = Convert.ToUInt32(pSerialNum);

            //make sure serial number has seven digits
            if (serialNumber >= 10000000 || serialNumber < 1000000)
            {
                return false;
            }

            Random lRand = new Random();

            key = (ushort)lRand.Next(UInt16.MaxValue);
            code = (byte)((key >> 4) ^ 0xFFFF);

            //xor the product code with the version
            ushort VersionMinor = 0;
            prodEncode = (ushort)(((ushort)pProductCode) ^ (pVersionMajor + VersionMinor * 100));

            trialType = pTrialType;

            return true;
        }

        /// <summary>Sets this key using the three input key components.</summary>
        /// <param name="pProdKey0">The first key component.</param>
        /// <param name="pProdKey1">The second key component.</param>
        /// <param name="pProdKey2">The third key component.</param>
        /// <returns>Whether or not the method was successful.</returns>
        internal bool Set(uint pProdKey0, uint pProdKey1, uint pProdKey2)
        {
            key = (ushort)pProdKey0;
            code = (byte)(pProdKey0 >> 16);
            // This has the form (serial number)*(license code index) XOR key
            // This quantity cannot be reproduced without knowing serial number and key
            // The millions digit of the decoded serial number determines the license code index.
            serialNumber = pProdKey2 ^ pProdKey0;
            prodEncode = (ushort)pProdKey1;

            // Verify the code was computed correctly
            uint lTempCode = (uint)(key >> 4) ^ 0xFFFF;
            if (code != (byte)lTempCode)
            {
                return false;
            }

            return true;
        }

        /// <summary>Sets this key from a human-readable key, or a string.</summary>
        /// <param name="pProdKey">The human-readable strring with which to initialize the key.</param>
        /// <returns>Whether or not the method was successful.</returns>
        internal bool Set(string pProdKey)
        {
            if (pProdKey.Length != PRODUCT_KEY_LENGTH)
            {
                return false;
            }

            string[] LStr = new string[3];

            LStr[0] = pProdKey.Substring(0, 5);
            LStr[1] = pProdKey.Substring(6, 2);
            LStr[2] = pProdKey.Substring(8, 5);

            return Set(Coder.DecodeKey(LStr[0]), Coder.DecodeKey(LStr[1]), Coder.DecodeKey(LStr[2]));
        }

        /// <summary>Returns a converted human-readable string corresponding to this key.</summary>
        /// <returns>The human-readable string corresponding to this key.</returns>
        internal string Get()
        {
            uint prodKey0, prodKey2;
            uint prodKey = code;
            prodKey = (prodKey << 16) + key;
            prodKey0 = prodKey;
            prodKey2 = serialNumber * trialType ^ prodKey;

            // The output will have the format ABCDE-FG HIJKL for a total of 13 digits and a dash
            return Coder.EncodeKey(prodKey0, 5) + "-" +
                Coder.EncodeKey(prodEncode, 2) +
                Coder.EncodeKey(prodKey2, 5);
        }

        /// <summary>
        /// Gets the trial type of this key as an uint.
        /// </summary>
        /// <returns>The trial type of this key as an uint.</returns>
        internal uint TrialType
        {
            get { return trialType; }
        }

        /// <summary>Checks the validity of this key by comparing it to assorted input parameters.</summary>
        /// <param name="pProductCode">The product code corresponding to this key.</param>
        /// <param name="pVersionMajor">The major version asscociated with this key.</param>
        /// <param name="pVersionMinor">The minor version asscociated with this key.</param>
        /// <param name="pSerialNumber">The serial number asscociated with this key.</param>
        /// <param name="pVersionCheck">Whether or not to check the major version against this key.</param>
        /// <returns>Whether or not the key is valid.</returns>
        internal bool Check(ProductCodeEnum pProductCode, ushort pVersionMajor, ushort pVersionMinor, string pSerialNumber, out bool pVersionCheck)
        {
            pVersionCheck = true;

            uint lCheckSerialNumber = Convert.ToUInt32(pSerialNumber);

            //make sure serial number has seven digits
            if (lCheckSerialNumber >= 10000000 || lCheckSerialNumber < 1000000)
            {
                return false;
            }

            trialType = (serialNumber / lCheckSerialNumber) % 5;

            // Check serial number
            if (serialNumber != lCheckSerialNumber * trialType)
            {
                return false;
            }

            return true;
        }

        /// <summary>Gets the code associated with an input version number (corresponding to the major/minor)
        /// and a valid serial number (thereby determining the trial type.)</summary>
        /// <param name="pVersion">The version (major and minor version concatenated). </param>
        /// <param name="pSerialNumber">The serial number.</param>
        /// <returns>
        /// The resulting code if the input serial number is valid
        /// Otherwise, a -1
        /// </returns>
        internal int GetCode(int pVersion, string pSerialNumber)
        {
            uint lCheckSerialNumber = Convert.ToUInt32(pSerialNumber);

            //make sure serial number has seven digits
            if (lCheckSerialNumber >= 10000000 || lCheckSerialNumber < 1000000)
            {
                return -1;
            }

            trialType = (serialNumber / lCheckSerialNumber) % 5;

            // This has the form (serial number)*(license code index) XOR key
            // This quantity cannot be reproduced without knowing serial number and key
            // The millions digit of the decoded serial number determines the license code index.
            if (serialNumber != lCheckSerialNumber * trialType)
            {
                return -1;
            }

            return (ushort)(prodEncode ^ pVersion);
        }
        #endregion
    }
}
