
/*
 * Represents a transformation that carries a 4x4 matrix. The static Read reads a type code and
 * hands the rest of the stream to the Cartesian (202) or general (207) transformation reader.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public abstract class APRCTransformation : PRCDataType
    {
        public BBMatrix44 TransformMatrix { get; protected set; }
        public APRCTransformation(uint pType) : base(pType, false) { }

        internal static APRCTransformation Read(PRCReader prcReader)
        {
            uint nType = prcReader.ReadUnsignedInteger("TransformType");
            switch (nType)
            {
                case 202u:
                    return PRCCartesianTransformation.Read(prcReader, false);
                case 207u:
                    return PRCGeneralTransformation.Read(prcReader, false);
            }

            // For any other type code, no transformation is built and the method returns null.
            prcReader.WriteString("bad transform type");
            return null;
        }
    }
}
