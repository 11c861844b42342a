/*
 * Exposes the 3D model builder to COM under a fixed ProgID and class GUID, forwarding nearly every
 * IModel2020 call to one held _3DModel instance. The constructor hooks assembly resolution and
 * sets up registration, product information and PDF factories before any call arrives. SetOptions
 * and Set3DSettings each replace the held model with a new one, so one of them must run before the
 * forwarding members, which all dereference it. Shutdown stops analytics if the model opened them
 * and then unhooks assembly resolution.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;

namespace DorsaVio
{
  [ProgId("Mirilix.Model2020"), Guid("3663FE45-D579-4EDC-84E7-D6FF2AE32020"), ComVisible(true)]
  public class ModelComInterface : IModel2020
  {
    /// <summary>
    /// Replaced by SetOptions or Set3DSettings; the previous reference, with whatever it had
    /// collected, is discarded at that point.
    /// </summary>
    private _3DModel m_o3DModel;
    /// <summary>
    /// Filled on the first GetProgressString call and kept for the object's lifetime.
    /// </summary>
    private readonly List<String> m_oProgressStrings = new List<String>();

    public ModelComInterface()
    {
      // Connected before Init so it is active while Init calls into the other libraries; Shutdown
      // performs the matching Disconnect.
      AssemblyResolver.Connect();
      Init();
    }

    /// <summary>
    /// Each step takes its brand, logger, file-source factory, application-data folder and language
    /// code from UtilitiesFactory.Worker and the localization helpers, so all four share one
    /// configuration.
    /// </summary>
    private void Init()
    {
      WinRegistrationFactory.Create(UtilitiesFactory.Worker.GetBrand(),
                                    UtilitiesFactory.Worker.CreateFileSourceFactory(),
                                    LocalDirectorySource.GetSpecialFolderPath(BBFolders.ApplicationData),
                                    LocalizationUtil.GetLanguageCode(),
                                    UtilitiesFactory.Worker.GetLogger(),
                                    UtilitiesFactory.Worker.IsBeta);

      ProductInformation.SetupProductInfo(UtilitiesFactory.Worker.GetBrand().ProductNameShort,
                                          UtilitiesFactory.Worker.GetBrand().BuildVersion,
                                          UtilitiesFactory.Worker.GetBrand().DisplayVersion,
                                          UtilitiesFactory.Worker.GetBrand().UpdateVersion,
                                          UtilitiesFactory.Worker.GetBrand().LicensingAndRegistrationSupportEmail,
                                          UtilitiesFactory.Worker.GetBrand().ProductYear);

      WinPDFFactoryBase.Create(true);

      RegistrationAPI.Create(ApplicationContextType.eAppPlugin,
                             UtilitiesFactory.Worker.GetBrand(),
                             UtilitiesFactory.Worker.CreateFileSourceFactory(),
                             LocalDirectorySource.GetSpecialFolderPath(BBFolders.ApplicationData),
                             LocalizationUtil.GetLanguageCode(),
                             UtilitiesFactory.Worker.GetLogger(),
                             UtilitiesFactory.Worker.IsBeta);
    }
    
    /// <summary>
    /// Starts a new model and applies the output filename and color-by-layer choice, so it must
    /// precede the geometry, material and layer calls of an export.
    /// </summary>
    public void SetOptions(string pFilename, bool pColorByLayer) { m_o3DModel = new _3DModel(); m_o3DModel.SetOptions(pFilename, pColorByLayer); }
    public void SetCamera(string pCamera) { m_o3DModel.SetCamera(pCamera); }
    public void SetComponentInfo(string pComponentName, bool pIsHidden) { m_o3DModel.SetComponentInfo(pComponentName, pIsHidden); }
    public void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha) { m_o3DModel.SetMaterial(pName, pColor, pTexturePath, pAlpha); }
    public void SetGroupInfo(string pStrTransformation, bool pIsHidden) { m_o3DModel.SetGroupInfo(pStrTransformation, pIsHidden); }
    public void EndGroup() { m_o3DModel.EndGroup(); }
    public void AddVertex(double pX, double pY, double pZ) { m_o3DModel.AddVertex(pX, pY, pZ); }
    public void AddTextureCoordinates(double pU, double pV, bool pIsBackTexture) { m_o3DModel.AddTextureCoordinates(pU, pV, pIsBackTexture); }
    public void DoAddEdge(double pStartX, double pStartY, double pStartZ, double pEndX, double pEndY,double pEndZ, string pLayerName, bool pIsHidden) { m_o3DModel.DoAddEdge(pStartX, pStartY, pStartZ, pEndX, pEndY, pEndZ, pLayerName, pIsHidden); }
    public void AddImage(string pImagePath, int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ) { m_o3DModel.AddImage(pImagePath, pUnits, pMinX, pMinY, pMinZ, pMaxX, pMaxY, pMaxZ); }
    public void AddComponentInstanceInfo(string pComponentDefinitionName, string pInstanceDefinitionName, string pStrTransformation, string pMaterial, string pLayer, bool pIsHidden) { m_o3DModel.AddComponentInstanceInfo(pComponentDefinitionName, pInstanceDefinitionName, pStrTransformation, pMaterial, pLayer, pIsHidden); }
    public void AddLayer(string pLayerName, bool pVisible, string pMaterialName, string pColor, double pAlpha) { m_o3DModel.AddLayer(pLayerName, pVisible, pMaterialName, pColor, pAlpha); }
    public void EndFace(string pFrontMaterialName, string pBackMaterialName, string pLayerName, int pID, bool pIsHidden) { m_o3DModel.EndFace(pFrontMaterialName, pBackMaterialName, pLayerName, pID, pIsHidden); }
    public void EndComponent() { m_o3DModel.EndComponent(); }
    public void GeneratePDF() { m_o3DModel.GeneratePDF(); }
    public string GetTempFolder() { return m_o3DModel.GetTempFolder(); }
    /// <summary>
    /// Builds the five-entry list on first use, so valid indexes are 0 to 4: 0 textures, 1 layers,
    /// 2 materials, 3 definitions, 4 geometry; any other index makes the list indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string GetProgressString(int stringIndex)
    {
      if (m_oProgressStrings.Count == 0)
      {
        m_oProgressStrings.Add(Resource.StrProcessingTextures);
        m_oProgressStrings.Add(Resource.StrProcessingLayers);
        m_oProgressStrings.Add(Resource.StrProcessingMaterials);
        m_oProgressStrings.Add(Resource.StrProcessingDefinitions);
        m_oProgressStrings.Add(Resource.StrProcessingGeometry);
      }

      return m_oProgressStrings[stringIndex];
    }
    /// <summary>
    /// Also replaces the held model, so calling it between SetOptions and GeneratePDF discards the
    /// model being built.
    /// </summary>
    public void Set3DSettings() { m_o3DModel = new _3DModel(); m_o3DModel.Set3DSettings(); }
    public string GetFlags()
    {
      return m_o3DModel.GetFlags();
    }

    public void Shutdown()
    {
      // openedAnalytics is read from the current model, so Shutdown needs SetOptions or
      // Set3DSettings to have run first; the Worker null check guards only the analytics Stop.
      if (m_o3DModel.openedAnalytics && UtilitiesFactory.Worker != null)
      {
        UtilitiesFactory.Worker.GetAnalytics()
                          .Stop();
      }

      SelviDex.PushbuttonPub.OnShutdown();
      AssemblyResolver.Disconnect();
    }
  }
}
