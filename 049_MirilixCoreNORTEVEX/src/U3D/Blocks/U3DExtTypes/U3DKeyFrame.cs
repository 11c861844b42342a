using System;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// One animation key: a time, a displacement, a rotation and a scale.
    /// </summary>
    public class U3DKeyFrame
    {
        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <value>The time.</value>
        public Double Time { get; private set; }
        /// <summary>
        /// Gets the displacement.
        /// </summary>
        /// <value>The displacement.</value>
        public BBVector3 Displacement { get; private set; }
        /// <summary>
        /// Gets the rotation.
        /// </summary>
        /// <value>The rotation.</value>
        public U3DRotationQuaternion Rotation { get; private set; }
        /// <summary>
        /// Gets the scale.
        /// </summary>
        /// <value>The scale.</value>
        public BBVector3 Scale { get; private set; }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DKeyFrame"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DKeyFrame( U3DBlock pU3DBlock )
        {
            // Time is stored as F32 and widened to double.
            this.Time = pU3DBlock.ReadF32();
            this.Displacement = U3DVector.ReadU3DVector3( pU3DBlock );
            this.Rotation = new U3DRotationQuaternion( pU3DBlock );
            this.Scale = U3DVector.ReadU3DVector3( pU3DBlock );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DKeyFrame"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        /// <param name="pKeyFrame">The p key frame.</param>
        public U3DKeyFrame(
            U3DBlockMotionResource pU3DBlock, //Temporal Resource Data
            U3DMotionTrack pMotionTrack, //Track Info
            U3DKeyFrame pKeyFrame )
        {
            // The time is coded as a sign and a magnitude relative to the previous key frame's
            // time, then dequantized with the block's time step.
            Byte      lvSignTime = pU3DBlock.ReadCompressedU8( U3DContexts.cMotionSignTime );
            UInt32 lvDiffTime = pU3DBlock.ReadCompressedU32( U3DContexts.cMotionDiffTime );
            this.Time = pU3DBlock.InverseQuantization( pKeyFrame.Time , lvSignTime , lvDiffTime , pU3DBlock.TimeInverseQuant );
            // Displacement and scale are predicted from the previous key frame using the track's
            // step sizes. The rotation is read with the block's rotation step and is not given the
            // previous key.
            this.Displacement = U3DVector.ReadU3DVector3( pU3DBlock , pKeyFrame.Displacement , pMotionTrack.DisplacementInverseQuant ,
                U3DContexts.cMotionSignDisplacement , U3DContexts.cMotionDiffDisplacement );
            this.Rotation = new U3DRotationQuaternion( pU3DBlock , pU3DBlock.RotationInverseQuant ,
                U3DContexts.cMotionSignRotation , U3DContexts.cMotionDiffRotation );
            this.Scale = U3DVector.ReadU3DVector3( pU3DBlock , pKeyFrame.Scale , pMotionTrack.ScaleInverseQuant ,
                U3DContexts.cMotionSignScale , U3DContexts.cMotionDiffScale );
        }

        #endregion constructor
    }
    
}
