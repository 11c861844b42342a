using System;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// IPluginAdaptor is the Client Side interface that describes common plugin data across plugins
	/// </summary>
	public interface IPluginAdaptor
	{
		/// <summary>
		/// Returns the appropriate Boolean value from the settings for the specified key, or false if not defined.
		/// </summary>
		/// <param name="pKey">The key for the desired value</param>
		/// <returns>The appropriate Boolean value for the specified key, or false if not defined.</returns>
		bool GetBool(string pKey);

		/// <summary>
		/// Returns the appropriate Double value from the settings for the specified key, or 0 if not defined.
		/// </summary>
		/// <param name="pKey">The key for the desired value</param>
		/// <returns>The appropriate Double value for the specified key, or 0 if not defined.</returns>
		double GetDouble(string pKey);

		/// <summary>
		/// Returns the appropriate Integer value from the settings for the specified key, or 0 if not defined.
		/// </summary>
		/// <param name="pKey">The key for the desired value</param>
		/// <returns>The appropriate Integer value for the specified key, or 0 if not defined.</returns>
		int GetInt(string pKey);

		/// <summary>
		/// Returns the appropriate value from the settings for the specified key, or null if not defined.
		/// </summary>
		/// <param name="pKey">The key for the desired value</param>
		/// <returns>The appropriate value for the specified key, or null if not defined.</returns>
		object Get(string pKey);

		/// <summary>
		/// Returns the appropriate String value from the settings for the specified key, or "" if not defined.
		/// </summary>
		/// <param name="pKey">The key for the desired value</param>
		/// <returns>The appropriate String value for the specified key, or "" if not defined.</returns>
		string GetString(string pKey);

		/// <summary>
		/// Assigns the specified key a value.
		/// </summary>
		/// <param name="pKey">The key to assign</param>
		/// <param name="pVal">The value to assign to the key</param>
		void Set(string pKey, object pVal);

		/// <summary>
		/// Determines the closest built-in IPageSize for the specified size.
		/// </summary>
		/// <param name="width">The width of the page as specified in points (1/72 of an inch)</param>
		/// <param name="height">The height of the page as specified in points (1/72 of an inch)</param>
		/// <returns>The closest IPageSize matching the specified size as best as possible.</returns>
		IPageSize ClosestPageSize(float width, float height);
		
		/// <summary>
		/// Sets a custom page size to the specified width and height by name.
		/// </summary>
		/// <param name="name">The name of the custom size</param>
		/// <param name="width">The width of the custom size</param>
		/// <param name="height">The height of the custom size</param>
		void SetCustomPageSize(string name, double width, double height);

		/// <summary>
		/// Gets or sets the orientation.
		/// </summary>
		/// <value>
		/// The new orientation.
		/// 
		/// </value>
		BbOrientation Orientation { get; set; }

		/// <summary>
		/// Gets or sets the ScaleType.
		/// </summary>
		/// <value>
		/// The new scale type.
		/// 
		/// </value>
		BbScaleType ScaleType { get; set; }
		
		/// <summary>
		/// Gets or sets the custom scale.
		/// </summary>
		/// <value>
		/// If the ScaleType is custom, this property is the custom scale.
		/// 
		/// </value>
		double CustomScale { get; set; }

		/// <summary>
		/// Gets or sets a value to enable or disable transferring hyperlinks.
		/// </summary>
		/// <value>
		/// If true, hyperlinks are transferred.
		/// 
		/// </value>
		bool TransferHyperlinks { get; set; }
		
		/// <summary>
		/// Gets or sets a value to enable or disable transferring file parameters into the connected application.
		/// </summary>
		/// <value>
		/// If true, transfer file parameters into the connected applications file parameters
		/// </value>
		bool TransferFileProperties { get; set; }
		
		/// <summary>
		/// Gets or sets a value to enable or disable transferring bookmarks to the connected application.
		/// </summary>
		/// <value>
		/// If true, transfer bookmarks to the connected applications bookmarks
		/// </value>
		bool TransferBookmarks { get; set; }

		/// <summary>
		/// Gets the name of the Application.
		/// </summary>
		/// <value>
		/// The appplication name, ie "Acrobat", "AutoCAD".
		/// 
		/// </value>
		string AppName { get; }

		/// <summary>
		/// Gets the underlying Native Application.
		/// </summary>
		/// <value>
		/// The native object i.e. IDispatch, etc
		/// 
		/// </value>
		object NativeApp { get; }

		/// <summary>
		/// Get the array of IPageSize available.
		/// </summary>
		/// <value>
		/// The array of IPageSize available.
		/// 
		/// </value>
		IPageSize[] PageSizes { get; }

		/// <summary>
		/// Gets or sets the IPageSize currently in use.
		/// </summary>
		/// <value>
		/// The new IPageSize.
		/// 
		/// </value>
		IPageSize PageSize { get; set; }

		/// <summary>
		/// Sets the page size to a certain enumeration.
		/// </summary>
		/// <value>
		/// The page size to use.
		/// 
		/// </value>
		/// <example>
		/// adaptor.PageSizeEnum = PageSizeEnum.Letter;
		/// </example>
		PageSizeEnum PageSizeEnum { set; }
		PageSizeEnum PageSizeEnumHeidi { set; }
	}
}
