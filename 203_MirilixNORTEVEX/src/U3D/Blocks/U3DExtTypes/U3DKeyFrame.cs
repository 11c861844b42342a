/*
 * Represents one key frame of a motion track as a time, a displacement vector, a rotation
 * quaternion and a scale vector. One constructor reads these values uncompressed from any block.
 * The other decodes a compressed frame from a motion resource block, predicting time, displacement
 * and scale from the previous key frame and applying the track's and block's inverse quantization
 * steps.
 */
using Mirilix.Core.Utilities;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Key frame entry of a motion track, holding time, displacement, rotation and scale.
    /// </summary>
    public class U3DKeyFrame
    {
        private double time;
        private BBVector3 displacement;
        private U3DRotationQuaternion rotation;
        private BBVector3 scale;

        public double Time
        {
            get { return this.time; }
            private set { this.time = value; }
        }
        public BBVector3 Displacement
        {
            get { return this.displacement; }
            private set { this.displacement = value; }
        }
        public U3DRotationQuaternion Rotation
        {
            get { return this.rotation; }
            private set { this.rotation = value; }
        }
        public BBVector3 Scale
        {
            get { return this.scale; }
            private set { this.scale = value; }
        }

        public U3DKeyFrame(U3DBlock pU3DBlock)
        {
            // Time is stored as a 32-bit float and widened to double; the fields are read in
            // stream order, so the four reads cannot be reordered.
            this.Time = pU3DBlock.ReadF32();
            this.Displacement = U3DVector.ReadU3DVector3(pU3DBlock);
            this.Rotation = new U3DRotationQuaternion(pU3DBlock);
            this.Scale = U3DVector.ReadU3DVector3(pU3DBlock);
        }

        /// <summary>
        /// pKeyFrame must be the previously decoded frame, because its time, displacement and scale
        /// are the predictions that the decoded differences are added to.
        /// </summary>
        public U3DKeyFrame(U3DBlockMotionResource pU3DBlock, U3DMotionTrack pMotionTrack, U3DKeyFrame pKeyFrame)
        {
            byte utDiffSigns = pU3DBlock.ReadCompressedU8(U3DContexts.cMotionSignTime);
            uint uTime = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionDiffTime);
            this.Time = pU3DBlock.InverseQuantization(pKeyFrame.Time, utDiffSigns, uTime, pU3DBlock.TimeInverseQuant);

            this.Displacement = U3DVector.ReadU3DVector3(pU3DBlock, pKeyFrame.Displacement, pMotionTrack.DisplacementInverseQuant, U3DContexts.cMotionSignDisplacement, U3DContexts.cMotionDiffDisplacement);
            // Rotation takes no value from pKeyFrame, only the block's rotation step and the
            // rotation sign and difference contexts.
            this.Rotation = new U3DRotationQuaternion(pU3DBlock, pU3DBlock.RotationInverseQuant, U3DContexts.cMotionSignRotation, U3DContexts.cMotionDiffRotation);
            this.Scale = U3DVector.ReadU3DVector3(pU3DBlock, pKeyFrame.Scale, pMotionTrack.ScaleInverseQuant, U3DContexts.cMotionSignScale, U3DContexts.cMotionDiffScale);
        }
    }
}
