/*
 * Collects copies of the non-curve entities found in the block definitions of a multi-view block,
 * flattening nested block references into their exploded parts. ExtractBlockReferences walks each
 * definition inside one open-close transaction, cloning plain entities and handing each block
 * reference to AddEntitiesFromReference. That method explodes the reference and recurses into any
 * block reference the explosion yields. Plain entities are cloned rather than returned as opened.
 */
using System;
using System.Collections.Generic;
using Mirilix.AcadAddin;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : IAECObjectHandler
    {
        private List<Entity> ExtractBlockReferences(MultiViewBlockAttributes multiViewBlockAttributes)
        {
            List<Entity> blockEntities = new List<Entity>();

            // A null id list yields an empty list rather than an exception.
            if (multiViewBlockAttributes.BlockInstancesIds == null)
            {
                return blockEntities;
            }
            
            // An open-close transaction opens objects without undo tracking; the entities it opens
            // are copied before being returned.
            using (OpenCloseTransaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
            {
                foreach ( ObjectId objectId in multiViewBlockAttributes.BlockInstancesIds)
                {
                    BlockTableRecord tr = (BlockTableRecord)trans.GetObject(objectId, OpenMode.ForRead);
                    // Ids that resolve to null are skipped, so the remaining records are still
                    // read.
                    if( tr == null)
                    {
                        continue;
                    }
                    foreach (ObjectId Id in tr)
                    {
                        Entity ent = (Entity)trans.GetObject(Id, OpenMode.ForRead);
                        // Only curves placed directly in the definition are dropped; curves
                        // produced by exploding nested references are kept.
                        if ( ent is Curve)
                        {
                            continue;
                        }

                        if(ent is BlockReference)
                        {
                            foreach(Entity e in AddEntitiesFromReference(ent))
                            {
                                blockEntities.Add(e);
                            }
                            continue;
                        }
                        blockEntities.Add((Entity)ent.Clone());
                    }
                }
            }
            
            return blockEntities;
        }

        private List<Entity> AddEntitiesFromReference(DBObject block)
        {
            DBObjectCollection entityCollection = new DBObjectCollection();
            List<Entity> entities = new List<Entity>();
            // If the explode fails with an AutoCAD exception, this reference contributes no
            // entities at all.
            try
            {
                (block as Entity).Explode(entityCollection);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                return entities;
            }
            for (int i = 0; i < entityCollection.Count; i++)
            {
                DBObject entity = entityCollection[i];

                if (entity is BlockReference)
                {
                    entities.AddRange(AddEntitiesFromReference(entity));
                    // The intermediate nested reference is disposed once its parts are gathered,
                    // since only its pieces are returned.
                    entity.Dispose();
                    continue;
                }
                
                    entities.Add((Entity)entity);
            }

            // Clear only empties the collection; the kept entities now belong to the caller.
            entityCollection.Clear();
            return entities;
        }

        /// <summary>
        /// Does nothing here; a subclass may override it.
        /// </summary>
        protected virtual void GetExportedTypes()
        {
        }
    }
}
