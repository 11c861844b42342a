/*
 * Built from an existing sheet version, it copies only Id and SheetId, which stay read-only, and
 * starts all five settable fields at null; toUpdate must not be null.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
	/*
	 * model to send over a batch update to a sheet version
	 */
	public class UpdateSheetVersionInfo
	{
		public UpdateSheetVersionInfo(IDrawingSheetVersionInfo toUpdate)
		{
			Id = toUpdate.Id;
			SheetId = toUpdate.SheetId;
			Name = null;
			DrawingNumber = null;
			Issued = null;
			DisciplineId = null;
			Revision = null;
		}

		public string Id { get; }
		public string SheetId { get; }
		public string Name { get; set; }
		public string DrawingNumber { get; set; }
		public DateTimeOffset? Issued { get; set; }
		/// <summary>
		/// DisciplineId is an int? here, unlike the plain int on the version record.
		/// </summary>
		public int? DisciplineId { get; set; }
		public string Revision { get; set; }
	}
}
