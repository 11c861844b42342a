/*
 * Provides the shared walk for processors that gather per-entity data from the active AutoCAD
 * drawing. Process opens one transaction, visits every block table record, sets Layout to that
 * record's layout (null for records without one) and hands the record to the subclass's
 * CollectEntities, which fills Entities. ProcessBlockReference lets a subclass reach entities
 * nested in block references, filtered by the overridable IsConvertable check. IntersectsWith then
 * picks the collected entities that belong to a named paper-space layout, using viewport
 * rectangles built by ProcessViewports and AnalyzeViewport, so Process must run before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Interop.acad;
using SelviDex;
using Mirilix.Windows.Utilities.Plugin;
using Utilities = Mirilix.Interop.acad.Utilities;


namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// Result of AnalyzeViewport for one floating viewport: BoundingBox is the axis-aligned
    /// model-space area it shows, Scale its custom scale, Rotation its twist angle, and the offsets
    /// its paper-space center multiplied by 72/25.4.
    /// </summary>
    public class ViewportData
    {
        public RectangleF BoundingBox { get; set; }
        public double Scale { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public float Rotation { get; set; }
    }

    /// <summary>
    /// Subclasses supply CollectEntities and may override Name, IsValidEntity, IsConvertable and
    /// UpdateEntity; the remaining public members drive collection and filtering.
    /// </summary>
    public abstract class EntityProcessor<T> : IDrawingProcessor<T>
        where T : EntityData
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.EntityProcessor<T>.";

        /// <summary>
        /// Created once in the constructor; Process clears it and subclasses add to it through
        /// Entities.
        /// </summary>
        private List<T> m_oEntities = null;

        #region Properties

        /// <summary>
        /// Reassigned for each block table record before CollectEntities runs, so subclasses read
        /// it to tag what they collect; after Process it holds the last record's value.
        /// </summary>
        public Layout Layout { get; private set; }

        #endregion

        #region Constructor
        public EntityProcessor()
        {
            m_oEntities = new List<T>();
        }
        #endregion

        #region Objects

        /// <summary>
        /// Returns the live list, which subclasses append to directly.
        /// </summary>
        public List<T> Entities
        {
            get 
            {
                return m_oEntities; 
            }
        }

        #endregion

        #region Processing
        /// <summary>
        /// Works only on the document active in the AutoCAD window, never on a file name.
        /// </summary>
        public void Process()
        {
            using (new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.Process()"))
            {
                try
                {
                    // Cleared first, so each run replaces the previous results.
                    m_oEntities.Clear();

                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Editor ed = doc.Editor;
                    Database db = doc.Database;
                    AcadDocument acadDoc = GetDocument.Get(doc);
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTable btM = tr.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable;
                        // The block table holds model space, each paper-space layout and every
                        // block definition, and all of them are visited.
                        foreach (var iter in bt)
                        {
                            BlockTableRecord btrM = tr.GetObject(iter, OpenMode.ForRead) as BlockTableRecord;
                            // Block definitions have no layout, so Layout is null while their
                            // contents are collected.
                            if(btrM.LayoutId != ObjectId.Null)
                            {
                                Layout = tr.GetObject(btrM.LayoutId, OpenMode.ForRead) as Layout;
                            }
                            else
                            {
                                Layout = null;
                            }

                            CollectEntities(tr, btrM, db);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed; Entities keeps whatever was added before
                    // the failure, and the transaction is disposed without a commit.
                    PushbuttonPub.log.Err(null, null, e);
                }
            }
        }

        /// <summary>
        /// Called once per block table record inside Process's transaction, with Layout already set
        /// for that record; implementations add their results to Entities.
        /// </summary>
        public abstract void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db);



        public void Process(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Applies pAction to a block reference when its layer passes IsConvertable, then to every
        /// entity in its block definition, recursing into nested references so the whole nesting
        /// tree is visited. The action receives each entity in its own definition's coordinates, so
        /// any transform must be applied by the action.
        /// </summary>
        public void ProcessBlockReference(BlockReference pBlock, Transaction pTransaction, Database pDatabase, Action<Transaction, Database, Entity> pAction)
        {
            using (DBObjectCollection dBObjectCollection = new DBObjectCollection())
            {
                try
                {
                    if (pBlock != null &&
                        IsConvertable(pBlock, pTransaction, pDatabase))
                    {
                        pAction(pTransaction, pDatabase, pBlock);
                    }

                    // The definition's contents are opened through the caller's transaction and
                    // are valid only while that transaction is open.
                    BlockTableRecord blkRec = (BlockTableRecord)pTransaction.GetObject(pBlock.BlockTableRecord, OpenMode.ForRead);

                    foreach (ObjectId objID in blkRec)
                    {
                        DBObject dbObj = pTransaction.GetObject(objID, OpenMode.ForRead);
                        // All contents are gathered first and processed in a second loop; the
                        // finally block disposes every gathered object even when processing
                        // throws.
                        dBObjectCollection.Add(dbObj);
                    }

                    foreach (DBObject dbObj in dBObjectCollection)
                    {
                        using (dbObj)
                        {
                            var br = dbObj as BlockReference;
                            if (br != null)
                            {
                                // Nested references recurse with the same action, so a reference
                                // inside a reference is handled like the top-level one, including
                                // the action call on the reference itself.
                                ProcessBlockReference(br, pTransaction, pDatabase, pAction);
                            }
                            else
                            {
                                using (Entity entity = dbObj as Entity)
                                {
                                    // Objects that are not references reach the action only when
                                    // their layer passes IsConvertable.
                                    if (IsConvertable(entity, pTransaction, pDatabase))
                                    {
                                        pAction(pTransaction, pDatabase, entity);
                                    }
                                }

                            }
                        }
                    }
                }
                finally
                {
                    foreach (var objects in dBObjectCollection)
                    {
                        objects.Dispose();
                    }

                    dBObjectCollection.Clear();
                    dBObjectCollection.Dispose();
                }
            }
        }

        /// <summary>
        /// Rejects attribute definitions, attribute references and proxy entities; any other entity
        /// passes, and so does null because an is test on null is false, so callers that need an
        /// entity check for null themselves.
        /// </summary>
        public virtual bool IsValidEntity(Entity pEntity)
        {
            if (pEntity is AttributeDefinition ||
                pEntity is AttributeReference ||
                pEntity is ProxyEntity)
                return false;

            return true;
        }

        /// <summary>
        /// Returns false when the entity's layer is frozen, hidden, locked, off or not plottable;
        /// if the layer record cannot be read as a LayerTableRecord, the entity is accepted.
        /// </summary>
        public virtual bool IsConvertable(Entity ent, Transaction pTransaction, Database pDatabase)
        {
            ObjectId layerID = ent.LayerId;
            LayerTableRecord ltr = pTransaction.GetObject(layerID, OpenMode.ForRead) as LayerTableRecord;
            if (ltr != null)
            {
                if (ltr.IsFrozen ||
                    ltr.IsHidden ||
                    ltr.IsLocked ||
                    ltr.IsOff ||
                    !ltr.IsPlottable)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Builds ViewportData for each floating viewport on the paper-space layouts whose name
        /// matches layoutName, ignoring case; the model layout is never matched. It works on the
        /// active document and changes that document's active viewport and model-space flag while
        /// doing so.
        /// </summary>
        private static List<ViewportData> ProcessViewports(string layoutName)
        {
            List<ViewportData> viewports = new List<ViewportData>();

            using (new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.ProcessViewports"))
            {
                try
                {
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Editor ed = doc.Editor;
                    Database db = doc.Database;
                    AcadDocument acadDoc = GetDocument.Get(doc);

                    List<string> docList = new List<string>();
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        DBDictionary db3 = tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
                        if (db3 != null)
                        {
                            foreach (DBDictionaryEntry iter
                                    in db3)
                            {
                                Layout layout =
                                tr.GetObject(iter.Value, OpenMode.ForRead) as Layout;

                                if (layout != null &&
                                    layout.ModelType == false &&
                                    String.Compare(layout.LayoutName, layoutName, true) == 0)
                                {
                                    ObjectIdCollection vpColl = layout.GetViewports();
                                    foreach (ObjectId vpOid in vpColl)
                                    {
                                        Viewport vp = tr.GetObject(vpOid, OpenMode.ForRead) as Viewport;

                                        // Viewports numbered 1 or lower are skipped; number 1 is
                                        // the layout's own paper-space viewport.
                                        if (vp.Number > 1)
                                        {
                                            ViewportData vpData = AnalyzeViewport(acadDoc, vp);
                                            // A null result means the viewport could not be
                                            // activated or its analysis failed, so it is left out.
                                            if (vpData != null)
                                                viewports.Add(vpData);
                                        }

                                        // Switches back to paper space after each viewport, since
                                        // AnalyzeViewport turns model space on.
                                        acadDoc.MSpace = false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged, and the viewports found so far are still returned.
                    PushbuttonPub.log.Err(null, null, e);
                }
            }

            return viewports;
        }

        /// <summary>
        /// Computes the model-space rectangle shown by a viewport: the paper-space center is
        /// translated to world coordinates through the viewport's display, and the half width and
        /// half height are scaled by 1 / CustomScale around it. Example: Width 200, Height 100 and
        /// CustomScale 0.5 give a factor of 2 and a 400 by 200 rectangle centered on the translated
        /// point.
        /// </summary>
        private static ViewportData AnalyzeViewport(AcadDocument acadDoc, Viewport vp)
        {
            using (new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.AnalyzeViewport"))
            {
                try
                {
                    Point3d centerPoint = vp.CenterPoint;
                    Point2d ViewCenter = vp.ViewCenter;
                    double halfWidth = vp.Width / 2;
                    double halfHeight = vp.Height / 2;
                    double viewportScaleFactor = 0;

                    // A CustomScale of 0 leaves the factor at 0, which collapses the rectangle to
                    // a zero-size box at the translated center.
                    if (vp.CustomScale != 0)
                        viewportScaleFactor = 1 / vp.CustomScale;

                    try
                    {
                        // The viewport must be active for the coordinate translation below to use
                        // its view; if it cannot be activated, the viewport is skipped.
                        acadDoc.ActivePViewport = Interop.acad.Utilities.As<AcadPViewport>(vp.AcadObject);
                    }
                    catch { return null; }

                    // Model space must be on so that the display coordinate system used by the
                    // translations below is that of the active viewport.
                    acadDoc.MSpace = true;

                    // Take the original viewport center point and translate from paper space DCS to display DCS, then to WCS
                    double[] paperCoords = (double[])acadDoc.Utility.TranslateCoordinates(centerPoint.ToArray(), AcCoordinateSystem.acPaperSpaceDCS, AcCoordinateSystem.acDisplayDCS, 0, null);
                    paperCoords = (double[])acadDoc.Utility.TranslateCoordinates(paperCoords, AcCoordinateSystem.acDisplayDCS, AcCoordinateSystem.acWorld, 0, null);


                    double[] point1 = new double[2];
                    double[] point2 = new double[2];

                    // point1 is the lower-left corner and point2 the upper-right in world X and Y;
                    // the twist is not applied to the rectangle and is stored in Rotation instead.
                    point1[0] = paperCoords[0] - halfWidth * viewportScaleFactor;
                    point1[1] = paperCoords[1] - halfHeight * viewportScaleFactor;

                    point2[0] = paperCoords[0] + halfWidth * viewportScaleFactor;
                    point2[1] = paperCoords[1] + halfHeight * viewportScaleFactor;

                    float y = (float)Math.Abs(point2[1] - point1[1]);
                    float x = (float)Math.Abs(point2[0] - point1[0]);

                    // The lower-left corner is used as the rectangle's location; RectangleF's
                    // intersection test is plain arithmetic, so the Y-up world axis does not
                    // change its result.
                    RectangleF bounds = new RectangleF((float) point1[0], (float) point1[1], x, y);

                    ViewportData vpData = new ViewportData();
                    vpData.BoundingBox = bounds;
                    vpData.Scale = vp.CustomScale;
                    // TwistAngle is in radians and is narrowed to float.
                    vpData.Rotation = (float) vp.TwistAngle;

                    // The offsets use the raw paper-space center, not the translated point,
                    // multiplied by 72/25.4 (about 2.835); a center X of 25.4 gives an XOffset of
                    // 72.
                    double xOffset = centerPoint.X * (72 / 25.4);
                    double yOffset = centerPoint.Y * (72 / 25.4);

                    vpData.XOffset = xOffset;
                    vpData.YOffset = yOffset;

                    return vpData;

                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                }
            }

            // Reached only after an exception; callers then leave the viewport out.
            return null;
        }

        /// <summary>
        /// Hook called from IntersectsWith for each entity and viewport overlap, after Intersect
        /// and ViewportRotation are set and before the entity is added; it does nothing by default.
        /// </summary>
        public virtual void UpdateEntity(T entity, ViewportData viewData)
        {

        }


        /// <summary>
        /// Returns the entities that belong on the named layout's page. With no viewports, entities
        /// whose layout name matches are kept. Otherwise each viewport is tested, so one model-space
        /// entity can be added once per viewport it overlaps; an entity on the layout is added once.
        /// </summary>
        public IList<T> IntersectsWith(string layoutName)
        {
            // ProcessViewports runs first and activates each matching viewport of the active
            // document in turn.
            List<ViewportData> viewports = ProcessViewports(layoutName);
            List<T> intersectingEntities = new List<T>();

            using (new LogBeginEnd("Mirilix.AcadAddin.Common.EntityProcessor<T>.IntersectsWith"))
            {
                try
                {
                    // found out if this entity intersects with viewports
                    foreach (T entity in Entities)
                    {
                        // if there are no viewports
                        if(viewports.Count == 0 && String.Compare(entity.Layout, layoutName, true) == 0)
                        {
                            // With no viewports, only layout-name matches are kept; a non-matching
                            // entity falls to the else branch, whose loop over the empty list adds
                            // nothing.
                            intersectingEntities.Add(entity);
                        }
                        else
                        {
                            // if there are viewports
                            bool layoutAdded = false;
                            foreach (ViewportData viewport in viewports)
                            {
                                // if this entity is on viewport

                                if(viewport.BoundingBox.IntersectsWith(entity.BoundingBox) &&
                                    entity.IsOnModelSpace)
                                {
                                    // Only model-space entities overlapping the viewport rectangle
                                    // take this branch; Intersect receives that rectangle, then
                                    // the rotation and UpdateEntity are applied before the add.
                                    entity.Intersect(viewport.BoundingBox);
                                    entity.ViewportRotation = viewport.Rotation;
                                    UpdateEntity(entity, viewport);
                                    intersectingEntities.Add(entity);
                                }
                                else if(!layoutAdded && String.Compare(entity.Layout, layoutName, true) == 0)
                                {
                                    entity.ViewportRotation = viewport.Rotation;
                                    intersectingEntities.Add(entity);
                                    layoutAdded = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged, and the matches found so far are returned.
                    PushbuttonPub.log.Err(null, null, e);
                }
            }

            return intersectingEntities;
        }

        /// <summary>
        /// Returns the live list filled by Process, with no layout filtering.
        /// </summary>
        public IList<T> GetAllData()
        {
            return Entities;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDataProcessor<T> Members

        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// HyperLinkProcessor overrides this to return its own name.
        /// </summary>
        public virtual string Name
        {
            get { throw new NotImplementedException(); }
        }
    }
}
