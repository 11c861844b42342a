/*
 * Collects displayable entities from the block definitions referenced by multi-view block
 * attributes. Each definition is read in one open-close transaction: curves are skipped, nested
 * block references are exploded recursively into loose entities, and other entities are cloned so
 * they outlive the transaction. The caller owns the returned entities.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Mirilix.AcadAddin;
using System;
using System.Collections.Generic;

namespace Mirilix.AcadAECObjectHandler {
#pragma warning disable CS1591 // Xml Comments
	public partial class AECObjectHandler : IAECObjectHandler {
		private List<Entity> ExtractBlockReferences(MultiViewBlockAttributes multiViewBlockAttributes) {
			List<Entity> result = new List<Entity>();

			// A null id list yields an empty result rather than an exception.
			if (multiViewBlockAttributes.BlockInstancesIds == null) { return result; }

			using (OpenCloseTransaction tempTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction()) {
				foreach (ObjectId blockInstanceId in multiViewBlockAttributes.BlockInstancesIds) {
					// Ids that do not open as block table records are skipped.
					BlockTableRecord block = tempTransaction.GetObject(blockInstanceId, OpenMode.ForRead) as BlockTableRecord;

					if (block != null) {
						foreach (ObjectId objectId in block) {
							Entity entity = tempTransaction.GetObject(objectId, OpenMode.ForRead) as Entity;

							// ignore curves because block graphics do not contain attribute placeholders for these
							if (entity is Curve) {
								// do nothing
							} else if (entity is BlockReference) {
								foreach (Entity entityFromReference in AddEntitiesFromReference(entity)) {
									result.Add(entityFromReference);
								}
							} else {
								// Cloning detaches the entity from the transaction, which closes
								// the original when disposed.
								result.Add((Entity)entity.Clone());
							}
						}
					}
				}
			}
			return result;
		}

		private List<Entity> AddEntitiesFromReference(DBObject block) {
			DBObjectCollection outputDBObjectCollection = new DBObjectCollection();
			List<Entity> result = new List<Entity>();
			// A reference that cannot be exploded contributes nothing instead of aborting the
			// whole extraction.
			try {
				(block as Entity).Explode(outputDBObjectCollection);
			} catch (Autodesk.AutoCAD.Runtime.Exception) {
				return result;
			}
			for (int j = 0, J = outputDBObjectCollection.Count; j < J; j++) {
				if (outputDBObjectCollection[j] is BlockReference) {
					result.AddRange(AddEntitiesFromReference(outputDBObjectCollection[j]));
					// The nested reference is only an intermediate explode result, so it is
					// disposed once its entities are collected.
					outputDBObjectCollection[j].Dispose();
				} else {
					result.Add(outputDBObjectCollection[j] as Entity);
				}
			}
			outputDBObjectCollection.Clear();
			return result;
		}

		protected virtual void GetExportedTypes() {
		}
#pragma warning restore CS1591 // Xml Comments
	}
}
