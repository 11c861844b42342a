/*
 * Declares a COM-visible contract through which a caller passes model data to an implementing
 * object: options, camera, materials, layers, groups, components, vertices, texture coordinates,
 * edges, images and faces, plus calls for 3D settings, PDF generation, shutdown and some string
 * queries. Only the signatures live here, so any state or call order belongs to the
 * implementation.
 */
using System;
using System.Runtime.InteropServices;

namespace DorsaVio
{
	/// <summary>
	/// A fixed GUID keeps the COM identity stable, so COM clients keep binding to this interface
	/// across builds; changing it breaks that binding.
	/// </summary>
	[Guid("0E70EBE9-6E4E-41DC-914F-7B2FB7252018")]
	[ComVisible(true)]
	public interface IModel2018
	{
		#region Public Methods (20)

		void SetComponentInfo(string pComponentName, bool pIsHidden);

		void SetOptions(string pFilename, bool pColorByLayer);

		void SetCamera(string pCamera);

		void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha);

		void SetGroupInfo(string pStrTransformation, bool pIsHidden);

		void EndGroup();

		/// <summary>
		/// Vertices arrive one coordinate triple per call with no return value, so an
		/// implementation must keep them itself.
		/// </summary>
		void AddVertex(double pX, double pY, double pZ);

		void AddTextureCoordinates(double pU, double pV, bool pIsBackTexture);

		void DoAddEdge(double pStartX, double pStartY, double pStartZ, double pEndX, double pEndY, double pEndZ,
			string pLayerName, bool pIsHidden);

		void AddImage(string pImagePath, int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX,
			double pMaxY, double pMaxZ);

		void AddComponentInstanceInfo(string pComponentDefinitionName, string pInstanceDefinitionName,
			string pStrTransformation, string pMaterial, string pLayer, bool pIsHidden);

		void AddLayer(string pLayerName, bool pVisible, string pMaterialName, string pColor, double pAlpha);

		void EndFace(string pFrontMaterialName, string pBackMaterialName, string pLayerName, int pID,
			bool pIsHidden);

		void EndComponent();

		void Set3DSettings();

		void GeneratePDF();

		void Shutdown();

		string GetTempFolder();

		/// <summary>
		/// The valid range of stringIndex is not set here.
		/// </summary>
		string GetProgressString(int stringIndex);

		string GetFlags();

		#endregion Public Methods
	}
}
