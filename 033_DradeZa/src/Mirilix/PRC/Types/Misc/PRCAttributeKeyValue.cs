/*
 * Holds one typed attribute: a title entry plus a numeric type code that picks which of the four
 * public value fields carries the data. Read takes the title, then the type code, then exactly one
 * value whose reader is chosen by that code. Write emits the same three parts in the same order,
 * so an object read from a stream writes back to the same layout. Only the value field that
 * matches Type is filled or emitted; the other three keep their defaults.
 */
using System;

namespace Mirilix.PRC.Types.Misc
{
    // once the value is set the type cannot be changed
    public class PRCAttributeKeyValue
    {
        #region private variables
        /// <summary>
        /// Key/Title
        /// </summary>
        protected PRCAttributeEntry m_oTitle;

        /// <summary>
        /// Type of the Value
        /// 
        /// 0x00000001  Integer
        /// 0x00000002  Double
        /// 0x00000003  UnsignedInteger
        /// 0x00000004  String
        /// </summary>
        protected uint m_uiType;
        #endregion

        #region Public properties

        /// <summary>
        /// Key / Title
        /// </summary>
        public PRCAttributeEntry Title
        {
            get { return m_oTitle; }
            set { m_oTitle = value; }
        }

        /// <summary>
        /// Type of the Value
        /// 
        /// 0x00000001  Integer
        /// 0x00000002  Double
        /// 0x00000003  UnsignedInteger
        /// 0x00000004  String
        /// </summary>
        public uint Type
        {
            // There is no setter; the type code is fixed either by the int constructor or by Read,
            // both of which assign the backing field directly.
            get { return m_uiType; }
        }

        /// <summary>
        /// These four fields are public and independent, and setting one does not change Type.
        /// Write emits only the field whose code matches Type; for example, Type 3 writes UintValue
        /// and ignores StringValue even if it is set.
        /// </summary>
        public string StringValue;
        public uint UintValue;
        public int IntValue;
        public double DoubleValue;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves Title null and Type 0. Title must be assigned before Write, and with type 0
        /// neither switch reads or writes a value.
        /// </summary>
        public PRCAttributeKeyValue() { }

        public PRCAttributeKeyValue(string pTitle, int pIntValue) {
            Title = new PRCAttributeEntry(pTitle);
            IntValue = pIntValue;
            // Code 1 selects IntValue, so Write will emit the integer given here.
            m_uiType = (uint)1;
        }
        #endregion

        #region Read Method
        public static PRCAttributeKeyValue Read(Content.PRCReader prcReader)
        {
            prcReader.Indent("AttributeKeyValue");
            PRCAttributeKeyValue theKeyValue = new PRCAttributeKeyValue();

            // the key
            theKeyValue.Title = PRCAttributeEntry.Read(prcReader);

            // read in the type, then the value
            theKeyValue.m_uiType = prcReader.ReadUnsignedInteger("Type");
            // A code outside 1 to 4 reads no value at all, so after Read the stream position is
            // just past the type code.
            switch (theKeyValue.m_uiType)
            {
                case (uint)1:
                    {
                        theKeyValue.IntValue = prcReader.ReadInteger("Value");
                        break; 
                    }
                case (uint)2:
                    {
                        theKeyValue.DoubleValue = prcReader.ReadDouble("Value");
                        break;
                    }
                case (uint)3:
                    {
                        theKeyValue.UintValue = prcReader.ReadUnsignedInteger("Value");
                        break;
                    }
                case (uint)4:
                    {
                        theKeyValue.StringValue = prcReader.ReadString("Value");
                        break;
                    }
            }
            prcReader.Dedent("AttributeKeyValue");
            return theKeyValue;
        }

        #endregion

        #region Write Method
        internal void Write(Content.PRCWriter writer)
        {
            // the title and key
            Title.Write(writer);
            // write type and data
            writer.WriteUnsignedInteger(m_uiType);
            // Mirrors the switch in Read so the value layout round-trips; an unmatched code writes
            // the type with no value after it.
            switch (m_uiType)
            {
                case (uint)1:
                    {
                        writer.WriteInteger(IntValue);
                        break;
                    }
                case (uint)2:
                    {
                        writer.WriteDouble(DoubleValue);
                        break;
                    }
                case (uint)3:
                    {
                        writer.WriteUnsignedInteger(UintValue);
                        break;
                    }
                case (uint)4:
                    {
                        writer.WriteString(StringValue);
                        break;
                    }
            }
        }
        #endregion
    }
}
