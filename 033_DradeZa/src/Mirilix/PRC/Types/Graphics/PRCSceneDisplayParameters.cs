/*
 * Reads and writes PRC scene display parameters of type 741. The record holds a lighting switch, a
 * list of lights, an optional camera, an optional rotation centre, clipping planes, line style
 * indices, type-to-style pairs and an absolute-positions flag. Each optional part is preceded by a
 * boolean and each list by its count, and Write emits everything in the order Read consumes it.
 * Style indices are one-based in the stream and zero-based in memory.
 */
using System.Collections.Generic;
using Mirilix.PRC.Types.Surface;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCSceneDisplayParameters : PRCDataType
    {
        #region Public properties
        /// <summary>
        /// The content of PRC_Type4_ContentPRCBase
        /// </summary>
        public PRCContentPRCBase ContentPRCBase { get { return _contentPRCBase; } private set { _contentPRCBase = value; } }
        
        /// <summary>
        /// Turn on or off lighting for the scene.
        /// </summary>
        public bool IsActive { get { return _isActive; } private set { _isActive = value; } }
        
        /// <summary>
        /// The amount of lights.
        /// </summary>
        public uint LightCount { get { return _lightCount; } private set { _lightCount = value; } }
        
        /// <summary>
        /// The lights.
        /// </summary>
        public APRCLight[] Lights { get { return _lights; } private set { _lights = value; } }
        
        /// <summary>
        /// Whether or not a camera has been used.
        /// </summary>
        public bool CameraDefined { get { return _CameraDefined; } private set { _CameraDefined = value; } }
        
        /// <summary>
        /// The camera.
        /// </summary>
        public PRCCamera Camera { get { return _camera; } private set { _camera = value; } }
        
        /// <summary>
        /// Whether or not a center of rotation is to be used.
        /// </summary>
        public bool RotationCenterDefined { get { return _rotationCenterDefined; } private set { _rotationCenterDefined = value; } }
        
        /// <summary>
        /// The center of rotation.
        /// </summary>
        public PRCVector3d RotationCenter { get { return _rotationCenter; } private set { _rotationCenter = value; } }
        
        /// <summary>
        /// The amount of clipping planes.
        /// </summary>
        public uint ClippingPlaneCount { get { return _clippingPlaneCount; } private set { _clippingPlaneCount = value; } }
        
        /// <summary>
        /// The clipping planes.
        /// </summary>
        public PRCSurfacePlane[] ClippingPlanes { get { return _clippingPlanes; } private set { _clippingPlanes = value; } }
        
        /// <summary>
        /// Background line style index.
        /// </summary>
        public uint BackgroundLineStyleIndex { get { return _backgroundLineStyleIndex; } private set { _backgroundLineStyleIndex = value; } }
        
        /// <summary>
        /// The default line style.
        /// </summary>
        public uint DefaultLineStyleIndex { get { return _defaultLineStyleIndex; } private set { _defaultLineStyleIndex = value; } }
        
        /// <summary>
        /// The amount of default styles per type.
        /// </summary>
        public uint DefaultStylesPerType { get { return _defaultStylesPerType; } private set { _defaultStylesPerType = value; } }
        
        /// <summary>
        /// The styles to be used.
        /// </summary>
        public uint[] TypeStylePairs { get { return _typeStylePairs; } private set { _typeStylePairs = value; } }
        
        /// <summary>
        /// This indicates that the coordinates present in the PRCSceneDisplayParameters file is given in absolute coordinates
        /// </summary>
        public bool AbsolutePositions { get { return _absolutePositions; } private set { _absolutePositions = value; } }
        #endregion

        #region constructors

        /// <summary>
        /// Sets the default state with no lights, planes or style pairs. ContentPRCBase and the
        /// arrays are null here, so Write would throw on this state, while Read replaces them all.
        /// </summary>
        public PRCSceneDisplayParameters()
            : base(741, true)
        {
            ContentPRCBase = null;
            IsActive = false;
            LightCount = 0;
            Lights = null;
            CameraDefined = false;
            Camera = null;
            RotationCenterDefined = false;
            RotationCenter = Vector3.Zero;
            ClippingPlaneCount = 0;
            ClippingPlanes = null;
            BackgroundLineStyleIndex = 0;
            DefaultLineStyleIndex = 0;
            DefaultStylesPerType = 0;
            TypeStylePairs = null;
            AbsolutePositions = false;
        }
        #endregion

        #region Private members

        private PRCContentPRCBase _contentPRCBase;

        private bool _isActive;
        
        private uint _lightCount;
        private APRCLight[] _lights;

        private bool _CameraDefined;
        private PRCCamera _camera;

        private bool _rotationCenterDefined;
        private PRCVector3d _rotationCenter;

        private uint _clippingPlaneCount;
        private PRCSurfacePlane[] _clippingPlanes;

        private uint _backgroundLineStyleIndex;
        private uint _defaultLineStyleIndex;
        private uint _defaultStylesPerType;
        private uint[] _typeStylePairs;

        private bool _absolutePositions;
        #endregion

        #region Source

        /// <summary>
        /// With doProcessHeader true, the type code must match or null is returned; with false,
        /// reading starts at the content base.
        /// </summary>
        internal static PRCSceneDisplayParameters Read(PRCReader pReader, bool doProcessHeader = true)
        {
            if (doProcessHeader && pReader.ReadUnsignedInteger("SceneDisplayParameters(" + (uint)PRCTypes.PRC_TYPE_GRAPH_SceneDisplayParameters + ")") != (uint)PRCTypes.PRC_TYPE_GRAPH_SceneDisplayParameters)
                return null;

            pReader.Indent("sceneDisplayParameters");

            PRCSceneDisplayParameters pSceneDisplayParameters = new PRCSceneDisplayParameters();

            pSceneDisplayParameters.ContentPRCBase = PRCContentPRCBase.Read(pReader, pSceneDisplayParameters.IsReferenceable, pSceneDisplayParameters);

            pSceneDisplayParameters.IsActive = pReader.ReadBoolean("IsActive");

            pSceneDisplayParameters.LightCount = pReader.ReadUnsignedInteger("LightCount");
            List<APRCLight> lights = new List<APRCLight>();

            // Exactly LightCount lights are read, so the count in the stream must match the lights
            // that follow or every later field is misread.
            for (uint i = 0; i < pSceneDisplayParameters.LightCount; i++)
			{
                lights.Add(APRCLight.Read(pReader));
			}

            pSceneDisplayParameters.Lights = lights.ToArray();

            // The camera is present in the stream only when this flag is true; otherwise Camera
            // stays null.
            pSceneDisplayParameters.CameraDefined = pReader.ReadBoolean("CameraDefined");

            if (pSceneDisplayParameters.CameraDefined)
            {
                pSceneDisplayParameters.Camera = PRCCamera.Read(pReader);
            }

            pSceneDisplayParameters.RotationCenterDefined = pReader.ReadBoolean("RotationCenterDefined");
        
            // The rotation centre is likewise read only when flagged; otherwise it keeps the value
            // set by the constructor.
            if (pSceneDisplayParameters.RotationCenterDefined)
            {
                pSceneDisplayParameters.RotationCenter = PRCVector3d.Read(pReader, "RotationCenter");
            }
        
            // Clipping planes follow the same count-then-items layout as the lights, and a count
            // of zero gives an empty array.
            pSceneDisplayParameters.ClippingPlaneCount = pReader.ReadUnsignedInteger("ClippingPlaneCount");
            List<PRCSurfacePlane> clippingPlanes = new List<PRCSurfacePlane>();
            
            for (uint i = 0; i < pSceneDisplayParameters.ClippingPlaneCount; i++)
            {
                clippingPlanes.Add(PRCSurfacePlane.Read(pReader, true));
            }

            pSceneDisplayParameters.ClippingPlanes = clippingPlanes.ToArray();
        
            // Both line style indices are stored one-based; subtracting 1 gives the zero-based
            // value, and Write adds it back.
            pSceneDisplayParameters.BackgroundLineStyleIndex = pReader.ReadUnsignedInteger("BackgroundLineStyleIndex+1") - 1;
            pSceneDisplayParameters.DefaultLineStyleIndex = pReader.ReadUnsignedInteger("DefaultLineStyleIndex+1") - 1;
            pSceneDisplayParameters.DefaultStylesPerType = pReader.ReadUnsignedInteger("DefaultStylesPerType");
            List<uint> typeStylePairs = new List<uint>();
            // Each pair is two values, a type followed by a one-based style index. The loop steps
            // by two up to twice the count, so a count of 3 reads six values at i = 0, 2 and 4.
            // The bound is computed as a long, so doubling a large uint count cannot wrap.
            for (long i = 0; i < 2L * pSceneDisplayParameters.DefaultStylesPerType; i+=2)
            {
                typeStylePairs.Add(pReader.ReadUnsignedInteger("TypeStylePairs[" + i + "]"));
                // Only the second value of each pair is shifted to zero-based.
                typeStylePairs.Add(pReader.ReadUnsignedInteger("TypeStylePairs[" + (i + 1) + "]-1") - 1);
            }
            // TypeStylePairs therefore holds the pairs flattened, with twice DefaultStylesPerType
            // entries.
            pSceneDisplayParameters.TypeStylePairs = typeStylePairs.ToArray();

            pSceneDisplayParameters.AbsolutePositions = pReader.ReadBoolean("AbsolutePositions");

            pReader.Dedent("SceneDisplayParameters");

            return pSceneDisplayParameters;
        }
        #endregion

        #region Writer

        /// <summary>
        /// Writes the layout that Read consumes. ContentPRCBase, Lights and ClippingPlanes must be
        /// non-null, and LightCount and ClippingPlaneCount must equal the array lengths, because
        /// the counts are written as stored while the loops run over the arrays.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)PRCTypes.PRC_TYPE_GRAPH_SceneDisplayParameters);
            ContentPRCBase.Write(pWriter, IsReferenceable);

            pWriter.Write(IsActive);
            pWriter.WriteUnsignedInteger(LightCount);
            // Writes one entry per array element, whatever LightCount holds.
            foreach (APRCLight light in Lights)
            {
                light.Write(pWriter);
            }

            pWriter.Write(CameraDefined);
            // Camera must be set whenever CameraDefined is true.
            if (CameraDefined)
            {
                Camera.Write(pWriter);
            }

            // The rotation centre is written only when flagged, matching Read.
            pWriter.Write(RotationCenterDefined);
            if (RotationCenterDefined)
            {
                RotationCenter.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(ClippingPlaneCount);
            foreach (PRCSurfacePlane clippingPlane in ClippingPlanes)
            {
                clippingPlane.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(BackgroundLineStyleIndex + 1);
            pWriter.WriteUnsignedInteger(DefaultLineStyleIndex + 1);
            pWriter.WriteUnsignedInteger(DefaultStylesPerType);
            // Walks the flattened pairs two at a time, so TypeStylePairs must hold at least twice
            // DefaultStylesPerType entries; the style half of each pair is shifted back to
            // one-based.
            for (int i = 0; i < 2 * DefaultStylesPerType; i+=2)
            {
                pWriter.WriteUnsignedInteger(TypeStylePairs[i]);
                pWriter.WriteUnsignedInteger(TypeStylePairs[i + 1] + 1);
            }

            pWriter.Write(AbsolutePositions);
        }
        #endregion
    }
}
