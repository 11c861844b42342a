/*
 * Base for spatial elements that adds a long name from attribute position 7 and a composition type
 * from position 8, read after IFCProduct's own parse. String2IFCElementCompositionEnum turns the
 * dotted literal into the enum. Subclasses such as IFCSite and IFCSpace call this parser first and
 * then read their later positions.
 */
namespace Mirilix.IFC.Data
{
    public class IFCSpatialStructureElement : Mirilix.IFC.Data.IFCProduct
    {
        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oLongName;
        public Mirilix.IFC.Data.Common.Value.IFCLabel LongName {  get {return  m_oLongName; } set { m_oLongName = value; } }

        protected IFCElementCompositionEnum m_eCompositionType;
        public IFCElementCompositionEnum CompositionType {  get { return m_eCompositionType; } set { m_eCompositionType = value; } }

        public IFCSpatialStructureElement(int index = -1)
            : base(index)
        {
        }
        public IFCSpatialStructureElement(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        /// <summary>
        /// Trims and upper-cases before matching, so ".complex." gives COMPLEX. There is no
        /// NOTDEFINED case, so that literal, like any unknown, null or empty text, gives NULL.
        /// </summary>
        public static Mirilix.IFC.Data.IFCElementCompositionEnum String2IFCElementCompositionEnum(string buffer)
        {
            IFCElementCompositionEnum type = IFCElementCompositionEnum.NULL;
            if (string.IsNullOrEmpty(buffer) == true)
            {
                return type;
            }
            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".COMPLEX.":
                    {
                        type = IFCElementCompositionEnum.COMPLEX;
                        break;
                    }
                case ".ELEMENT.":
                    {
                        type = IFCElementCompositionEnum.ELEMENT;
                        break;
                    }
                case ".PARTIAL.":
                    {
                        type = IFCElementCompositionEnum.PARTIAL;
                        break;
                    }
                default:
                    {
                        type = IFCElementCompositionEnum.NULL;
                        break;
                    }
            }

            return type;
        }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // A null list clears both fields here, because the base parse cannot supply them.
            if (entityTokens == null)
            {
                this.m_eCompositionType = IFCElementCompositionEnum.NULL;
                this.m_oLongName = null;
                return;
            }

            IFCEntityToken nameEntityToken = null;
            IFCEntityToken compositionTypeEntityToken = null;

            int tokenCount = entityTokens.Count;
            // Positions beyond the list stay null; for example, with eight tokens the name token
            // is read and the composition token stays null.
            if (tokenCount > 7)
            {
                nameEntityToken = entityTokens[7];
            }
            if (tokenCount > 8)
            {
                compositionTypeEntityToken = entityTokens[8];
            }

            // A missing or null name token also forces the composition type to NULL, even when
            // position 8 holds a valid literal.
            if (nameEntityToken == null)
            {
                this.m_eCompositionType = IFCElementCompositionEnum.NULL;
                this.m_oLongName = null;
                return;
            }

            string buffer = nameEntityToken.EntityTokenBuffer;
            // A missing-identifier marker gives no long name, but the composition type is still
            // read below.
            if (Mirilix.IFC.Base.IFCUtil.IsMissingIdentifier(buffer))
            {
                m_oLongName = null;
            }
            else
            {
                m_oLongName = new Common.Value.IFCLabel(buffer);
            }

            if (compositionTypeEntityToken == null)
            {
                this.m_eCompositionType = IFCElementCompositionEnum.NULL;
                return;
            }

            this.m_eCompositionType = IFCSpatialStructureElement.String2IFCElementCompositionEnum(compositionTypeEntityToken.EntityTokenBuffer);

        }

    }
}
