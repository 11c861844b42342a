/*
 * Reads a DSD file through the AutoCAD DsdData API and turns each of its entries into a DSDData
 * record, keeping the records in a list that GetAllData returns. Process(pFileName) must run
 * before GetAllData has anything to return. Each call clears the list, so it holds only the latest
 * file's entries, and every record gets a copy of the file-wide sheet-set flag and sheet-set name.
 */
using Autodesk.AutoCAD.PlottingServices;
using SelviDex;
using Mirilix.Utilities.Plugin;
using System;
using System.Collections.Generic;

namespace Mirilix.AcadAddin.Common
{
	class DSDFileProcessor : IDrawingProcessor<DSDData>
	{
		private static readonly string CLASS_NAME = "Mirilix.AcadAddin.Common.DSDFileProcessor";

		/// <summary>
		/// Filled by Process(string) and returned as is by GetAllData, so callers hold the same
		/// list instance that the next Process call clears.
		/// </summary>
		private List<DSDData> m_oDSDEntries;

		#region Constructors
		public DSDFileProcessor()
		{
			m_oDSDEntries = new List<DSDData>();
		}
		#endregion

		#region IDrawingProcessor Members

		public void Process()
		{
			throw new NotImplementedException();
		}

		public void Process(string pFileName)
		{
			using (var l_oLogUtil = new LogBeginEnd("Mirilix.AcadAddin.Common.DSDFileProcessorProcess(string pFileName)"))
			{
				try
				{
					// Clearing before the read keeps entries from a previous file out of this
					// result even when the read fails.
					m_oDSDEntries.Clear();
					DsdData l_oDSDFileData = new DsdData();
					l_oDSDFileData.ReadDsd(pFileName);

					foreach (DsdEntry entry in l_oDSDFileData.GetDsdEntryCollection())
					{
						DSDData l_oData = new DSDData
						{
							Filename = entry.DwgName,
							Layout = entry.Layout,
							PageSetup = entry.Nps,
							PageSetupFile = entry.NpsSourceDwg,
							IsSheetSet = l_oDSDFileData.IsSheetSet,
							SheetSetFile = l_oDSDFileData.SheetSetName
						};
						m_oDSDEntries.Add(l_oData);
					}
				}
				catch (Exception l_oErr)
				{
					PushbuttonPub.log.Err(null, null, l_oErr);
					// Rethrows after logging so the caller learns the read failed; entries added
					// before the failure stay in the list.
					throw;
				}
			}
		}

		public IList<DSDData> IntersectsWith(string layoutName)
		{
			throw new NotImplementedException();
		}

		public IList<DSDData> GetAllData()
		{
			return m_oDSDEntries;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IDatabaseReceiver<T> Members

		public void Process<D>(D pInput)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IPlugInfo Members

		public string Name
		{
			get
			{
				return "DSDFileProcessor";
			}
		}

		#endregion
	}
}
