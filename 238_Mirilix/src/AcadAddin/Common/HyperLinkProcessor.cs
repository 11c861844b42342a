/*
 * Collects hyperlinks from drawing entities as HyperLinkData records, each boxed by the owning
 * entity's geometric extents. For each block table record, CollectEntities reads plain entities
 * that pass IsValidEntity and IsConvertable directly, and sends block references through
 * ProcessBlockReference with the reference transform. Hyperlinks in MText fields are found by
 * gathering hyperlinked fields and matching them against the text fragments, which gives each one
 * a box from its fragment. Records are tagged from the base class's current Layout.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Windows.Utilities.Plugin;
using SelviDex;
using System;
using System.Collections.Generic;

namespace Mirilix.AcadAddin.Common
{
    class HyperLinkProcessor : EntityProcessor<HyperLinkData>
    {
        const string CLASS_NAME = "Mirilix.AcadAddin.Common.HyperLinkProcessor.";
        #region EntityProcessor Members

        public override void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db)
        {
            foreach (ObjectId btrObjId in btrM)
            {
                try
                {
                    // A generic block, normal block or an annonymous block and not a layout ("*Layout")
                    if (tr.GetObject(btrObjId, OpenMode.ForRead) is Entity ent && IsValidEntity(ent))
                    {
                        // Block references go down the nested-block path, which applies its own
                        // layer check to each part. The parts are in the block's own coordinates
                        // and are mapped through the reference transform.
                        if (ent is BlockReference br)
                        {
                            // The reference itself arrives as e == br and its extents are already
                            // in the owner's coordinates, so it gets the identity matrix.
                            ProcessBlockReference(br, tr, db, (t, d, e) => HyperLinkAction(t, d, e, e == br ? Matrix3d.Identity : br.BlockTransform));
                            continue;
                        }

                        if(IsConvertable(ent, tr, db))
                            // Get Hyperlinks                           
                            ProcessHyperLinks(ent, tr, Matrix3d.Identity);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged per entity and the loop continues, so one failing entity
                    // or block does not stop collection from the rest of the record.
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }
        }

        /// <summary>
        /// Adds the IsValidEntity filter for entities reached through block references, because
        /// ProcessBlockReference itself applies only the layer test.
        /// </summary>
        private void HyperLinkAction(Transaction pTransaction, Database pDatabase, Entity pEntity, Matrix3d pTransform)
        {
            if (pEntity != null && IsValidEntity(pEntity))
            {
                // Get Hyperlinks                           
                ProcessHyperLinks(pEntity, pTransaction, pTransform);
            }
        }

        /// <summary>
        /// Adds one record per hyperlink on the entity, all sharing the entity's transformed
        /// extents. Field hyperlinks are read only from MText. An exception here propagates to the
        /// per-entity catch in CollectEntities.
        /// </summary>
        private void ProcessHyperLinks(Entity ent, Transaction tr, Matrix3d pTransform)
        {
            // Get hyperlink 
            Extents3d extents = ent.GeometricExtents;
            extents.TransformBy(pTransform);

            foreach (HyperLink hyperLink in ent.Hyperlinks)
            {
                ProcessHyperLink(extents, hyperLink);
            }
            // Get Hyperlink from Field
            if (ent.HasFields)
            {
                if (ent is MText fieldEnt)
                {
                    ProcessFields(fieldEnt, tr);
                }
            }
        }

        private void ProcessHyperLink(Extents3d boundingBox, HyperLink hl)
        {
            // Processes pending Windows messages once per hyperlink, so the UI keeps handling
            // messages during a long scan.
            System.Windows.Forms.Application.DoEvents();
            var name = hl.Name;
            // Joins name and sub-location with '#', so Name "plan.pdf" and SubLocation "page2"
            // give "plan.pdf#page2". An empty Name gives just "page2" with no '#'.
            if (!string.IsNullOrEmpty(name))
                name += "#";
            name += hl.SubLocation;
            HyperLinkData hLinkData = HyperLinkData.CreateHyperLink(boundingBox.MinPoint.X, boundingBox.MinPoint.Y, boundingBox.MaxPoint.X, boundingBox.MaxPoint.Y, name, String.Empty);
            // With Layout null, IsOnModelSpace and Layout keep whatever values CreateHyperLink
            // gave the record.
            if(Layout != null)
            {
                hLinkData.IsOnModelSpace = Layout.ModelType;
                hLinkData.Layout = Layout.LayoutName;
            }

            Entities.Add(hLinkData);
        }
        /// <summary>
        /// Opens the MText's top-level field, collects every field in its tree that has a
        /// hyperlink, then explodes the text into fragments and passes that list to each callback.
        /// Errors are logged and not rethrown.
        /// </summary>
        private void ProcessFields(MText mText, Transaction tr)
        {
            try
            {
                if (tr.GetObject(mText.GetField(), OpenMode.ForRead) is Field topField)
                {
                    List<Field> fields = new List<Field>();
                    GetFieldDescendants(topField, fields);

                    {
                        mText.ExplodeFragments(new MTextFragmentCallback(ProcessTextFragments), fields);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, adding a parent before its children, so the list follows
        /// tree order.
        /// </summary>
        private void GetFieldDescendants(Field parentField, List<Field> fields)
        {
            if (parentField.HyperLink != null)
                fields.Add(parentField);

            foreach (Field child in parentField.GetChildren())
            {
                GetFieldDescendants(child, fields);
            }
        }

        /// <summary>
        /// Fragments that begin with "%&lt;" are treated as field text: that prefix and the same
        /// number of characters at the end are stripped, and the rest is compared with each field's
        /// string Value. For example, "%&lt;abc&gt;%" (length 7) gives Substring(2, 3) = "abc".
        /// Once no fields remain, the explode stops.
        /// </summary>
        private MTextFragmentCallbackStatus ProcessTextFragments(MTextFragment fragment, object data)
        {
            const string FIELD_BEGIN_DELIMITER = "%<";
            List<Field> lFields = data as List<Field>;

            if (lFields.Count == 0)
                return MTextFragmentCallbackStatus.Stop;

            string fragmentText = fragment.Text;

            if(!fragmentText.StartsWith(FIELD_BEGIN_DELIMITER))
                return MTextFragmentCallbackStatus.Continue;

            fragmentText = fragmentText.Substring(FIELD_BEGIN_DELIMITER.Length, fragmentText.Length - (2 * FIELD_BEGIN_DELIMITER.Length));

            int index = lFields.FindIndex(f => f.Value is string s && fragmentText.Equals(s));

            if (index >= 0)
            {
                // Create a BBox accounting for the depth of the text below insertion point
                Point3d topLeft = fragment.Location;
                Point2d extents = fragment.Extents;
                // The bottom edge sits a quarter of the cap height below the fragment's location,
                // and the top is at location plus extents. A CapsHeight of 2.5 lowers the bottom
                // by 0.625.
                double yOffsetForDepth = fragment.CapsHeight / 4;
                Point3d bottomRight = new Point3d(topLeft.X, topLeft.Y - yOffsetForDepth, topLeft.Z);
                Point3d topRight = new Point3d(topLeft.X + extents.X, topLeft.Y + extents.Y, topLeft.Z);
                Extents3d bBox = new Extents3d(bottomRight, topRight);

                ProcessHyperLink(bBox, lFields[index].HyperLink);
                // Removing the matched field means each field yields at most one record, and a
                // repeated value is matched against the next field in order.
                lFields.RemoveAt(index);
            }
            return MTextFragmentCallbackStatus.Continue;
        }
        #endregion
        #region IDrawingProcessor Members

        public override string Name
        {
            get { return "HyperLinkProcessor"; }
        }

        #endregion
    }
}
