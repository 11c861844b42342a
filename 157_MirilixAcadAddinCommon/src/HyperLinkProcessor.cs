/*
 * Collects the hyperlinks attached to drawing entities as HyperLinkData records, one for each
 * hyperlink, each holding the entity's geometric extents and the layout it was found on.
 * EntityProcessor.Process calls CollectEntities for each block table record. Block references go
 * through ProcessBlockReference so that hyperlinks on their exploded contents are collected as
 * well; other entities are handled directly.
 */
using System;
using SelviDex;
using Mirilix.Utilities.Plugin;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.Interop.acad;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;

namespace Mirilix.AcadAddin.Common
{
	class HyperLinkProcessor : EntityProcessor<HyperLinkData>
	{
		protected static readonly new string CLASS_NAME = "Mirilix.AcadAddin.Common.HyperLinkProcessor.";

		#region constructors
		public HyperLinkProcessor()
		{
		}
		#endregion

		#region EntityProcessor
		public override void CollectEntities(Transaction tr, BlockTableRecord btrM,
			Database db)
		{
			//traverse all flat entities
			foreach (ObjectId entId in btrM)
			{
				try
				{
					DBObject l_oEnt = tr.GetObject(entId, OpenMode.ForRead);
					Entity ent = l_oEnt as Entity;
					if (IsValidEntity(ent))
					{
						//we need to evaluate block references explicitly
						BlockReference blkRef = ent as BlockReference;
						if (blkRef != null)
						{
							// Each exploded entity is filtered by layer in ProcessBlockReference
							// and by type in HyperLinkAction.
							ProcessBlockReference(blkRef, tr, db,
								(t, d, entity) =>
								{
									HyperLinkAction(t, d, entity);
								});
						}
						else if (IsConvertable(ent, tr, db))
						{
							ProcessHyperLinks(ent);
						}
					}
				}
				catch (Exception err)
				{
					// A failure on one object is logged and the loop goes on to the next object
					// id.
					PushbuttonPub.log.Err(null, null, err);
				}
			}
		}

		private void HyperLinkAction(Transaction pTransaction,
			Database pDatabase, Entity pEntity)
		{
			if (pEntity != null && IsValidEntity(pEntity))
			{
				ProcessHyperLinks(pEntity);
			}
		}

		private void ProcessHyperLinks(Entity ent)
		{
			// The extents are read once and shared by every hyperlink on the entity.
			Extents3d l_oExtends = ent.GeometricExtents;

			string l_oURL = string.Empty;

			foreach (HyperLink l in ent.Hyperlinks)
			{
				Application.DoEvents();
				// The URL is the name, then "#" and the sub-location; name "doc.pdf" with
				// sub-location "page2" gives "doc.pdf#page2", and an empty name gives just
				// "page2".
				l_oURL = l.Name;
				if (!string.IsNullOrEmpty(l_oURL))
					l_oURL += "#";
				l_oURL += l.SubLocation;
				Point3d l_oMin = l_oExtends.MinPoint;
				HyperLinkData l_oData
					= HyperLinkData.CreateHyperLink(l_oMin.X, l_oExtends.MinPoint.Y,
																								l_oExtends.MaxPoint.X, l_oExtends.MaxPoint.Y,
																								l_oURL, string.Empty);
				// This is the layout Process set for the record being walked; records without a
				// layout leave the data's layout fields at their defaults.
				if (base.Layout != null)
				{
					l_oData.IsOnModelSpace = Layout.ModelType;
					l_oData.Layout = Layout.LayoutName;
				}
				Entities.Add(l_oData);
			}
		}
		#endregion

		#region IPlugInfo Members

		public override string Name
		{
			get
			{
				return "HyperLinkProcessor";
			}
		}

		#endregion
	}
}
