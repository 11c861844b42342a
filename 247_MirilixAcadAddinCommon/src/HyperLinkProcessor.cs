/*
 * Turns the hyperlinks attached to drawing entities into HyperLinkData records during the
 * EntityProcessor walk. For each object in a block table record, block references are expanded
 * through ProcessBlockReference with HyperLinkAction as the callback, while other entities are
 * processed directly if their layer passes IsConvertable. ProcessHyperLinks makes one record per
 * hyperlink, using the entity's transformed extents as the rectangle and tagging it with the
 * Layout the base class set for the current record.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin.Common;
using SelviDex;
using Mirilix.Windows.Utilities.Plugin;
using System;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;

namespace Mirilix.AcadAddin.Common
{
    internal class HyperLinkProcessor : EntityProcessor<HyperLinkData>
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.HyperLinkProcessor.";

        public HyperLinkProcessor()
        {
        }

        /// <summary>
        /// Each object is handled in its own try, so a failing object is logged and skipped while
        /// the rest of the record is still read.
        /// </summary>
        public override void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db)
        {
            foreach (var iter1 in btrM)
            {
                try
                {
                    DBObject obj = tr.GetObject(iter1, OpenMode.ForRead);
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = obj as Autodesk.AutoCAD.DatabaseServices.Entity;

                        if (IsValidEntity(ent))
                        {
                            BlockReference br = ent as BlockReference;
                            if (br != null)
                            {
                                // The block's parts are in its own coordinates and are mapped
                                // through the reference transform.
                                ProcessBlockReference(br, tr, db, (t, d, entity) =>
                                {
                                    // The reference itself is already in its owner's coordinates
                                    // and gets Identity; every entity found inside, at any nesting
                                    // depth, gets this top-level reference's BlockTransform.
                                    HyperLinkAction(t, d, entity, entity == br ? Matrix3d.Identity : br.BlockTransform);
                                });
                            }
                            else
                            {
                                // Top-level entities are layer-checked here; entities inside
                                // blocks are checked by ProcessBlockReference.
                                if (IsConvertable(ent, tr, db))
                                {
                                    ProcessHyperLinks(ent, Matrix3d.Identity);
                                }
                            }
                        }

                }
                catch (Exception e) { PushbuttonPub.log.Err(null, null, e); }
            }
        }

        /// <summary>
        /// Callback for ProcessBlockReference; it drops null entities and those IsValidEntity
        /// rejects before reading their hyperlinks.
        /// </summary>
        private void HyperLinkAction(Transaction pTransaction, Database pDatabase, Entity pEntity, Matrix3d pTransform)
        {
            if (pEntity != null && 
                IsValidEntity(pEntity))
            {
                ProcessHyperLinks(pEntity, pTransform);
            }
        }

        /// <summary>
        /// Extents are computed and transformed once per entity and shared by all its hyperlinks,
        /// so an entity with three links yields three records with the same rectangle.
        /// </summary>
        private void ProcessHyperLinks(Entity ent, Matrix3d pTransform)
        {
            Extents3d RectBounds = ent.GeometricExtents;
            RectBounds.TransformBy(pTransform);
            
            foreach (HyperLink link in ent.Hyperlinks)
            {   
                // Pumps the Windows message queue on each link so the AutoCAD window keeps
                // responding during long scans.
                System.Windows.Forms.Application.DoEvents();

                string linkStringURL = link.Name;

                if (!string.IsNullOrEmpty(linkStringURL))
                {
                    // The URL is the link name plus "#" and the sublocation: "a.dwg" and "Sheet1"
                    // give "a.dwg#Sheet1", an empty name gives just "Sheet1", and an empty
                    // sublocation leaves "a.dwg#".
                    linkStringURL += "#";
                }

                linkStringURL += link.SubLocation;

                HyperLinkData hyperlink =
                    HyperLinkData.CreateHyperLink(RectBounds.MinPoint.X, RectBounds.MinPoint.Y,
                                                RectBounds.MaxPoint.X, RectBounds.MaxPoint.Y,
                                                linkStringURL, string.Empty);

                // Layout is null while block definitions are walked, so their records keep
                // whatever IsOnModelSpace and Layout CreateHyperLink sets.
                if (Layout != null)
                {
                    // IsOnModelSpace is what IntersectsWith tests before matching a record against
                    // viewports.
                    hyperlink.IsOnModelSpace = Layout.ModelType;
                    hyperlink.Layout = Layout.LayoutName;
                }

                Entities.Add(hyperlink);
            }
        }

        public override string Name
        {
            get { return "HyperLinkProcessor"; }
        }

    }
}
