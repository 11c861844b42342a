/*
 * Holds the display settings of a PRC scene and converts them to and from a stream. Read and Write
 * walk one field order: type tag, content base and active flag, then the counted lights. Next come
 * an optional camera and an optional rotation center, each behind a flag, then the counted
 * clipping planes and two style indices. Last are the counted type/style pairs and the
 * absolute-positions flag. Style indices are one-based in the stream and zero-based in memory, so
 * Read subtracts 1 and Write adds it back. Counts are stored beside their arrays, and Write relies
 * on each count matching its array.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    public class PRCSceneDisplayParameters : PRCDataType {
        private PRCContentPRCBase _contentPRCBase;
        private bool _isActive;
        private UInt32 _lightCount;
        private APRCLight[] _lights;
        private bool _cameraDefined;
        private PRCCamera _camera;
        private bool _rotationCenterDefined;
        private BBVector3 _rotationCenter;
        private UInt32 _clippingPlaneCount;
        private Surface.PRCSurfacePlane[] _clippingPlanes;
        private UInt32 _backgroundLineStyleIndex;
        private UInt32 _defaultLineStyleIndex;
        private UInt32 _defaultStylesPerType;
        private UInt32[] _typeStylePairs;
        private bool _absolutePositions;

        public PRCContentPRCBase ContentPRCBase {
            get { return _contentPRCBase; }
            private set { _contentPRCBase = value;}
        }

        public bool IsActive {
            get { return _isActive; }
            private set { _isActive = value; }
        }

        public UInt32 LightCount {
            get { return _lightCount; }
            private set { _lightCount = value; }
        }

        public APRCLight[] Lights {
            get { return _lights; }
            private set { _lights = value; }
        }

        public bool CameraDefined {
            get { return _cameraDefined; }
            private set { _cameraDefined = value; }
        }

        public PRCCamera Camera {
            get { return _camera; }
            private set { _camera = value; }
        }

        public bool RotationCenterDefined {
            get { return _rotationCenterDefined; }
            private set { _rotationCenterDefined = value; }
        }

        public BBVector3 RotationCenter {
            get { return _rotationCenter; }
            private set { _rotationCenter = value; }
        }

        public UInt32 ClippingPlaneCount {
            get { return _clippingPlaneCount; }
            private set { _clippingPlaneCount = value; }
        }

        public Surface.PRCSurfacePlane[] ClippingPlanes {
            get { return _clippingPlanes; }
            private set { _clippingPlanes = value; }
        }

        public UInt32 BackgroundLineStyleIndex {
            get { return _backgroundLineStyleIndex; }
            private set { _backgroundLineStyleIndex = value; }
        }

        public UInt32 DefaultLineStyleIndex {
            get { return _defaultLineStyleIndex;}
            private set { _defaultLineStyleIndex= value; }
        }

        public UInt32 DefaultStylesPerType {
            get { return _defaultStylesPerType; }
            private set { _defaultStylesPerType = value; }
        }

        public UInt32[] TypeStylePairs {
            get { return _typeStylePairs; }
            private set { _typeStylePairs = value; }
        }

        public bool AbsolutePositions {
            get { return _absolutePositions; }
            private set { _absolutePositions = value; }
        }

        public PRCSceneDisplayParameters() : base(SceneDisplayParamsType, true) {
            ContentPRCBase = null;
            IsActive = false;
            LightCount = 0;
            Lights = null;
            CameraDefined = false;
            Camera = null;
            RotationCenterDefined = false;
            RotationCenter = BBVector3.Zero;
            ClippingPlaneCount = 0;
            ClippingPlanes = null;
            BackgroundLineStyleIndex = 0;
            DefaultLineStyleIndex = 0;
            DefaultStylesPerType = 0;
            TypeStylePairs = null;
            AbsolutePositions = false;
        }

        /// <summary>
        /// Passing isHeader as false is for callers that have already consumed the type tag. With
        /// true, a mismatched tag makes Read return null after consuming it.
        /// </summary>
        internal static PRCSceneDisplayParameters Read(PRCReader reader, bool isHeader = true) {
            if (isHeader && reader.ReadUnsignedInteger("SceneDisplayParameters(" + SceneDisplayParamsType + ")") != SceneDisplayParamsType)
                return null;
            reader.Indent("sceneDisplayParameters");
            PRCSceneDisplayParameters retval = new PRCSceneDisplayParameters();
            retval.ContentPRCBase = PRCContentPRCBase.Read(reader, retval.IsReferenceable, retval);
            retval.IsActive = reader.ReadBoolean("IsActive");
            retval.LightCount = reader.ReadUnsignedInteger("LightCount");
            List<APRCLight> lights = new List<APRCLight>();
            // Each light is read by APRCLight.Read in stream order, and a count of 0 leaves Lights
            // as an empty array.
            for (UInt32 i = 0; i < retval.LightCount; i++) {
                lights.Add(APRCLight.Read(reader));
            }
            retval.Lights = lights.ToArray();
            retval.CameraDefined = reader.ReadBoolean("CameraDefined");
            // When their flags are false, nothing is read for them, so Camera stays null and
            // RotationCenter stays at zero.
            if (retval.CameraDefined) {
                retval.Camera = PRCCamera.Read(reader);
            }
            retval.RotationCenterDefined = reader.ReadBoolean("RotationCenterDefined");
            if (retval.RotationCenterDefined) {
                retval.RotationCenter = reader.ReadPoint3D("RotationCenter");
            }
            retval.ClippingPlaneCount = reader.ReadUnsignedInteger("ClippingPlaneCount");
            List<Surface.PRCSurfacePlane> clippingPlanes = new List<Surface.PRCSurfacePlane>();
            for (UInt32 i = 0; i < retval.ClippingPlaneCount; i++) {
                clippingPlanes.Add(Surface.PRCSurfacePlane.Read(reader));
            }
            retval.ClippingPlanes = clippingPlanes.ToArray();
            // Both style indices are one-based in the stream, so a stored 1 becomes 0.
            retval.BackgroundLineStyleIndex = reader.ReadUnsignedInteger("BackgroundLineStyleIndex+1") - 1;
            retval.DefaultLineStyleIndex = reader.ReadUnsignedInteger("DefaultLineStyleIndex+1") - 1;
            retval.DefaultStylesPerType = reader.ReadUnsignedInteger("DefaultStylesPerType");
            List<UInt32> typeStylePairs = new List<UInt32>();
            // i advances by 2 up to twice the count, so the loop runs DefaultStylesPerType times
            // and reads two values per pass; a count of 3 reads six values. The first value of
            // each pair is kept as read, while the second is one-based and decremented, so a
            // stored pair (7, 2) becomes (7, 1). The long counter and 2L keep the doubled bound
            // from overflowing a UInt32.
            for (long i = 0; i < 2L * retval.DefaultStylesPerType; i+=2) {
                typeStylePairs.Add(reader.ReadUnsignedInteger("TypeStylePairs[" + i + "]"));
                typeStylePairs.Add(reader.ReadUnsignedInteger("TypeStylePairs["+(i+1)+"]-1") - 1);
            }
            retval.TypeStylePairs = typeStylePairs.ToArray();
            retval.AbsolutePositions = reader.ReadBoolean("AbsolutePositions");
            reader.Dedent("SceneDisplayParameters");
            return retval;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Write emits the header tag and then the fields in Read's order, so its output is
            // read back with isHeader true.
            pWriter.WriteUnsignedInteger(SceneDisplayParamsType);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.Write(IsActive);
            // LightCount is written but the loop walks Lights, so the two must agree, or a reader
            // would consume the wrong number of lights. Lights must also be non-null. The same
            // holds for ClippingPlaneCount and ClippingPlanes.
            pWriter.WriteUnsignedInteger(LightCount);
            foreach (APRCLight light in Lights)
            {
                light.Write(pWriter);
            }
            pWriter.Write(CameraDefined);
            // The camera is written only when CameraDefined is true, and in that case Camera must
            // be non-null.
            if (CameraDefined)
            {
                Camera.Write(pWriter);
            }
            pWriter.Write(RotationCenterDefined);
            if (RotationCenterDefined)
            {
                pWriter.Write(RotationCenter);
            }
            pWriter.WriteUnsignedInteger(ClippingPlaneCount);
            foreach (var plane in ClippingPlanes)
            {
                plane.Write(pWriter);
            }
            // Adding 1 restores the one-based form that Read removed, so an in-memory index of 0
            // is written as 1.
            pWriter.WriteUnsignedInteger(BackgroundLineStyleIndex + 1);
            pWriter.WriteUnsignedInteger(DefaultLineStyleIndex +1);
            pWriter.WriteUnsignedInteger(DefaultStylesPerType);
            // Each pass reads TypeStylePairs at i and i+1, so the array needs at least twice
            // DefaultStylesPerType entries. Only the second value of each pair gets the +1.
            for (int i = 0; i < 2 * DefaultStylesPerType; i+= 2)
            {
                pWriter.WriteUnsignedInteger(TypeStylePairs[i]);
                pWriter.WriteUnsignedInteger(TypeStylePairs[i+1]+1);
            }
            pWriter.Write(AbsolutePositions);
        }
    }
}
