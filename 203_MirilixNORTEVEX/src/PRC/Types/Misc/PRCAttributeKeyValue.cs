using System;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>Represents a key - value pair. </summary>
    public class PRCAttributeKeyValue
    {
        #region Properties - Public
        protected PRCAttributeEntry m_oTitle;
        /// <summary>The title.</summary>
        public PRCAttributeEntry Title
        {
            get { return m_oTitle; }
            set { m_oTitle = value; }
        }

        protected uint m_uiType;
        /// <summary>One of the following values: 1, 2, 3, 4.</summary>
        public uint Type
        {
            get { return m_uiType; }
        }

        /// <summary>Value, if <see cref="PRCAttributeKeyValue.Type"/> equals 4.</summary>
        public String StringValue;
        /// <summary>Value, if <see cref="PRCAttributeKeyValue.Type"/> equals 3.</summary>
        public uint UintValue;
        /// <summary>Value, if <see cref="PRCAttributeKeyValue.Type"/> equals 1.</summary>
        public int IntValue;
        /// <summary>Value, if <see cref="PRCAttributeKeyValue.Type"/> equals 2.</summary>
        public double DoubleValue;
        #endregion Properties

        #region Construction / Destruction
        /// <summary>
        /// Optional Constructor.
        /// </summary>
        public PRCAttributeKeyValue()
        {
        }

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        /// <param name="pTitle"></param>
        /// <param name="pIntValue"></param>
        public PRCAttributeKeyValue(String pTitle, int pIntValue)
        {
            this.Title = new PRCAttributeEntry(pTitle);
            this.IntValue = pIntValue;
            // Type 1 selects IntValue, so Write emits this pair as an integer value.
            this.m_uiType = 1;
        }

        #endregion Construction / Destruction

        #region Public Static Methods
        /// <summary>
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// </returns>
        public static PRCAttributeKeyValue Read(PRCReader prcReader)
        {
            //PRCAttributeEntry    : Title
            //Unsigned Integer     : Type
            //switch (Type)
            //case 1:
            //      Integer              : Value
            //case 2:
            //      Double               : Value
            //case 3:
            //      Unsigned Integer     : Value
            //case 4:
            //      String               : Value
            //endcase

            prcReader.Indent("AttributeKeyValue");

            PRCAttributeKeyValue tAttributeKeyValue = new PRCAttributeKeyValue();
            tAttributeKeyValue.Title = PRCAttributeEntry.Read(prcReader);

            tAttributeKeyValue.m_uiType = prcReader.ReadUnsignedInteger("Type");

            // An unknown type reads no value and sets no field, so any value bytes that follow
            // would be read as the next field.
            switch(tAttributeKeyValue.m_uiType)
            {
                case 1:
                    tAttributeKeyValue.IntValue = prcReader.ReadInteger("Value");
                    break;
                case 2:
                    tAttributeKeyValue.DoubleValue = prcReader.ReadDouble("Value");
                    break;
                case 3:
                    tAttributeKeyValue.UintValue = prcReader.ReadUnsignedInteger("Value");
                    break;
                case 4:
                    tAttributeKeyValue.StringValue = prcReader.ReadString("Value");
                    break;
            }
            prcReader.Dedent("AttributeKeyValue");
            return tAttributeKeyValue;
        }

        /// <summary>
        /// Writes the key - value pair.
        /// </summary>
        /// <param name="pPRCWriter"></param>
        internal void Write(PRCWriter pPRCWriter)
        {
            //PRCAttributeEntry    : Title
            Title.Write(pPRCWriter);
            //Unsigned Integer     : Type
            pPRCWriter.WriteUnsignedInteger(this.Type);
            //switch (Type)
            switch(this.Type)
            {
                // Types other than 1 to 4 write no value, matching Read, which consumes none for
                // them.
                default:
                    break;
                //case 1:
                case 1:
                    //      Integer              : Value
                    pPRCWriter.WriteInteger(this.IntValue);
                    break;
                //case 2:
                case 2:
                    //      Double               : Value
                    pPRCWriter.WriteDouble(this.DoubleValue);
                    break;
                //case 3:
                case 3:
                    //      Unsigned Integer     : Value
                    pPRCWriter.WriteUnsignedInteger(this.UintValue);
                    break;
                //case 4:
                case 4:
                    //      String               : Value
                    pPRCWriter.WriteString(this.StringValue);
                    break;
                //endcase
            }
        }
        #endregion Public Static Methods
    }
}
