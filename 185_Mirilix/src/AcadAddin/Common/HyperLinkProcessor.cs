/*
 * Collects the hyperlinks attached to drawing entities as HyperLinkData records for the
 * EntityProcessor base. For each object in a block table record, an entity on a usable layer is
 * read at its own extents. A block reference is walked through ProcessBlockReference, and the
 * extents of each entity found inside are mapped through the reference's BlockTransform. Every
 * hyperlink on an entity yields one record holding the entity's box, the link text and, when
 * known, the current layout's name and model-space flag.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Mirilix.Windows.Utilities.Plugin;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    class HyperLinkProcessor : EntityProcessor<HyperLinkData>
    {
        #region Fields
        
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.HyperLinkProcessor.";

        #endregion

        #region Constructors
        
        public HyperLinkProcessor()
        {

        }

        #endregion

        #region Methods

        public override void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db)
        {
            // Each object has its own try block, so a failing object is logged and the remaining
            // ones are still read.
            foreach (ObjectId objectId in btrM)
            {
                try
                {
                    DBObject dbObject = tr.GetObject(objectId, OpenMode.ForRead);

                    Entity ent = dbObject as Entity;
                   
                    if (this.IsValidEntity(ent))
                    {
                        BlockReference block = ent as BlockReference;

                        if (block != null)
                        {
                            // Entities inside block definitions are read in the definition's own
                            // coordinates, so their extents are mapped through the reference
                            // transform; the reference's own extents are already in place.
                            this.ProcessBlockReference(block, tr, db, (t, d, entity) =>
                                {
                                    
                                    // The reference itself gets the identity transform because its
                                    // extents are already in drawing coordinates.
                                    this.HyperLinkAction(t, d, entity, entity == block ? Matrix3d.Identity : block.BlockTransform);
                                });
                        }
                        else
                        {
                            if (this.IsConvertable(ent, tr, db))
                            {
                                this.ProcessHyperLinks(ent, Matrix3d.Identity);
                            }
                        }
                    }

                }
                catch (System.Exception x)
                {
                    PushbuttonPub.log.Err(null, null, x);
                }
            }
        }

        private void HyperLinkAction(Transaction pTransaction, Database pDatabase, Entity pEntity, Matrix3d pTransform)
        {   
            if (pEntity != null)
            {
                if (this.IsValidEntity(pEntity))
                {
                    this.ProcessHyperLinks(pEntity, pTransform);
                }
            }
        }

        /// <summary>
        /// Builds one HyperLinkData per hyperlink, all sharing the entity's transformed extents; an
        /// entity with no hyperlinks adds nothing.
        /// </summary>
        private void ProcessHyperLinks(Entity ent, Matrix3d pTransform)
        {
            Extents3d extents = ent.GeometricExtents;
            extents.TransformBy(pTransform);
            foreach (HyperLink hl in ent.Hyperlinks)
            {
                // Lets pending Windows messages run once per hyperlink during long collections.
                System.Windows.Forms.Application.DoEvents();
                string linkData = hl.Name;
                // The '#' is added only when there is a name: Name "doc.pdf" with SubLocation
                // "page2" gives "doc.pdf#page2", while an empty Name gives just "page2".
                if (!String.IsNullOrEmpty(linkData))
                { 
                    linkData += "#";
                }
                linkData += hl.SubLocation;

                HyperLinkData hlData = HyperLinkData.CreateHyperLink(extents.MinPoint.X, extents.MinPoint.Y, extents.MaxPoint.X, extents.MaxPoint.Y, linkData, String.Empty);
                // Layout is null for block definitions that do not back a layout; their records
                // keep the default layout fields.
                if (this.Layout != null)
                {
                    hlData.IsOnModelSpace = this.Layout.ModelType;
                    hlData.Layout = this.Layout.LayoutName;
                }
                Entities.Add(hlData);
            }
        }

        #endregion

        /// <summary>
        /// Fixed name for this processor, replacing the base property, which throws.
        /// </summary>
        public override string Name
        {
            get
            {
                return "HyperLinkProcessor";
            }
        }

    }
}
