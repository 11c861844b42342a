/*
 * Reads a plane item in order: the shared base fields, a has-body flag with topology and body
 * indexes when it is set, then user data.
 */
using Mirilix.NORTEVEX.PRC.Content.These;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
    public class PRCPlane : APRCRepresentationItem
    {
        public bool HasBody { get; private set; }

        public uint TopoIndex { get; private set; }

        public uint BodyIndex { get; private set; }
        
        public PRCUserData UserData { get; private set; }


        public PRCPlane() : base(PRCType.RI_PLANE)
        {
            HasBody = false;

            TopoIndex = 0;

            BodyIndex = 0;

            UserData = null;
        }

        /// <summary>
        /// Takes no file structure argument, so FileStructure comes only from ReadBase.
        /// </summary>
        internal static PRCPlane Read(PRCReader prcReader, bool pReadType = true)
        {
            // The tag is read under the name RI_PLANE, and a mismatch returns null after consuming
            // it.
            if (pReadType && (prcReader.ReadUnsignedInteger("RI_PLANE") != PRCType.RI_PLANE))
                return null;

            prcReader.Indent("PRCPlane");

            var plane = new PRCPlane();

            plane.ReadBase(prcReader);

            // Without a body no indexes are stored, and both stay 0.
            plane.HasBody = prcReader.ReadBoolean("HasBody");

            if (plane.HasBody)
            {
                // Unlike the cyraria and curve readers, these indexes keep their stored one-based
                // values.
                plane.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex");

                plane.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex");
            }

            // User data comes last whether or not a body was present.
            plane.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("PRCPlane");
            return plane;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }


    }
}
