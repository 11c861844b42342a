using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// A skeleton bone read from a block. Optional link and joint data are present only when the
    /// matching attribute bits are set.
    /// </summary>
    public class U3DBone
    {
        #region ATTRIBUTES

        /// <summary>
        /// Bit 0 tells whether a link count and link length follow the orientation in the stream.
        /// </summary>
        public const uint ATTRIB_BOTH_COUNT_AND_LINK = 0x00000001;
        /// <summary>
        /// Bit 1 tells whether a start and an end joint follow.
        /// </summary>
        public const uint ATTRIB_BOTH_START_AND_END_JOIN = 0x00000002;
        public const uint ATTRIB_X_ROTATION_ACTIVE = 0x00000004;
        public const uint ATTRIB_X_ROTATION_LIMITED = 0x00000008;
        public const uint ATTRIB_Y_ROTATION_ACTIVE = 0x00000010;
        public const uint ATTRIB_Y_ROTATION_LIMITED = 0x00000020;
        public const uint ATTRIB_Z_ROTATION_ACTIVE = 0x00000040;
        public const uint ATTRIB_Z_ROTATION_LIMITED = 0x00000080;

        #endregion ATTRIBUTES
        #region Properties
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the name of the parent bone.
        /// </summary>
        /// <value>The name of the parent bone.</value>
        public string ParentBoneName { get; private set; }
        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <value>The attributes.</value>
        public uint Attributes { get; private set; }
        /// <summary>
        /// Gets the length of the bone.
        /// </summary>
        /// <value>The length of the bone.</value>
        public float BoneLength { get; private set; }
        /// <summary>
        /// Gets the bone displacement.
        /// </summary>
        /// <value>The bone displacement.</value>
        public BBVector3 BoneDisplacement { get; private set; }
        /// <summary>
        /// Gets the bone orientation.
        /// </summary>
        /// <value>The bone orientation.</value>
        public BBVector4 BoneOrientation { get; private set; }

        /// <summary>
        /// Gets the bone link count.
        /// </summary>
        /// <value>The bone link count.</value>
        public uint BoneLinkCount { get; private set; }

        /// <summary>
        /// Gets the length of the bone link.
        /// </summary>
        /// <value>The length of the bone link.</value>
        public float BoneLinkLength { get; private set; }

        /// <summary>
        /// Gets the bone start joint.
        /// </summary>
        /// <value>The bone start joint.</value>
        public U3DJoint BoneStartJoint { get; private set; }

        /// <summary>
        /// Gets the bone end joint.
        /// </summary>
        /// <value>The bone end joint.</value>
        public U3DJoint BoneEndJoint { get; private set; }

        /// <summary>
        /// Gets the rotation contraints.
        /// </summary>
        /// <value>The rotation contraints.</value>
        public U3DRotationConstraints RotationContraints { get; private set; }

        #endregion Properties
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBone"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DBone( U3DBlock pU3DBlock )
        {
            Name = pU3DBlock.ReadString();
            ParentBoneName = pU3DBlock.ReadString();
            Attributes = pU3DBlock.ReadU32();
            BoneLength = pU3DBlock.ReadF32();
            BoneDisplacement = U3DVector.ReadU3DVector3( pU3DBlock );
            BoneOrientation = U3DVector.ReadVector4( pU3DBlock );

            // Without this bit the two fields are absent from the stream and are set to zero, so
            // nothing is consumed.
            if ( ( Attributes & ATTRIB_BOTH_COUNT_AND_LINK ) == ATTRIB_BOTH_COUNT_AND_LINK )
            {
                BoneLinkCount = pU3DBlock.ReadU32();
                BoneLinkLength = pU3DBlock.ReadF32();
            }
            else
            {
                BoneLinkCount = 0;
                BoneLinkLength = 0;
            }

            // Without this bit both joints stay null, and callers must check for null before using
            // them.
            if ( ( Attributes & ATTRIB_BOTH_START_AND_END_JOIN ) == ATTRIB_BOTH_START_AND_END_JOIN )
            {
                BoneStartJoint = new U3DJoint( pU3DBlock );
                BoneEndJoint = new U3DJoint( pU3DBlock );
            }
            else
            {
                BoneStartJoint = null;
                BoneEndJoint = null;
            }

            // Rotation constraints always come last, whatever the attribute bits say.
            RotationContraints = new U3DRotationConstraints( pU3DBlock );
        }
        #endregion constructor
    }
}
