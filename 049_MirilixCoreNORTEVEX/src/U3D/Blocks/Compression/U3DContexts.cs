namespace Mirilix.Core.NORTEVEX.U3D.Blocks.Compression
{
    public enum U3DContexts : uint
    {
        /// <summary> The sign of the time displacement. </summary>
        cMotionSignTime             = 1,
        /// <summary> The magnitude of the time displacement. </summary>
        cMotionDiffTime             = 2,
        /// <summary> The sign of the x,y,z position displacement. </summary>
        cMotionSignDisplacement     = 3,
        /// <summary> The magnitude of each element of the x,y,z position displacement. </summary>
        cMotionDiffDisplacement     = 4,
        /// <summary> The sign of the axis-angle rotation displacement. </summary>
        cMotionSignRotation         = 5,
        /// <summary> The magnitude of the x,y,z,angle of rotation displacement. </summary>
        cMotionDiffRotation         = 6,
        /// <summary>
        /// The sign of the scale displacements.
        /// </summary>
        cMotionSignScale            = 7,
        /// <summary> The magnitude of the scale displacements </summary>
        cMotionDiffScale            = 8,
        /// <summary> A node's single point shading contexts is the Shading ID. </summary>
        cPointShadingID             = 1,
        /// <summary>
        /// A node's single line shading context is the Shading ID.
        /// </summary>
        cLineShadingID              = 1,
        /// <summary> A node's single mesh shading contexts is the Shading ID. </summary>
        cBaseShadingID              = 1,
        /// <summary>The number of new faces.</summary>
        cNumNewFaces                = 1,
        /// <summary> The number of new texture coordinates. </summary>
        cNumNewTexCoords            = 64,
        /// <summary>
        /// Holds the author's shading IDs, one past cNumNewTexCoords at 64.
        /// </summary>
        cShadingID_Author           = 65,
        /// <summary> The orientation of triangles for point prediction. </summary>
        cOrientationType            = 2,
        /// <summary> The type of prediction used for the third point of a triangle. </summary>
        cThirdIndexType             = 3,
        /// <summary>
        /// Shares the value 4 with cMotionDiffDisplacement and uAMPPredictStay2; the name, not the
        /// number, tells them apart.
        /// </summary>
        cLocal3rdPosition           = 4,

        /// <summary>
        /// These uAMP values are symbols coded within a context, not context numbers; they run from
        /// 0 for no guess up to 4. They overlap ordinary contexts 1 to 4, so never use them as a
        /// context.
        /// </summary>
        uAMPPredictStay2            = 4,
        uAMPPredictMove2            = 3,
        uAMPPredictStay             = 2,
        uAMPPredictMove             = 1,
        uAMPPredictNoGuess          = 0,
        /// <summary> Information about how the 3rd point of a point triangle was predicted. </summary>
        cStayMove                   = 15,


        /// <summary> The signs of the displacements from a predicted position. </summary>
        cPositionDiffSigns          = 20,
        /// <summary> The magnitude of the x component of the prediction errors. </summary>
        cPositionDiffMagX           = 21,
        /// <summary> The magnitude of the y component of the prediction errors. </summary>
        cPositionDiffMagY           = 22,
        /// <summary> The magnitude of the z component of the prediction errors. </summary>
        cPositionDiffMagZ           = 23,

        /// <summary> The number of new diffuse colors to be added to a node's diffuse color list. </summary>
        cNewDiffuseColorsCount      = 99,
        /// <summary> The sign of a quantization index of the luminance change for a diffuse color. </summary>
        cDiffuseColorSign           = 100,
        /// <summary> The number of new specular colors to be added to a node's specular color list. </summary>
        cNewSpecularColorsCount     = 101,
        /// <summary> The sign of a quantization index of the specular luminance change for a specular color. </summary>
        cSpecularColorSign          = 102,
        /// <summary> The sign of a texture coordinate. </summary>
        cTexCoordSign               = 103,
        /// <summary> Whether or not the diffuse color is set to the predicted color. </summary>
        cDiffuseKeepChange          = 104,
        /// <summary> The type of diffuse color prediction. </summary>
        cDiffuseChangeType          = 105,
        /// <summary> The index of the new diffuse color. </summary>
        cDiffuseChangeIndexNew      = 106,
        /// <summary> The index of the diffuse color in the predictor. </summary>
        cDiffuseChangeIndexLocal    = 107,
        /// <summary> The index of the diffuse color in the color list. </summary>
        cDiffuseChangeIndexGlobal   = 108,
        /// <summary> Whether or not the specular color is set to the predicted color </summary>
        cSpecularKeepChange         = 109,
        /// <summary> The type of prediction for the specular color. </summary>
        cSpecularChangeType         = 110,
        /// <summary> The index of the new specular color. </summary>
        cSpecularChangeIndexNew     = 111,
        /// <summary> The index of the specular color in the predictor. </summary>
        cSpecularChangeIndexLocal   = 112,
        /// <summary> The index of the specular color in the color list. </summary>
        cSpecularChangeIndexGlobal  = 113,
        /// <summary> Whether or not the texture coordinate is set to the predicted texture coordinate. </summary>
        cTexCoordKeepChange         = 114,
        /// <summary> The type of texture coordinate prediction. </summary>
        cTexCoordChangeType         = 115,
        /// <summary> The index of the new texture coordinate. </summary>
        cTexCoordChangeIndexNew     = 116,
        /// <summary> The index of the texture coordinate in the predictor. </summary>
        cTexCoordChangeIndexLocal   = 117,
        /// <summary> The index of the texture coordinate in the texture coordinate list. </summary>
        cTexCoordChangeIndexGlobal  = 118,
        /// <summary> The index to the diffuse and specular color indices of predicted colors that have been split. </summary>
        cVertColorSplitIndexLocal   = 119,
        /// <summary> The index to the diffuse and specular color indices of predicted colors that have been split. </summary>
        cVertColorSplitIndexGlobal  = 120,
        /// <summary> Index to the texture coordinates of split predictions with texture coordinates. </summary>
        cTexCoordSplitIndexLocal    = 121,
        /// <summary> Index to the texture coordinates of split predictions with texture coordinates. </summary>
        cTexCoordSplitIndexGlobal   = 122,
        /// <summary> The number of new texture coordinates. </summary>
        cNewTexCoordsCount          = 123,

        /// <summary> Whether or not the current texture coordinate prediction will be used. </summary>
        cTexCoordUsedType           = 24,
        /// <summary> How the texture coordinate index is to be coded. </summary>
        cTexCoordIndexType          = 25,
        /// <summary> The index of the predictor in the texture coordinate candidate list. </summary>
        cTexCoordCandType           = 26,
        /// <summary> How the index of an important texture is to be coded. </summary>
        cTexCoordListType           = 27,
        /// <summary> Whether or not an important texture coordinates is split or not. </summary>
        cTexCoordSplitType          = 29,
        /// <summary> Index to the predictor in the texture coordinate candidate list. </summary>
        cCandidateIndex             = 30,
        /// <summary> The index of an important texture in the important texture list. </summary>
        cListIndex                  = 31,
        /// <summary> The signs of the texture coordinate prediction errors. </summary>
        cTexCoordDiffSigns          = 32,
        /// <summary> The magnitude of the texture coordinate prediction difference's U component. </summary>
        cTexCoordDiffMagU           = 33,
        /// <summary> The magnitude of the texture coordinate prediction difference's V component. </summary>
        cTexCoordDiffMagV           = 34,
        /// <summary> The magnitude of the texture coordinate prediction difference's S component. </summary>
        cTexCoordDiffMagS           = 35,
        /// <summary> The magnitude of the texture coordinate prediction difference's T component. </summary>
        cTexCoordDiffMagT           = 36,

        /// <summary> How texture coordinate information is to be updated or inherited. </summary>
        cTexCoordAttribType         = 37,
        /// <summary>
        /// Whether the texture coordinates of a face are updated.
        /// </summary>
        cTexCoordFaceUpdate         = 38,
        /// <summary>
        /// The duplication type for texture coordinates.
        /// </summary>
        cTexCoordDupType            = 39,

        /// <summary>
        /// Normal contexts use 40 to 45: a count, the signs, one magnitude per axis, then a local
        /// index.
        /// </summary>
        cNumLocalNormals            = 40,
        cNormalDiffSigns            = 41,
        cNormalDiffMagX             = 42,
        cNormalDiffMagY             = 43,
        cNormalDiffMagZ             = 44,
        cNormalLocalIndex           = 45,

        /// <summary> The number of new diffuse colors. </summary>
        cNumNewDiffuseColors        = 46,
        /// <summary> The number of new specular colors. </summary>
        cNumNewSpecularColors       = 47,

        /// <summary>
        /// Vertex color contexts use 50 to 56 in the same order as the texture coordinate contexts
        /// 24 to 39 that share their names.
        /// </summary>
        cVertColorCount             = 50,
        cVertColorUsedType          = 51,
        cVertColorCandType          = 52,
        cVertColorListType          = 53,
        cVertColorChangeType        = 54,
        cVertColorSplitType         = 55,
        cVertColorDupType           = 56,

        /// <summary> The red component of the vertex color magnitude error. </summary>
        cVertexColorDiffMagR        = 60,
        /// <summary> The green component of the vertex color magnitude error. </summary>
        cVertexColorDiffMagG        = 61,
        /// <summary> The blue component of the vertex color magnitude error. </summary>
        cVertexColorDiffMagB        = 62,
        /// <summary> The alpha component of the vertex color magnitude error.
        /// Used when a vertex has both color and alpha components. </summary>
        cVertexColorDiffMagA        = 63,

        // Used for CLOD Bone Weight data
        cBoneWeightCount            = 66,
        /// <summary>
        /// The context for the bone identifier of each weight counted under cBoneWeightCount.
        /// </summary>
        cBoneWeightBoneID           = 67,
        /// <summary>
        /// The context for the weight value paired with the preceding bone identifier.
        /// </summary>
        cBoneWeightBoneWeight       = 68
    }
}
