/*
 * Holds four license strings and checks three of them against an IDataLicense record.
 */
using System;
using Mirilix.Core.Utilities.Properties;

namespace Mirilix.Core.Registration
{
    public class LicenseInfo2Register
    {
        public String SerialNumber { get; set; }
        public String ComputerId { get; set; }
        public String ComputerKey { get; set; }
        public String ProductKey { get; set; }

        /// <summary>
        /// Checks serial number, formatted product key and computer ID in that order with
        /// culture-sensitive String.Compare and returns false at the first mismatch. Two nulls
        /// count as equal, and ComputerKey is not compared.
        /// </summary>
        public bool Equal(IDataLicense pDataLicense)
        {
            if (String.Compare(SerialNumber, pDataLicense.SerialNumber) != 0)
            {
                return false;
            }
            if (String.Compare(ProductKey, pDataLicense.ProductKeyFormatted) != 0)
            {
                return false;
            }

            if (String.Compare(ComputerId, pDataLicense.ComputerID) != 0)
            {
                return false;
            }

            return true;
        }
    }
}
