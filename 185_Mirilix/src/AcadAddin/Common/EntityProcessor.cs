/*
 * Base for processors that gather data records of type T from the active AutoCAD drawing and then
 * select those that belong to a given layout. Process walks every block table record inside one
 * transaction, sets Layout to that record's layout or to null, and calls the subclass's
 * CollectEntities, which appends records to Entities. IntersectsWith then measures the named
 * layout's viewports through COM coordinate translation. It keeps entities that sit on that
 * layout, together with model-space entities whose boxes overlap a viewport, which it clips and
 * updates in place. ProcessBlockReference walks nested block definitions and passes each entity on
 * a usable layer to a callback.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using System.Drawing;
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.Interop.acad;
using System.Windows.Forms;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// Area of model space seen through one paper-space viewport, filled by AnalyzeViewport and
    /// read by IntersectsWith and UpdateEntity.
    /// </summary>
    public class ViewportData
    {
        /// <summary>
        /// Axis-aligned rectangle in world coordinates; the viewport's twist angle is kept
        /// separately in Rotation and is not applied to it.
        /// </summary>
        public RectangleF BoundingBox { get; set; }
        /// <summary>
        /// Holds the viewport's CustomScale as read, not the inverse that AnalyzeViewport uses to
        /// size BoundingBox.
        /// </summary>
        public Double Scale { get; set; }
        /// <summary>
        /// The viewport's paper-space centre X multiplied by 72/25.4 (about 2.835), so a centre X
        /// of 100 gives about 283.46.
        /// </summary>
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public float Rotation { get; set; }
    }

    public abstract class EntityProcessor<T> : Windows.Utilities.Plugin.IDrawingProcessor<T>
        where T : EntityData
    {
        #region Fields
        
        /// <summary>
        /// Ends in a dot so that the method names appended in log calls follow the class name
        /// directly.
        /// </summary>
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.EntityProcessor<T>.";

        /// <summary>
        /// Filled by subclasses through Entities during CollectEntities and read by IntersectsWith
        /// and GetAllData.
        /// </summary>
        private List<T> m_oEntities;

        #endregion

        #region Constructors
        
        public EntityProcessor()
        {
            m_oEntities = new List<T>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the live list itself; subclasses add their records straight into it.
        /// </summary>
        public List<T> Entities
        {
            get { return m_oEntities; }
        }

        /// <summary>
        /// Called by Process once for each block table record, after Layout has been set for that
        /// record. Implementations are expected to append their records to Entities.
        /// </summary>
        public abstract void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db);
        /// <summary>
        /// Rejects attribute definitions, attribute references and proxy entities; every other
        /// entity type passes.
        /// </summary>
        public virtual bool IsValidEntity(Entity pEntity)
        {
            return (!(pEntity is AttributeDefinition)
                && !(pEntity is AttributeReference)
                && !(pEntity is ProxyEntity));
        }

        /// <summary>
        /// Set by Process before each CollectEntities call, so it is only meaningful during that
        /// call. It is null for block definitions that have no layout.
        /// </summary>
        public Layout Layout { get; private set; }

        #endregion

        #region IDrawingProcessor Members

        public void Process()
        {
            using (new LogBeginEnd(CLASS_NAME + "Process()"))
            {
                try
                {
                    // Cleared so that every run reflects only the drawing as it is now.
                    m_oEntities.Clear();

                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Editor ed = doc.Editor;
                    Database db = doc.Database;
                    AcadDocument acadDoc = GetDocument.Get(doc);

                    // The transaction is never committed. Disposing it aborts it, which loses
                    // nothing here because objects are only read.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                        BlockTable mBt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);

                        // Visits every block table record: the model space block, each layout's
                        // paper space block and ordinary block definitions alike.
                        foreach (ObjectId objectId in bt)
                        {
                            BlockTableRecord mBtr = tr.GetObject(objectId, OpenMode.ForRead) as BlockTableRecord;
                            // Only blocks that back a layout carry a LayoutId; for all others
                            // Layout is reset to null so the previous record's layout does not
                            // carry over.
                            if (mBtr.LayoutId != ObjectId.Null)
                            {
                                this.Layout = tr.GetObject(mBtr.LayoutId, OpenMode.ForRead) as Layout;
                            }
                            else
                            {
                                this.Layout = null;
                            }
                            this.CollectEntities(tr, mBtr, db);
                            
                        }
                    }
                }
                catch (System.Exception x)
                {
                    // Errors are logged and swallowed; Entities keeps whatever was collected
                    // before the failure.
                    PushbuttonPub.log.Err(null, null, x);
                }
            }
        }

        public void Process(string fileName)
        {
            throw new NotImplementedException();
        }

        #region BlockReferences

        /// <summary>
        /// Calls pAction for the reference itself when it passes IsConvertable, then reads every
        /// object in its block definition. It recurses into nested references and calls pAction for
        /// each other entity that passes IsConvertable. The callback receives the top reference and
        /// its children alike, so callers tell them apart by identity. IsValidEntity is not applied
        /// here; callers apply it inside their action if they need it.
        /// </summary>
        public void ProcessBlockReference(BlockReference pBlock, Transaction pTransaction, Database pDatabase, Action<Transaction, Database, Entity> pAction)
        {
            // Gathers the definition's objects first, so that the finally block can dispose all of
            // them even if the action throws midway.
            DBObjectCollection explode = new DBObjectCollection();
            try
            {
                if (pBlock != null && this.IsConvertable(pBlock, pTransaction, pDatabase))
                {
                    pAction(pTransaction, pDatabase, pBlock);
                }

                BlockTableRecord record = (BlockTableRecord)pTransaction.GetObject(pBlock.BlockTableRecord, OpenMode.ForRead);

                foreach (ObjectId id in record)
                {
                    DBObject dbo = pTransaction.GetObject(id, OpenMode.ForRead);
                    explode.Add(dbo);
                }

                foreach (DBObject entity in explode)
                {
                    using (entity)
                    {
                        // A nested reference goes through the whole routine again, so its own
                        // layer check, its action call and its definition's contents are handled
                        // one nesting level down.
                        BlockReference block = entity as BlockReference;
                        if (block != null)
                        {
                            ProcessBlockReference(block, pTransaction, pDatabase, pAction);
                        }
                        else
                        {
                            using (Entity newEntity = entity as Entity)
                            {
                                // Each plain entity is tested against its own layer, not the layer
                                // of the reference that contains it.
                                if (this.IsConvertable(newEntity, pTransaction, pDatabase))
                                {
                                    pAction(pTransaction, pDatabase, newEntity);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs whether or not an action threw, releasing every gathered object and then
                // the collection.
                foreach (DBObject entity in explode)
                {
                    entity.Dispose();
                }
                explode.Clear();
                explode.Dispose();
            }
        }

        /// <summary>
        /// Returns false when the entity's layer is frozen, hidden, locked, off or not plottable.
        /// It returns true in every other case, including when the layer cannot be read as a
        /// LayerTableRecord. Subclasses can override it to add tests of their own.
        /// </summary>
        public virtual bool IsConvertable(Entity ent, Transaction pTransaction, Database pDatabase)
        {
            ObjectId layerId = ent.LayerId;
            LayerTableRecord record = pTransaction.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
            if (record != null)
            {
                // Check the regular stuff first
                if (record.IsFrozen
                    || record.IsHidden
                    || record.IsLocked
                    || record.IsOff
                    || !record.IsPlottable)
                {
                    return false;
                }                
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Finds the paper-space layout whose name matches layoutName, ignoring case, and turns its
        /// viewports into ViewportData. Only viewports whose Number exceeds 1 are analysed, and
        /// viewports for which AnalyzeViewport returns null are dropped. The result is empty when
        /// no layout matches or when an error occurs before any viewport is added.
        /// </summary>
        private static List<ViewportData> ProcessViewports(string layoutName)
        {
            List<ViewportData> viewPortRect = new List<ViewportData>();
            using (new LogBeginEnd(CLASS_NAME + "ProcessViewports"))
            {
                try
                {
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Editor ed = doc.Editor;
                    Database db = doc.Database;
                    AcadDocument acadDoc = GetDocument.Get(doc);


                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        DBDictionary layoutDict = tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
                        if (layoutDict != null)
                        {
                            foreach (DBDictionaryEntry entry in layoutDict)
                            {
                                Layout acadLayout = tr.GetObject(entry.Value, OpenMode.ForRead) as Layout;
                                // The layout dictionary also holds the model layout, which is
                                // skipped through ModelType.
                                if (acadLayout != null && !acadLayout.ModelType)
                                {
                                    // The ignoreCase argument makes "layout1" match a layout named
                                    // "Layout1".
                                    if (string.Compare(acadLayout.LayoutName, layoutName, true) == 0)
                                    {

                                        ObjectIdCollection viewportIds = acadLayout.GetViewports();
                                        foreach (ObjectId viewportId in viewportIds)
                                        {
                                            Viewport viewport = tr.GetObject(viewportId, OpenMode.ForRead) as Viewport;
                                            if (viewport.Number > 1)
                                            {
                                                ViewportData viewPort = AnalyzeViewport(acadDoc, viewport);
                                                if (viewPort != null)
                                                {
                                                    viewPortRect.Add(viewPort);
                                                }
                                            }
                                            // AnalyzeViewport switches to model space, so paper
                                            // space is restored after every viewport, including
                                            // the ones that are skipped.
                                            acadDoc.MSpace = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception x)
                {
                    // Logged and swallowed; the list returned holds the viewports measured before
                    // the failure.
                    PushbuttonPub.log.Err(null, null, x);
                }
            }
            return viewPortRect;
        }

        /// <summary>
        /// Computes the world-space rectangle that a viewport shows. The viewport's paper centre is
        /// mapped from paper DCS to display DCS and then to world coordinates through the COM
        /// Utility object. The rectangle is then extended by half the viewport's width and height,
        /// each multiplied by 1/CustomScale. For example, a 200 x 100 viewport with CustomScale 0.5
        /// and a world centre of (1000, 500) gives scale 2 and a box from (800, 400), 400 wide and
        /// 200 high.
        /// </summary>
        private static ViewportData AnalyzeViewport(AcadDocument acadDoc, Viewport vp)
        {
            using (new LogBeginEnd(CLASS_NAME + "AnalyzeViewport"))
            {
                try
                {
                    Point3d centerPoint = vp.CenterPoint;
                    Point2d viewCenter = vp.ViewCenter;
                    double halfWidth = ((double)vp.Width) / 2.0;
                    double halfHeight = ((double)vp.Height) / 2.0;

                    double scale = 0.0;
                    // When CustomScale is zero, scale stays 0 and the box shrinks to the
                    // translated centre point, with zero width and height.
                    if (vp.CustomScale != 0)
                    {
                        scale = ((double)1.0) / vp.CustomScale;
                    }
                    try
                    {
                        // The viewport must be made active before coordinate translation so the
                        // display system refers to this viewport; if that fails, no data is returned.
                        acadDoc.ActivePViewport = Interop.acad.Utilities.As<AcadPViewport>(vp.AcadObject);
                    }
                    catch (System.Exception x)
                    {
                        PushbuttonPub.log.Err(null, null, x);
                        return null;
                    }

                    // Model space inside the viewport that was just made active, so that the
                    // display-coordinate step below refers to that viewport's view.
                    acadDoc.MSpace = true;

                    // The fourth argument, 0, asks for the coordinates to be treated as a point
                    // rather than a displacement; the second call then takes the display result on
                    // to world coordinates.
                    double[] tcoords = (double[])acadDoc.Utility.TranslateCoordinates(centerPoint.ToArray(), AcCoordinateSystem.acPaperSpaceDCS, AcCoordinateSystem.acDisplayDCS, 0, null);
                    tcoords = (double[])acadDoc.Utility.TranslateCoordinates(tcoords, AcCoordinateSystem.acDisplayDCS, AcCoordinateSystem.acWorld, 0, null);

                    // ll receives the minimum corner, and lr, despite its name, the opposite
                    // corner with the maximum X and Y.
                    double[] ll = new double[2];
                    double[] lr = new double[2];

                    // compute the point
                    ll[0] = tcoords[0] - halfWidth * scale;
                    ll[1] = tcoords[1] - halfHeight * scale;
                    lr[0] = tcoords[0] + halfWidth * scale;
                    lr[1] = tcoords[1] + halfHeight * scale;

                    // Math.Abs keeps the width and height non-negative whatever the sign of scale.
                    float height = (float)Math.Abs(lr[1] - ll[1]);
                    float width = (float)Math.Abs(lr[0] - ll[0]);
                    RectangleF boundingBox = new RectangleF((float)ll[0], (float)ll[1], width, height);


                    ViewportData data = new ViewportData
                    {
                        BoundingBox = boundingBox,
                        Scale = vp.CustomScale,
                        Rotation = (float)vp.TwistAngle
                    };

                    // 72/25.4 is evaluated in floating point because 25.4 is a double, so the
                    // factor is not truncated to an integer.
                    double xOffset = centerPoint.X * (72 / 25.4);
                    double yOffset = centerPoint.Y * (72 / 25.4);
                    data.XOffset = xOffset;
                    data.YOffset = yOffset;

                    return data;
                }
                catch (System.Exception x)
                {
                    PushbuttonPub.log.Err(null, null, x);
                }
            }
            // Reached only after an exception; callers treat null as "no data" and skip the
            // viewport.
            return null;
        }

        /// <summary>
        /// Hook that IntersectsWith calls for each viewport a model-space entity overlaps, after
        /// the entity has been clipped to that viewport; the base version does nothing.
        /// </summary>
        public virtual void UpdateEntity(T entity, ViewportData viewData)
        {
        }

        /// <summary>
        /// Measures the layout's viewports, then keeps each collected entity whose Layout matches
        /// layoutName (ignoring case) or that lies in model space and overlaps a viewport box.
        /// Entities are changed in place and returned without copying, so calls for different
        /// layouts act on the same objects. RectangleF.IntersectsWith needs a real overlap: boxes
        /// that only share an edge do not count.
        /// </summary>
        public IList<T> IntersectsWith(string layoutName)
        {
            List<ViewportData> viewPortsRects = ProcessViewports(layoutName);
            List<T> result = new List<T>();
            using (new LogBeginEnd(CLASS_NAME + "IntersectsWith"))
            {
                try
                {
                    foreach (T entity in this.Entities)
                    {

                        // With no viewports, an entity on this layout is added once and the loop
                        // moves on.
                        if (viewPortsRects.Count == 0)
                        {
                            // An entity on another layout falls through to the loop below. When
                            // there are no viewports that loop never runs, include stays false and
                            // the entity is left out.
                            if ((string.Compare(entity.Layout, layoutName, true)) == 0)
                            {
                                result.Add(entity);
                                continue;
                            }
                        }
                        bool include = (string.Compare(entity.Layout, layoutName, true)) == 0;
                        foreach (ViewportData viewPort in viewPortsRects)
                        {
                            // An entity that overlaps several viewports is clipped, rotated and
                            // updated once for each of them, in viewport order.
                            if (viewPort.BoundingBox.IntersectsWith(entity.BoundingBox) && entity.IsOnModelSpace)
                            {
                                entity.Intersect(viewPort.BoundingBox);
                                
                                entity.ViewportRotation = viewPort.Rotation;
                                this.UpdateEntity(entity, viewPort);
                                include = true;
                            }
                            else if ((string.Compare(entity.Layout, layoutName, true)) == 0)
                            {
                                entity.ViewportRotation = viewPort.Rotation;
                            }
                        }
                        // Only entities on this layout or overlapping one of its viewports are
                        // added.
                        if (include)
                        {
                            result.Add(entity);
                        }
                    }
                }
                catch (System.Exception x)
                {
                    // Logged and swallowed; entities accepted before the failure are still
                    // returned.
                    PushbuttonPub.log.Err(null, null, x);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the live Entities list, not a copy.
        /// </summary>
        public IList<T> GetAllData()
        {
            return this.Entities;
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDrawingProcessor Members


        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// HyperLinkProcessor overrides this to return its own name.
        /// </summary>
        public virtual string Name
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
