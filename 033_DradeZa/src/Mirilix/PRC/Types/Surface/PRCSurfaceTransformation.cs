/*
 * Wraps an optional PRC transformation together with its inverse for use by surfaces. Read reads a
 * presence flag and, when it is set, the transformation. Read2D reads the transformation with no
 * flag, and Write and Write2D emit the matching layouts. The inverse is computed once at read
 * time, and every mapping method returns its input unchanged when no transformation is present.
 */
using Mirilix.PRC.Types.Misc;
using SlimDX;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.5.3
    /// </summary>
    public class PRCSurfaceTransformation
    {
        public bool HasTransformation { get; private set; }
        public PRCTransformation Transformation { get; private set; }
        public PRCTransformation InverseTransformation { get; private set; }
        /// <summary>
        /// Holds the p2D value given to the reader; Write does not emit it, so the caller that
        /// reads a record chooses it.
        /// </summary>
        public bool Is2D { get; private set; }

        /// <summary>
        /// An instance made here has HasTransformation false, so GetMatrix gives the identity and
        /// the vector methods pass their input through.
        /// </summary>
        public PRCSurfaceTransformation()
        {
        }


        internal static PRCSurfaceTransformation Read(PRCReader pReader, bool p2D)
        {
            pReader.Indent("SurfaceTransformation");
            PRCSurfaceTransformation transform = new PRCSurfaceTransformation();
            transform.Is2D = p2D;
            transform.HasTransformation = pReader.ReadBoolean("HasTransform");
            if (transform.HasTransformation)
            {
                transform.Transformation = PRCTransformation.Read(pReader, p2D);
                // Inverting once here lets InverseTransformVector apply the cached inverse on
                // every call.
                transform.InverseTransformation = transform.Transformation.Invert();
            }
            pReader.Dedent("SurfaceTransformation");
            return (transform);
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(this.HasTransformation);
            if (this.HasTransformation)
            {
                this.Transformation.Write(pWriter);
            }
        }

        internal static PRCSurfaceTransformation Read2D(PRCReader pReader, bool p2D)
        {
            pReader.Indent("SurfaceTransformation");
            PRCSurfaceTransformation transform = new PRCSurfaceTransformation();
            transform.Is2D = p2D;

            // Forced true because this layout has no flag; Write2D accordingly writes the
            // transformation alone.
            transform.HasTransformation = true;
            transform.Transformation = PRCTransformation.Read(pReader, p2D);
            transform.InverseTransformation = transform.Transformation.Invert();

            pReader.Dedent("SurfaceTransformation");
            return (transform);
        }

        internal void Write2D(PRCWriter pWriter)
        {
            this.Transformation.Write(pWriter);
        }

        public Matrix GetMatrix()
        {
            if (HasTransformation)
                return (this.Transformation.TransformMatrix);
            else
                return (Matrix.Identity);
        }

        public PRCVector3d TransformVector(PRCVector3d pVec)
        {
            if (this.HasTransformation)
                return (this.Transformation.TransformVector(pVec));
            else
                return (pVec);
        }

        public PRCVector3d RotateVector(PRCVector3d pVec)
        {
            if (this.HasTransformation)
                return (this.Transformation.RotateVector(pVec));
            else
                return (pVec);
        }

        public PRCVector3d InverseTransformVector(PRCVector3d pVec)
        {
            if (this.HasTransformation)
                return (this.InverseTransformation.TransformVector(pVec));
            else
                return (pVec);

        }
    }
}
