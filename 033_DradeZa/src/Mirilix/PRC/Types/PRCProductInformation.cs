/*
 * Holds a product's unit, a one-byte flag field and a signed load status, and reads or writes them
 * to the PRC stream in that order. Read first delegates to PRCUnit.Read, then reads one byte and
 * one signed integer. Write emits the same three items in the same sequence, so the two methods
 * stay symmetric. The setters are private, so values come only from a constructor or from Read.
 */
using System;
using Mirilix.Utilities;

namespace Mirilix.PRC.Types
{
    /// <summary>
    /// The information about the PRC product product.
    /// </summary>
    public class PRCProductInformation
    {
        #region fields
        /// <summary>
        /// The unit.
        /// </summary>
        private PRCUnit m_Unit;

        /// <summary>
        /// The information flags.
        /// </summary>
        private byte m_uiInformationFlags;

        /// <summary>
        /// The load status.
        /// </summary>
        private Int32 m_iLoadStatus;
        #endregion

        #region properties
        /// <summary>
        /// The unit.
        /// </summary>
        public PRCUnit Unit
        {
            get
            {
                return this.m_Unit;
            }
            private set
            {
                this.m_Unit = value;
            }
        }

        /// <summary>
        /// The information flags.
        /// </summary>
        public byte InformationFlags
        {
            get
            {
                return this.m_uiInformationFlags;
            }
            private set
            {
                this.m_uiInformationFlags = value;
            }
        }

        /// <summary>
        /// The load status.
        /// </summary>
        public Int32 LoadStatus
        {
            get
            {
                return this.m_iLoadStatus;
            }
            private set
            {
                this.m_iLoadStatus = value;
            }
        }
        #endregion

        #region constructors
        /// <summary>
        /// This constructor leaves Unit null, so calling Write on such an instance reaches a null
        /// Unit. Instances meant for writing should come from the three-argument constructor or
        /// from Read.
        /// </summary>
        public PRCProductInformation()
        {
            this.Unit = null;
            this.InformationFlags = 0;
            this.LoadStatus = 0;
        }

        public PRCProductInformation(PRCUnit pUnit, byte pInformationFlags, Int32 pLoadStatus)
        {
            this.Unit = pUnit;
            this.InformationFlags = pInformationFlags;
            this.LoadStatus = pLoadStatus;
        }
        #endregion

        #region operations

        #region static operations
        /// <summary>
        /// The reads follow the same order as Write. Changing the order in one method without the
        /// other misaligns every later field in the stream.
        /// </summary>
        public static PRCProductInformation Read(PRCReader prcReader)
        {
            prcReader.Indent("ProductInformation");

            PRCProductInformation oRCProductInformation = new PRCProductInformation();

            // set Unit
            oRCProductInformation.Unit = PRCUnit.Read(prcReader);

            // set InformationFields
            oRCProductInformation.InformationFlags = prcReader.ReadCharacter("InformationFlags");


            // set LoadStatus
            oRCProductInformation.LoadStatus = prcReader.ReadInteger("LoadStatus");

            prcReader.Dedent("ProductInformation");

            return oRCProductInformation;
        }
        #endregion

        #region non-static operations
        internal void Write(PRCWriter prcWriter)
        {
            // The unit is written first, then the flags as one raw byte, then the status as a
            // signed integer.
            this.Unit.Write(prcWriter);
            prcWriter.WriteByte(this.InformationFlags);
            prcWriter.WriteInteger(this.LoadStatus);
        }
        #endregion

        #endregion
    }
}
