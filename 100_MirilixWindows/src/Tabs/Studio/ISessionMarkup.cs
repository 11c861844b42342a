/*
 * Declares one session markup, sortable against other markups. It carries an ID and its
 * StudioRemoteMarkup, with methods to download resources and to look them up or add them. Updates
 * come from a string dictionary or from a Markup object.
 */
using DradeZa.Remote;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface ISessionMarkup : IComparable<ISessionMarkup>
	{
		int MarkupID { get; }

		StudioRemoteMarkup RemoteMarkup { get; }

		bool HasResources { get; }

		void UpdatePopup(string pPopup);

		void Update(IDictionary<string, string> pData);

		/// <summary>
		/// The same update from the server's response object.
		/// </summary>
		void Update(Mirilix.Studio.Data.ResponseObjects.Markup pData);

		int GetSize();

		void Download();

		bool DownloadResources();

		bool DownloadResources(string rtn);

		bool DownloadRequired();

		/// <summary>
		/// Resources are looked up by string ID but added with an int resource ID, size, CRC,
		/// modified time and name.
		/// </summary>
		StudioRemoteMarkupResource FindRemoteResource(string pID);

		StudioRemoteMarkupResource AddMarkupResource(int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName);
	}
}
