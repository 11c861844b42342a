namespace Mirilix.Framework.DMS.SharePoint
{
	/// <summary>
	/// An enum to indicate the version of SharePoint
	/// </summary>
	public enum SharePointVersion
	{
		/// <summary>
		/// Release numbers rise with each version, and SP_FUTURE is one above the newest known
		/// release. Keep future releases above the known ones by renumbering SP_FUTURE rather than
		/// reusing 4.
		/// </summary>
		Unknown = 0,
		SP_2007 = 1,
		SP_2010 = 2,
		SP_2013 = 3,
		SP_2016 = 4,
		SP_2019 = 5,
		SP_ONLINE = 6,
		//This is to help know when the Document DLL is out of date and give appropriate error messages
		SP_FUTURE = 7,
	}
}
