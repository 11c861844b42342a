/*
 * Collects drawing entities of type T from every block table record of the active AutoCAD
 * document, then filters them against the floating viewports of a named layout. Process visits
 * each block record, sets Layout to that record's layout or null, and passes the record to the
 * subclass's CollectEntities, which adds items to Entities. Subclasses can use
 * ProcessBlockReference to reach the contents of nested block references. IntersectsWith calls
 * ProcessViewports, which uses COM coordinate translation in AnalyzeViewport to turn each viewport
 * into a model-space rectangle, and then clips or keeps entities per viewport. Process must run
 * first, since IntersectsWith reads Entities as filled.
 */
using System;
using SelviDex;
using Mirilix.Utilities.Plugin;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using System.Drawing;

namespace Mirilix.AcadAddin.Common
{
	/// <summary>
	/// Wraps the managed document's COM AcadDocument object in the interop AcadDocument type, which
	/// the viewport code uses for coordinate translation.
	/// </summary>
	public class GetDocument
	{
		public static Mirilix.Interop.acad.AcadDocument Get(Autodesk.AutoCAD.ApplicationServices.Document doc)
		{
			return Mirilix.Interop.acad.Utilities.As<Mirilix.Interop.acad.AcadDocument>(doc.AcadDocument);
		}
	}

	/// <summary>
	/// Result of AnalyzeViewport: BoundingBox is the model-space area seen through a viewport,
	/// Scale its custom scale, XOffset and YOffset its paper-space center converted from
	/// millimetres to points, and Rotation its twist angle.
	/// </summary>
	public class ViewportData
	{
		public System.Drawing.RectangleF BoundingBox { get; set; }
		public double Scale { get; set; }
		public double XOffset { get; set; }
		public double YOffset { get; set; }
		public Single Rotation { get; set; }


	}

