/*
 * Declares the COM-visible contract, under a fixed interface GUID, through which an outside caller
 * drives the 3D export. It lists model-building calls for vertices, texture coordinates, edges,
 * faces, images, materials, layers, groups and components with their paired End calls, plus calls
 * for settings, PDF output, temp folder, progress text, flags and shutdown.
 */
using System.Runtime.InteropServices;

namespace DorsaVio
{
  [Guid("0E70EBE9-6E4E-41DC-914F-7B2FB7252020"), ComVisible(true)]
  public interface IModel2020
  {
    /// <summary>
    /// Only signatures live here, so renaming a member or changing its parameter list changes the
    /// COM contract every caller depends on.
    /// </summary>
    void SetComponentInfo(string pComponentName, bool pIsHidden);
    void SetOptions(string pFilename, bool pColorByLayer);
    void SetCamera(string pCamera);
    void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha);
    void SetGroupInfo(string pStrTransformation, bool pIsHidden);
    void EndGroup();
    void AddVertex(double pX, double pY, double pZ);
    void AddTextureCoordinates(double pU, double pV, bool pIsBackTexture);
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
