using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// A session's documents, attendees and 3D views as the web service lists them (the SDK's forms), in the
	/// server's forms that the session cache keeps.
	/// </summary>
	public static class SessionCacheForms
	{
		public static List<Mirilix.Studio.Data.ResponseObjects.FileProperty> Convert(IEnumerable<Mirilix.Studio.Client.SDK.Data.FileProperty> pFileProperties)
		{
			return pFileProperties?.Select(p => new Mirilix.Studio.Data.ResponseObjects.FileProperty
			{
				DocumentID = p.DocumentID,
				Name = p.Name,
				Uploaded = p.Uploaded,
				Size = p.Size,
				Location = p.Location,
				Created = p.Created,
				CRC = p.CRC,
				Source = p.Source,
				RSize = p.RSize,
				UploaderID = p.UploaderID,
				UploaderName = p.UploaderName,
				ProjectItemID = p.ProjectItemID
			}).ToList();
		}

		public static List<Mirilix.Studio.Data.ResponseObjects.SessionAttendee> Convert(IEnumerable<Mirilix.Studio.Client.SDK.Data.SessionAttendee> pAttendees)
		{
			return pAttendees?.Select(a => new Mirilix.Studio.Data.ResponseObjects.SessionAttendee
			{
				UserID = a.UserID,
				DefaultName = a.DefaultName,
				SessionName = a.SessionName,
				Status = a.Status,
				Email = a.Email,
				Host = a.Host,
				RestrictedStatus = a.RestrictedStatus,
				Self = a.Self,
				StatusMessage = a.StatusMessage
			}).ToList();
		}

		public static List<Mirilix.Studio.Data.ResponseObjects.Annotation3DView> Convert(IEnumerable<Mirilix.Studio.Client.SDK.Data.Annotation3DView> pViews)
		{
			return pViews?.Select(v => new Mirilix.Studio.Data.ResponseObjects.Annotation3DView
			{
				ID = v.ID,
				DocumentID = v.DocumentID,
				AnnotationXRef = v.AnnotationXRef,
				PageIndex = v.PageIndex,
				Name = v.Name,
				Size = v.Size
			}).ToList();
		}
	}
}