	public abstract class EntityProcessor<T> : IDrawingProcessor<T>
		where T : EntityData
	{
		protected static readonly string CLASS_NAME = "Mirilix.AcadAddin.Common.EntityProcessor<T>.";

		/// <summary>
		/// Filled by subclasses during CollectEntities and cleared at the start of each Process
		/// call.
		/// </summary>
		private List<T> m_oEntities;
		public List<T> Entities
		{
			get { return m_oEntities; }
		}

		/// <summary>
		/// Set for each block table record during Process, so while CollectEntities runs it is the
		/// layout that owns the record being walked, or null for a record without a layout.
		/// </summary>
		public Layout Layout { get; private set; }

		#region constructors
		public EntityProcessor()
		{
			m_oEntities = new List<T>();
		}


		#endregion

		#region IDrawingProcessor<T> Members

		public void Process()
		{
			using (var l_oLogUtil = new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.Process()"))
			{
				try
				{
					// Each Process call starts a fresh collection from whichever document is
					// active at that moment.
					m_oEntities.Clear();
					Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
					Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
					Database db = doc.Database;
					Mirilix.Interop.acad.AcadDocument l_oAcadDoc = GetDocument.Get(doc);

					using (Transaction tr = db.TransactionManager.StartTransaction())
					{
						BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
						BlockTable btr = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
						// Every block table record is visited, including block definitions that
						// have no layout; CollectEntities runs for those too, with Layout null.
						foreach (ObjectId l_oObjId in bt)
						{
							BlockTableRecord b = tr.GetObject(l_oObjId, OpenMode.ForRead) as BlockTableRecord;


							//if layout has external layout information, db.GetLayoutByName will bring us back the
							//name of the library layout and not of the actual layout. We have to read the 
							//layout object directly from the object id.
							if (b.LayoutId != ObjectId.Null)
							{
								Layout = tr.GetObject(b.LayoutId, OpenMode.ForRead) as Layout;
							}
							else
							{
								Layout = null;
							}

							// CollectEntities reads Layout, so Layout has to be assigned just
							// before this call for each record.
							CollectEntities(tr, b, db);
						}
					}
				}
				catch (Exception l_oErr)
				{
					// Errors are logged and not rethrown, so Entities can hold a partial
					// collection after a failure.
					PushbuttonPub.log.Err(null, null, l_oErr);
				}
			}
		}

		/// <summary>
		/// Implementations add items to Entities for the entities of btrM; Layout already refers to
		/// that record's layout when this is called.
		/// </summary>
		public abstract void CollectEntities(Transaction tr, BlockTableRecord btrM,
			Database db);


		public void Process(string fileName)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IDatabaseReceiver<T,K> Members

		/// <summary>
		/// Traverses a BlockReference and invokes an Action "pAction" on each item.
		/// </summary>
		public void ProcessBlockReference(BlockReference pBlock,
			Transaction pTransaction, Database pDatabase,
			Action<Transaction, Database, Entity> pAction)
		{
			using (DBObjectCollection l_oEntityCollection = new DBObjectCollection())
			{
				try
				{
					// The block reference itself reaches pAction first, if its layer passes
					// IsConvertable, before its contents are expanded.
					if (pBlock != null && IsConvertable(pBlock, pTransaction, pDatabase))
						pAction(pTransaction, pDatabase, pBlock);

					// Explode the block reference into its entities
					pBlock.Explode(l_oEntityCollection);

					// Explode creates entities that are not in the database; nested block
					// references recurse, so the leaf entities at every level reach pAction.
					foreach (DBObject ent in l_oEntityCollection)
					{
						using (ent)
						{
							BlockReference l_oBlockRef = ent as BlockReference;
							if (l_oBlockRef != null)
							{
								ProcessBlockReference(l_oBlockRef, pTransaction, pDatabase, pAction);
							}
							else
							{
								// Exploded entities whose layer fails IsConvertable are skipped
								// without a call to pAction.
								Entity l_oEnt = ent as Entity;
								try
								{
									if (IsConvertable(l_oEnt, pTransaction, pDatabase))
										pAction(pTransaction, pDatabase, l_oEnt);
								}
								finally
								{
									if (l_oEnt != null)
										l_oEnt.Dispose();
								}
							}
						} //using
					} //foreach
				}
				finally
				{
					// Disposes whatever is still in the collection, which covers entities the loop
					// never reached when an exception stopped it early.
					foreach (DBObject entry in l_oEntityCollection)
					{
						entry.Dispose();
					}
					l_oEntityCollection.Clear();
					l_oEntityCollection.Dispose();
				}
			} //using
		}

		/// <summary>
		/// Rejects attribute definitions, attribute references and proxy entities and accepts
		/// everything else; subclasses can override it to narrow the set further.
		/// </summary>
		public virtual bool IsValidEntity(Entity pEntity)
		{
			return (!(pEntity is AttributeDefinition)
							&& !(pEntity is AttributeReference)
							&& !(pEntity is ProxyEntity)
				);
		}

		/// <summary>
		/// Returns false when the entity's layer is frozen, hidden, locked, off or not plottable;
		/// an entity on a locked but visible layer is rejected. If the layer id does not resolve to
		/// a LayerTableRecord, the entity is accepted.
		/// </summary>
		public virtual bool IsConvertable(Entity ent, Transaction pTransaction, Database pDatabase)
		{
			ObjectId lLayerId = ent.LayerId;
			LayerTableRecord layer = pTransaction.GetObject(lLayerId, OpenMode.ForRead) as LayerTableRecord;
			if (layer != null)
			{
				if (layer.IsFrozen || layer.IsHidden
					|| layer.IsLocked || layer.IsOff || !layer.IsPlottable)
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		/// <summary>
		/// Finds the paper-space layout whose name matches layoutName, ignoring case, and returns
		/// one ViewportData for each viewport after the first, leaving out those AnalyzeViewport
		/// cannot handle. Errors are logged, and the list built so far is returned.
		/// </summary>
		private static List<ViewportData> ProcessViewports(string layoutName)
		{
			List<ViewportData> viewportCoords = new List<ViewportData>();
			using (var l_oLogUtil = new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.ProcessViewports"))
			{
				try
				{

					Autodesk.AutoCAD.ApplicationServices.Document doc
						= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
					Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
					Database db = doc.Database;
					Mirilix.Interop.acad.AcadDocument l_oAcadDoc = GetDocument.Get(doc);

					List<string> list = new List<string>();



					using (Transaction tr = db.TransactionManager.StartTransaction())
					{
						DBDictionary layoutDic
							= tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
						if (layoutDic != null)
						{
							//traverser thru all the layouts and find the viewports
							foreach (DBDictionaryEntry entry in layoutDic)
							{
								Layout lt = tr.GetObject(entry.Value, OpenMode.ForRead) as Layout;
								// The ModelType test limits matches to paper-space layouts, so
								// passing the model layout's name yields an empty list.
								if (lt != null && lt.ModelType == false
							&& string.Compare(lt.LayoutName, layoutName, true) == 0)
								{
									//this way, we do not even have to collect all layouts.
									//just process the current which is in our focus.

									foreach (ObjectId id in lt.GetViewports())
									{
										//we can assume there is object 1, which represents the actual layout itself, and
										//we need to get entities of all other viewports.
										Autodesk.AutoCAD.DatabaseServices.Viewport viewport
											= tr.GetObject(id, OpenMode.ForRead)
													as Autodesk.AutoCAD.DatabaseServices.Viewport;
										// Number 1 is the layout's own paper-space viewport, so
										// only numbers 2 and higher are analyzed as floating
										// viewports.
										if (viewport.Number > 1)
										{
											ViewportData data = AnalyzeViewport(l_oAcadDoc, viewport);
											if (data != null)
												viewportCoords.Add(data);
										}
										// AnalyzeViewport leaves model space on, so the COM
										// document is switched back to paper space after each
										// viewport.
										l_oAcadDoc.MSpace = false;
									}
								}
							}
						}
					}
				}
				catch (Exception l_oErr)
				{
					PushbuttonPub.log.Err(null, null, l_oErr);
				}
			}
			return viewportCoords;
		}


		/// <summary>
		/// Computes the model-space rectangle visible through vp. While vp is the active viewport,
		/// its paper-space center is translated to display coordinates and then to world
		/// coordinates. The rectangle extends from that point by half the viewport's width and
		/// height divided by the custom scale. Returns null when vp cannot be activated or any step
		/// throws.
		/// </summary>
		private static ViewportData AnalyzeViewport(Mirilix.Interop.acad.AcadDocument acadDoc,
				Autodesk.AutoCAD.DatabaseServices.Viewport vp)
		{
			using (var l_oLogUtil = new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.AnalyzeViewport"))
			{
				try
				{
					Point3d centerPointWcs = vp.CenterPoint; //paper space
					Point3d viewCenter = vp.ViewCenter; //model space
					double halfWidth = vp.Width / 2.0;
					double halfHeight = vp.Height / 2.0;
					// A custom scale of 0 leaves the factor at 0, which gives a zero-size
					// rectangle at the translated center. A CustomScale of 0.5 gives a factor of
					// 2, so a 100 x 50 viewport covers 200 x 100 model units.
					double modelScaleFactor = 0.0;
					if (vp.CustomScale != 0)
					{
						modelScaleFactor = 1 / vp.CustomScale;
					}

					try
					{
						// Making this viewport active lets the coordinate translation below run
						// through it; on failure the viewport is skipped.
						acadDoc.ActivePViewport = Mirilix.Interop.acad.Utilities.As<Mirilix.Interop.acad.AcadPViewport>(vp.AcadObject);
					}
					catch { return null; };

					acadDoc.MSpace = true;
					double[] vpCoordsWcs = (double[])(acadDoc.Utility.TranslateCoordinates(
																						centerPointWcs.ToArray(), Mirilix.Interop.acad.AcCoordinateSystem.acPaperSpaceDCS,
																						Mirilix.Interop.acad.AcCoordinateSystem.acDisplay,
																						0, null));

					double[] vpCoordsW = (double[])(acadDoc.Utility.TranslateCoordinates(
																						vpCoordsWcs, Mirilix.Interop.acad.AcCoordinateSystem.acDisplay,
																						Mirilix.Interop.acad.AcCoordinateSystem.acWorld,
																						0, null));
					// A translated center of (500, 300), with width 100, height 50 and factor 2,
					// gives ll (400, 250) and ur (600, 350).
					double[] ll = new double[2];
					double[] ur = new double[2];
					ll[0] = vpCoordsW[0] - halfWidth * modelScaleFactor;
					ll[1] = vpCoordsW[1] - halfHeight * modelScaleFactor;
					ur[0] = vpCoordsW[0] + halfWidth * modelScaleFactor;
					ur[1] = vpCoordsW[1] + halfHeight * modelScaleFactor;

					// Abs keeps the width and height non-negative whatever the sign of the scale
					// factor.
					float height = (float)System.Math.Abs(ur[1] - ll[1]);
					float width = (float)System.Math.Abs(ur[0] - ll[0]);
					RectangleF rect = new RectangleF((float)ll[0], (float)ll[1], width, height);
					ViewportData data = new ViewportData();
					data.BoundingBox = rect;
					data.Scale = vp.CustomScale;
					data.Rotation = (Single)vp.TwistAngle;
					//convert from mm to points
					double xOffs = centerPointWcs.X * (72 / 25.4);
					double yOffs = centerPointWcs.Y * (72 / 25.4);
					data.XOffset = xOffs;
					data.YOffset = yOffs;
					return data;
				}
				catch (Exception l_oErr)
				{
					PushbuttonPub.log.Err(null, null, l_oErr);
				}
			}
			return null;
		}

		/// <summary>
		/// Hook that IntersectsWith calls for each entity clipped to a viewport, after its
		/// rectangle is intersected and its rotation set; the base version does nothing.
		/// </summary>
		public virtual void UpdateEntity(T entity, ViewportData viewData)
		{
		}

		/// <summary>
		/// Selects the entities that belong to layoutName. Model-space entities whose box overlaps
		/// a viewport's box are clipped to it and added once for each overlapping viewport.
		/// Entities recorded on the layout itself are added unclipped, once. Relies on Entities
		/// from an earlier Process call.
		/// </summary>
		public IList<T> IntersectsWith(string layoutName)
		{
			List<ViewportData> viewportCoords = ProcessViewports(layoutName);

			List<T> resultSet = new List<T>();

			using (var l_oLogUtil = new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.IntersectsWith"))
			{
				try
				{
					foreach (T entity in Entities)
					{
						// Compares names ignoring case, as ProcessViewports does.
						bool l_bOnLayout = string.Compare(entity.Layout, layoutName, true) == 0;
						bool l_bLayoutAdded = false;
						foreach (ViewportData data in viewportCoords)
						{
							if (data.BoundingBox.IntersectsWith(entity.BoundingBox)
							&& entity.IsOnModelSpace)
							{
								// The same entity object is intersected and added for each
								// overlapping viewport, so a model-space entity seen through two
								// viewports appears twice in resultSet.
								entity.Intersect(data.BoundingBox);
								entity.ViewportRotation = data.Rotation;
								UpdateEntity(entity, data);
								resultSet.Add(entity);
							}
							else
							{
								// Entities that lie on this layout are kept unclipped and added
								// only once.
								if (!l_bLayoutAdded && l_bOnLayout)
								{
									entity.ViewportRotation = data.Rotation;
									resultSet.Add(entity);
									l_bLayoutAdded = true;
								}
							}
						}
						// With no floating viewports, only entities whose Layout matches
						// layoutName are returned.
						if (viewportCoords.Count == 0 && l_bOnLayout)
							resultSet.Add(entity);
					}
				}
				catch (Exception l_oErr)
				{
					PushbuttonPub.log.Err(null, null, l_oErr);
				}
			}
			return resultSet;
		}

		/// <summary>
		/// Returns the live Entities list, which the next Process call clears.
		/// </summary>
		public IList<T> GetAllData()
		{
			return Entities;
		}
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

		public virtual string Name
		{
			get { throw new NotImplementedException(); }
		}
		#endregion
	}
}
