using System;
using System.Collections.Generic;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// The Change Permissions Manager interface. Mimics features and function from 
	/// PDFViewer's ChangePermissionsManager.
	/// </summary>
	public interface IChangePermissionsManager
	{
		/// <summary>
		/// The permission presets held by the manager. OnSavedModelsUpdated signals when this list
		/// has been updated.
		/// </summary>
		List<IChangePermissionsModel> SavedModels { get; set; }
		#region Events
		/// <summary>
		/// Occurs when saved models updated.
		/// </summary>
		event EventHandler OnSavedModelsUpdated;
		#endregion
		//--------------------------------------------------------------------------------------
		#region Public Methods
		/// <summary>
		/// Adds the first savable model.
		/// </summary>
		/// <param name="pModel">Model.</param>
		void AddFirstModel(IChangePermissionsModel pModel);
		#endregion
	}
}
