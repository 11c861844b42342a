/*
 * Assigns uint numbers to named contexts, grouped for motion, base mesh, mirrored-prediction mesh
 * data, lines and point sets. A number is unique only inside its group, and the motion, base mesh,
 * prediction, line and point groups all use 1. A raw value alone therefore names no single member,
 * and ToString on a shared value may give any member holding it.
 */
namespace Mirilix.Core.NORTEVEX.U3D.Blocks.Compression
{
    public enum U3DContexts : uint
    {
        //////////////////////////////////////////////////////////////////////////////
        // Contexts for Motion Decompression
        cMotionSignTime = 1,
        cMotionDiffTime = 2,
        cMotionSignDisplacement = 3,
        cMotionDiffDisplacement = 4,
        cMotionSignRotation = 5,
        cMotionDiffRotation = 6,
        cMotionSignScale = 7,
        cMotionDiffScale = 8,

        //////////////////////////////////////////////////////////////////////////////
        // Contexts for Base Mesh Decompression
        cBaseShadingID = 1,

        //////////////////////////////////////////////////////////////////////////////
        // Contexts for Active Mirrored Prediction
        cNumNewFaces = 1,
        /// <summary>
        /// Listed between 1 and 2 but valued 0x40 and 0x41, just below the bone weight contexts at
        /// 0x42.
        /// </summary>
        cNumNewTexCoords = 0x40,
        cShadingID_Author = 0x41,
        cOrientationType = 2,
        cThirdIndexType = 3,
        cLocal3rdPosition = 4,

        /// <summary>
        /// These run from 4 down to 0 and share their values with cLocal3rdPosition,
        /// cThirdIndexType, cOrientationType and cNumNewFaces.
        /// </summary>
        uAMPPredictStay2 = 4,
        uAMPPredictMove2 = 3,
        uAMPPredictStay = 2,
        uAMPPredictMove = 1,
        uAMPPredictNoGuess = 0,

        // Unified Context for uStayMove and uMove
        cStayMove = 0xF,

        // shared positive and negative sign context
        cPositionDiffSigns = 0x14,

        // magnitude components of xyz deltas
        cPositionDiffMagX = 0x15,
        cPositionDiffMagY = 0x16,
        cPositionDiffMagZ = 0x17,

        // shared context for diffuse and specular colors
        cNewDiffuseColorsCount = 0x63,
        cDiffuseColorSign = 0x64,
        cNewSpecularColorsCount = 0x65,
        cSpecularColorSign = 0x66,
        cTexCoordSign = 0x67,

        // diffuse color color change info
        cDiffuseKeepChange = 0x68,
        cDiffuseChangeType = 0x69,
        cDiffuseChangeIndexNew = 0x6a,
        cDiffuseChangeIndexLocal = 0x6b,
        cDiffuseChangeIndexGlobal = 0x6c,

        // specular color color change info
        cSpecularKeepChange = 0x6d,
        cSpecularChangeType = 0x6e,
        cSpecularChangeIndexNew = 0x6f,
        cSpecularChangeIndexLocal = 0x70,
        cSpecularChangeIndexGlobal = 0x71,

        // texture coordinate color change info
        cTexCoordKeepChange = 0x72,
        cTexCoordChangeType = 0x73,
        cTexCoordChangeIndexNew = 0x74,
        cTexCoordChangeIndexLocal = 0x75,
        cTexCoordChangeIndexGlobal = 0x76,

        // Diffuse/Specular color prediction info
        cVertColorSplitIndexLocal = 0x77,
        cVertColorSplitIndexGlobal = 0x78,
        cTexCoordSplitIndexLocal = 0x79,
        cTexCoordSplitIndexGlobal = 0x7a,

        /// <summary>
        /// The highest value in the enum, and distinct from cNumNewTexCoords at 0x40.
        /// </summary>
        cNewTexCoordsCount = 0x7b,


        // encoding/decoding contexts
        cTexCoordUsedType = 0x18,
        cTexCoordIndexType = 0x19,
        cTexCoordCandType = 0x1a,
        cTexCoordListType = 0x1b,
        cTexCoordSplitType = 0x1d,
        cCandidateIndex = 0x1e,
        cListIndex = 0x1f,


        cTexCoordDiffSigns = 0x20,
        cTexCoordDiffMagU = 0x21,
        cTexCoordDiffMagV = 0x22,
        cTexCoordDiffMagS = 0x23,
        cTexCoordDiffMagT = 0x24,

        cTexCoordAttribType = 0x25,
        cTexCoordFaceUpdate = 0x26,
        cTexCoordDupType = 0x27,

        // Normals
        cNumLocalNormals = 0x28,

        // Normal delta coordinates
        cNormalDiffSigns = 0x29,
        cNormalDiffMagX = 0x2a,
        cNormalDiffMagY = 0x2b,
        cNormalDiffMagZ = 0x2c,

        // local normals
        cNormalLocalIndex = 0x2d,

        // colors
        cNumNewDiffuseColors = 0x2E,
        cNumNewSpecularColors = 0x2F,

        /// <summary>
        /// 0x30 and 0x31 are held by no member.
        /// </summary>
        cVertColorCount = 0x32,
        cVertColorUsedType = 0x33,
        cVertColorCandType = 0x34,
        cVertColorListType = 0x35,
        cVertColorChangeType = 0x36,
        cVertColorSplitType = 0x37,
        cVertColorDupType = 0x38,

        /// <summary>
        /// 0x39 to 0x3B are held by no member.
        /// </summary>
        cVertexColorDiffMagR = 0x3C,
        cVertexColorDiffMagG = 0x3D,
        cVertexColorDiffMagB = 0x3E,
        cVertexColorDiffMagA = 0x3F,


        cBoneWeightCount = 0x42,
        cBoneWeightBoneID = 0x43,
        cBoneWeightBoneWeight = 0x44,


        //////////////////////////////////////////////////////////////////////////////
        // Contexts for Line
        cLineShadingID = 1,

        //////////////////////////////////////////////////////////////////////////////
        // Contexts for Point Set
        cPointShadingID = 1,
    }
}
