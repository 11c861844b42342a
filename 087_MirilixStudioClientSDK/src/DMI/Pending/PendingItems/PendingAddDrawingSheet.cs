/*
 * Records a drawing sheet file waiting to be added to a filing cabinet, keeping the cabinet's
 * string id and the file path.
 */
using Mirilix.Studio.Client.SDK.Id;
using System;

namespace Mirilix.Studio.Client.SDK.DMI.Pending.PendingItems
{
	public class PendingAddDrawingSheet
	{
		public PendingAddDrawingSheet() { }

		public PendingAddDrawingSheet(IFilingCabinetId filingCabinetId, string filePath)
		{
			// Both a null id object and a null inner Id are rejected, and a whitespace-only path
			// fails the same way as a null one.
			if (filingCabinetId == null || filingCabinetId.Id == null)
				throw new ArgumentNullException("filingCabinetId");

			if (string.IsNullOrWhiteSpace(filePath))
				throw new ArgumentNullException("filePath");

			FilingCabinetId = filingCabinetId.Id;
			FilePath = filePath;
		}

		public string FilePath { get; set; }
		public string FilingCabinetId { get; set; }
	}
}
