/*
 * Declares the contract for a receiver of model data. Every value comes in as a double, int, bool
 * or string, and the interface itself fixes no call order or validation.
 */
namespace DorsaVio
{
    public interface IModel
    {
        void SetComponentInfo(string pComponentName, bool pIsHidden);
        void SetOptions(string pFilename, bool pColorByLayer);
        void SetCamera(string pCamera);
        void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha);
        /// <summary>
        /// The transformation arrives as a string, so each implementation parses its format.
        /// AddComponentInstanceInfo passes its transformation the same way.
        /// </summary>
        void SetGroupInfo(string pStrTransformation, bool pIsHidden);
        void EndGroup();
        void AddVertex(double pX, double pY, double pZ);
        void AddTextureCoordinates(double pU, double pV, bool pIsBackTexture);
        /// <summary>
        /// Both endpoints are passed as raw coordinates rather than vertex indices, so an edge does
        /// not rely on earlier AddVertex calls through this contract.
        /// </summary>
        void DoAddEdge(double pStartX, double pStartY, double pStartZ, double pEndX, double pEndY, double pEndZ, string pLayerName, bool pIsHidden);
        void AddImage(string pImagePath, int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ);
        void AddComponentInstanceInfo(string pComponentDefinitionName, string pInstanceDefinitionName, string pStrTransformation, string pMaterial, string pLayer, bool pIsHidden);
        void AddLayer(string pLayerName, bool pVisible, string pMaterialName, string pColor, double pAlpha);
        /// <summary>
        /// This call carries no coordinates, so any face geometry must come from state an
        /// implementation keeps between calls.
        /// </summary>
        void EndFace(string pFrontMaterialName, string pBackMaterialName, string pLayerName, int pID, bool pIsHidden);
        void EndComponent();
        void Set3DSettings();
        void GeneratePDF();
        string GetTempFolder();
        /// <summary>
        /// The contract states no valid range for stringIndex.
        /// </summary>
        string GetProgressString(int stringIndex);
        string GetFlags();
    }
}
