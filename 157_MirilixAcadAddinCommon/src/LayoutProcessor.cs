/*
 * Lists the layouts of a drawing database as LayoutData records holding name, tab order and tab
 * selection, with an option to leave out the model layout. The Process overloads differ only in
 * where the database comes from: a DatabaseMonitor built from an empty string, one built from a
 * file name, or a Database passed in directly. Each overload calls GetLayouts, which clears and
 * refills the list that GetAllData returns. Errors are logged and not rethrown, so after a failed
 * call the list can be empty or partial.
 */
using Autodesk.AutoCAD.DatabaseServices;
using SelviDex;
using Mirilix.Utilities.Plugin;
using System;
using System.Collections.Generic;

namespace Mirilix.AcadAddin.Common
{
	class LayoutProcessor : ILayoutReader
	{
		private static readonly string CLASS_NAME = "Mirilix.AcadAddin.Common.LayoutProcessor";

		#region member variables
		/// <summary>
		/// Shared by every Process overload; GetLayouts clears it at the start of each call.
		/// </summary>
		private List<LayoutData> m_oLayouts;
		#endregion

		#region constructors

		public LayoutProcessor()
		{
			using (var l_oLogUtil = new LogBeginEnd("Mirilix.AcadAddin.Common.LayoutProcessorLayoutProcessor()"))
			{
				m_oLayouts = new List<LayoutData>();
			}
		}
		#endregion

		#region ILayouReader Members
		public void Process(bool pSkipModel)
		{
			try
			{
				// Begin is paired with the End in finally, so the logged section closes even when
				// GetLayouts throws.
				PushbuttonPub.log.Begin(CLASS_NAME + "Process(" + pSkipModel + ")");

				using (var l_oDbM = new DatabaseMonitor(string.Empty))
				{
					GetLayouts(pSkipModel, l_oDbM.Database);
				}
			}
			catch (Exception l_oErr)
			{
				PushbuttonPub.log.Err(null, null, l_oErr);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		public void Process(string pFileName, bool pSkipModel)
		{
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "Process(" + pFileName + ", " + pSkipModel + ")");

				// The monitor is disposed in finally, so it is released even when GetLayouts
				// throws.
				DatabaseMonitor l_oDbM = new DatabaseMonitor(pFileName);
				try
				{
					GetLayouts(pSkipModel, l_oDbM.Database);
				}
				finally
				{
					if (l_oDbM != null)
						l_oDbM.Dispose();
				}
			}
			catch (Exception l_oErr)
			{
				PushbuttonPub.log.Err(null, null, l_oErr);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		private void GetLayouts(bool pSkipModel, Database db)
		{
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "GetLayouts(" + pSkipModel + ", db)");
				// Clearing first keeps layouts from an earlier database out of this result.
				m_oLayouts.Clear();
				using (Transaction tr = db.TransactionManager.StartTransaction())
				{
					//get all layouts
					//the layout names becomes sheet names
					DBDictionary layoutDic
							 = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
					foreach (DBDictionaryEntry entry in layoutDic)
					{
						Layout lt = tr.GetObject(entry.Value, OpenMode.ForRead) as Layout;
						if (lt != null)
						{
							// With pSkipModel false every layout is kept; with true only
							// paper-space layouts are kept, so Model, Layout1 and Layout2 give two
							// records.
							if (pSkipModel == false
											|| (lt.ModelType == false))
							{
								LayoutData l_oLayoutData = new LayoutData();
								l_oLayoutData.Name = lt.LayoutName;
								l_oLayoutData.TabOrder = lt.TabOrder;
								// Records are added in dictionary order; TabOrder is kept so
								// callers can sort by tab position.
								l_oLayoutData.IsSelected = lt.TabSelected;
								m_oLayouts.Add(l_oLayoutData);
							}
						}
					}
				}
			}
			catch (Exception l_oErr)
			{
				PushbuttonPub.log.Err(null, null, l_oErr);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}
		#endregion

		#region IDrawingProcessor<LayoutData> Members

		public void Process()
		{
			throw new NotImplementedException();
		}

		public void Process(string pFileName)
		{
			throw new NotImplementedException();
		}

		public IList<LayoutData> IntersectsWith(string pLayoutName)
		{
			throw new NotImplementedException();
		}

		public IList<LayoutData> GetAllData()
		{
			return m_oLayouts;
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

		public void Process<D>(D pInput, bool pSkipModel)
		{
			// Input that is not a Database is ignored, and the list keeps its previous contents.
			Database db = pInput as Database;
			if (db != null)
			{
				try
				{
					PushbuttonPub.log.Begin(CLASS_NAME + "Process<" + pInput.GetType() + ">(pInput, " + pSkipModel + ")");
					GetLayouts(pSkipModel, db);
				}
				catch (Exception l_oErr)
				{
					PushbuttonPub.log.Err(null, null, l_oErr);
				}
				finally
				{
					PushbuttonPub.log.End();
				}
			}
		}

		#endregion

		#region IPlugInfo Members

		public string Name
		{
			get
			{
				return "LayoutProcessor";
			}
		}

		#endregion
	}
}
