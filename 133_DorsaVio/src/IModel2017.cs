/*
 * Declares a COM-visible contract through which a client passes scene data: options, camera,
 * materials, layers, vertices, texture coordinates, edges, images, faces, groups and component
 * instances. Further members request PDF generation and shutdown, and return a temp folder,
 * progress strings and flags as text.
 */
using System;
using System.Runtime.InteropServices;

namespace DorsaVio
{
    /// <summary>
    /// The fixed GUID is the interface identity COM clients bind to, so changing it or reordering
    /// members breaks already-registered callers.
    /// </summary>
    [Guid("0E70EBE9-6E4E-41DC-914F-7B2FB7252017")]
    [ComVisible(true)]
    public interface IModel2017
    {
        void SetComponentInfo(string pComponentName, bool pIsHidden);
        void SetOptions(string pFilename, bool pColorByLayer);
        void SetCamera(string pCamera);
        void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha);
        void SetGroupInfo(string pStrTransformation, bool pIsHidden);
        void EndGroup();
        void AddVertex(double pX, double pY, double pZ);
        void AddTextureCoordinates(double pU, double pV, bool pIsBackTexture);
        /// <summary>
        /// Each edge arrives as two endpoints flattened into six doubles, start then end.
        /// </summary>
        void DoAddEdge(double pStartX, double pStartY, double pStartZ, double pEndX, double pEndY, double pEndZ, string pLayerName, bool pIsHidden);
        void AddImage(string pImagePath, int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ);
        void AddComponentInstanceInfo(string pComponentDefinitionName, string pInstanceDefinitionName, string pStrTransformation, string pMaterial, string pLayer, bool pIsHidden);
        void AddLayer(string pLayerName, bool pVisible, string pMaterialName, string pColor, double pAlpha);
        void EndFace(string pFrontMaterialName, string pBackMaterialName, string pLayerName, int pID, bool pIsHidden);
        void EndComponent();
        void Set3DSettings();
        void GeneratePDF();
        void Shutdown();
        string GetTempFolder();
        string GetProgressString(int stringIndex);
        string GetFlags();
    }
}
