/*
 * Holds a camera read from a PRC stream: content base, projection flag, position, look-at point,
 * up vector, two fields of view, aspect ratio, clipping distances and zoom factor. ReadCamera and
 * Write handle the fields in the same order. Write emits the type tag that ReadCamera checks
 * first, so the two stay in step only while both keep this order.
 */
using SlimDX;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCCamera : PRCDataType
    {
        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; private set; }
        public bool IsOrthographic { get; private set; }
        public PRCVector3d Position { get; private set; }
        public PRCVector3d LookAt { get; private set; }
        public PRCVector3d UpVector { get; private set; }
        public double FOVx { get; private set; }
        public double FOVy { get; private set; }
        public double Ratio { get; private set; }
        public double NearClippingDistance { get; private set; }
        public double FarClippingDistance { get; private set; }
        public double ZoomFactor { get; private set; }

        #endregion

        #region Constructor

        public PRCCamera()
            : base((uint)PRCType.CameraType, true)
        {
            // Every vector and number starts at zero, and ContentPRCBase stays null until
            // ReadCamera sets it.
            this.ContentPRCBase = null;
            this.IsOrthographic = false;
            this.Position = (PRCVector3d)Vector3.Zero;
            this.LookAt = (PRCVector3d)Vector3.Zero;
            this.UpVector = (PRCVector3d)Vector3.Zero;
            this.FOVx = 0.0f;
            this.FOVy = 0.0f;
            this.Ratio = 0.0f;
            this.NearClippingDistance = 0.0f;
            this.FarClippingDistance = 0.0f;
            this.ZoomFactor = 0.0f;
        }

        #endregion

        #region Methods

        internal static PRCCamera ReadCamera(PRCReader a)
        {
            // The tag is read with a label naming the expected code; any other value returns null
            // without reading further, with the tag already consumed.
            if (a.ReadUnsignedInteger("Camera(" + (uint)PRCType.CameraType + ")") != (uint)PRCType.CameraType)
                return null;

            a.Indent("Camera");

            PRCCamera camera = new PRCCamera();
            camera.ContentPRCBase = PRCContentPRCBase.Read(a, camera.IsReferenceable, camera);
            // From here on the read order matches Write field for field.
            camera.IsOrthographic = a.ReadBoolean("IsOrthographic");
            camera.Position = PRCVector3d.Read(a, "Position");
            camera.LookAt = PRCVector3d.Read(a, "LookAt");
            camera.UpVector = PRCVector3d.Read(a, "UpVector");
            camera.FOVx = a.ReadDouble("FOVx");
            camera.FOVy = a.ReadDouble("FOVy");
            camera.Ratio = a.ReadDouble("Ratio");
            camera.NearClippingDistance = a.ReadDouble("NearClippingDistance");
            camera.FarClippingDistance = a.ReadDouble("FarClippingDistance");
            camera.ZoomFactor = a.ReadDouble("ZoomFactor");

            a.Dedent("Camera");
            return camera;
        }
        /// <summary>
        /// Needs ContentPRCBase to be set, as ReadCamera does; a camera made with the constructor
        /// alone has it null.
        /// </summary>
        internal void Write(PRCWriter a)
        {
            // The tag goes first, matching the check at the start of ReadCamera.
            a.WriteUnsignedInteger((uint)PRCType.CameraType);
            this.ContentPRCBase.Write(a, this.IsReferenceable);
            a.WriteBoolean(this.IsOrthographic);
            PRCVector3d position = this.Position;
            position.Write(a);
            PRCVector3d lookAt = this.LookAt;
            lookAt.Write(a);
            this.UpVector.Write(a);
            a.WriteDouble(this.FOVx);
            a.WriteDouble(this.FOVy);
            a.WriteDouble(this.Ratio);
            a.WriteDouble(this.NearClippingDistance);
            a.WriteDouble(this.FarClippingDistance);
            a.WriteDouble(this.ZoomFactor);
        }

        #endregion
    }
}
