using System.Xml.Linq;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Interface for the a preference manager base.
	/// </summary>
	public interface IPreferenceManagerBase
	{
		/// <summary>
		/// Event raised when the data is completely loaded
		/// </summary>
		event PreferenceManagerLoadedHandler OnLoaded;

		/// <summary>
		/// Request that the data be saved once loading has completed
		/// </summary>
		void SetSaveAfterLoad();

		/// <summary>
		/// Register a local setting object last 
		/// </summary>
		bool RegisterLocalLast(string pKey, IUserSettings pUserSettings);

		/// <summary>
		/// Register a user settings object with a unique key
		/// </summary>
		bool Register(string pKey, IUserSettings pUserSettings, bool pLocal);

		/// <summary>
		/// Perform any custom migration of data
		/// </summary>
		/// <param name="pKey">Key to migrate</param>
		/// <param name="pNode">XElement of existing data, null if it doesnt exist</param>
		/// <returns>True to save after load</returns>
		bool TryProcessMigration(string pKey, out XElement pNode);

		/// <summary>
		/// Called once when the application starts.
		/// 
		/// Load up any objects that are registered.
		/// </summary>
		void Load();

		/// <summary>
		/// Save out all the currently registered objects
		/// </summary>
		void Save();
	}

	/// <summary>
	/// Event handler that notifies when preference manager has loaded everything.
	/// </summary>
	/// <param name="pVersion">Version that was loaded.</param>
	public delegate void PreferenceManagerLoadedHandler(double pVersion);
}
