/*
 * Wraps an optional PRCTransformation together with its inverse, which is computed once at read
 * time. Read reads a presence flag before the transformation. ReadNoCheck assumes the
 * transformation is present and forces the flag true. Write and WriteNoCheck mirror these, so each
 * reader must be paired with its own writer. When no transformation is present, GetMatrix returns
 * identity and the vector helpers return their input unchanged. Is2D is only passed through to
 * PRCTransformation.Read.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceTransformation
    {
        // properties
        public bool HasTransformation { get; private set; }
        public PRCTransformation Transformation { get; private set; }
        public PRCTransformation InverseTransformation { get; private set; }
        public bool Is2D { get; private set; }

        // ctor
        public PRCSurfaceTransformation()
        { }

        // methods

        internal static PRCSurfaceTransformation Read(PRCReader prcReader, bool pIs2D)
        {
            // begin reading
            prcReader.Indent("SurfaceTransformation");
            var ret = new PRCSurfaceTransformation();
            ret.Is2D = pIs2D;

            // has transformation
            ret.HasTransformation = prcReader.ReadBoolean("HasTransform");
            // When the flag is false, Transformation and InverseTransformation stay null and every
            // helper falls back to identity.
            if (ret.HasTransformation)
            {
                ret.Transformation = PRCTransformation.Read(prcReader, pIs2D);
                // The inverse is computed once here so that the InverseTransformVector calls made
                // in Parameterize do not invert the matrix again.
                ret.InverseTransformation = ret.Transformation.Invert();
            }

            prcReader.Dedent("SurfaceTransformation");
            return ret;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(HasTransformation);
            if (HasTransformation)
            {
                Transformation.Write(pWriter);
            }
        }

        internal static PRCSurfaceTransformation ReadNoCheck(PRCReader prcReader, bool pIs2D)
        {
            // begin reading
            prcReader.Indent("SurfaceTransformation");
            // The stream carries no flag in this layout, so HasTransformation is set true
            // directly.
            var ret = new PRCSurfaceTransformation { Is2D = pIs2D, HasTransformation = true, Transformation = PRCTransformation.Read(prcReader, pIs2D) };
            ret.InverseTransformation = ret.Transformation.Invert();

            prcReader.Dedent("SurfaceTransformation");
            return ret;
        }

        internal void WriteNoCheck(PRCWriter pWriter)
        {
            // No flag is written, so this pairs only with ReadNoCheck. It throws
            // NullReferenceException if Transformation was never set.
            Transformation.Write(pWriter);
        }

        public BBMatrix44 GetMatrix()
        {
            if (HasTransformation) return Transformation.TransformMatrix;
            else return BBMatrix44.Identity;
        }

        public BBVector3 TransformVector(BBVector3 pVec)
        {
            if (HasTransformation) return Transformation.TransformVector(pVec);
            else return pVec;
        }

        public BBVector3 RotateVector(BBVector3 pVec)
        {
            // Used for directions such as normals and frame axes, as the surface classes do, while
            // TransformVector is used for positions.
            if (HasTransformation) return Transformation.RotateVector(pVec);
            else return pVec;
        }

        public BBVector3 InverseTransformVector(BBVector3 pVec)
        {
            // Parameterize calls this to bring a world point into the surface's local frame.
            if (HasTransformation) return InverseTransformation.TransformVector(pVec);
            else return pVec;
        }
    }
}
