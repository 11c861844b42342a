/*
 * A titled attribute value whose type code picks one of four payload fields. Read and Write share
 * the layout: title entry, type code, then the value for that code.
 */
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCAttributeKeyValue
    {
        protected PRCAttributeEntry m_oTitle;
        /// <summary>
        /// Codes: 1 means int, 2 means double, 3 means uint and 4 means string. Any other code has
        /// no payload.
        /// </summary>
        protected UInt32 m_uiType;

        /// <summary>
        /// Only the field matching the type code is read or written. The other three keep their
        /// defaults and are ignored.
        /// </summary>
        public String StringValue;
        public UInt32 UintValue;
        public Int32 IntValue;
        public double DoubleValue;

        public PRCAttributeEntry Title
        {
            get
            {
                return m_oTitle;
            }
            set
            {
                m_oTitle = value;
            }
        }

        public UInt32 Type
        {
            get
            {
                return m_uiType;
            }
        }


        public PRCAttributeKeyValue()
        {

        }

        /// <summary>
        /// Produces an integer value (code 1) under a string title. No other constructor sets the
        /// type, so the parameterless one leaves code 0.
        /// </summary>
        public PRCAttributeKeyValue(String pTitle, Int32 pIntValue)
        {
            this.Title = new PRCAttributeEntry(pTitle);
            IntValue = pIntValue;
            m_uiType = 1;
        }



        /// <summary>
        /// For codes outside 1–4, the default branch reads nothing, and the next bytes in the
        /// stream belong to whatever follows.
        /// </summary>
        public static PRCAttributeKeyValue Read(PRCReader prcReader)
        {
            prcReader.Indent("AttributeKeyValue");
            PRCAttributeKeyValue retAKV = new PRCAttributeKeyValue();
            retAKV.Title = PRCAttributeEntry.Read(prcReader);
            retAKV.m_uiType = prcReader.ReadUnsignedInteger("Type");
            switch (retAKV.m_uiType)
            {
                case 1:
                    retAKV.IntValue = prcReader.ReadInteger("Value");
                    break;
                case 2:
                    retAKV.DoubleValue = prcReader.ReadDouble("Value");
                    break;
                case 3:
                    retAKV.UintValue = prcReader.ReadUnsignedInteger("Value");
                    break;
                case 4:
                    retAKV.StringValue = prcReader.ReadString("Value");
                    break;
                default:
                    break;
            }
            prcReader.Dedent("AttributeKeyValue");
            return retAKV;
        }

        /// <summary>
        /// Writes the title, the code, then the matching payload. With code 0 or any unknown code,
        /// only the title and code are emitted.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            this.Title.Write(pWriter);
            pWriter.WriteUnsignedInteger(m_uiType);
            switch (m_uiType)
            {
                case 1:
                    pWriter.WriteInteger(this.IntValue);
                    break;
                case 2:
                    pWriter.WriteDouble(this.DoubleValue);
                    break;
                case 3:
                    pWriter.WriteUnsignedInteger(this.UintValue);
                    break;
                case 4:
                    pWriter.WriteString(this.StringValue);
                    break;
                default:
                    break;
            }
        }
    }
}
