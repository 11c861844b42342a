/*
 * Base for processors that gather records of type T from the active drawing and match them against
 * a paper-space layout. Process walks every block table record in one read transaction, sets
 * Layout to that record's layout or null, and hands the record to the subclass's CollectEntities,
 * which fills Entities. ProcessBlockReference recurses through nested blocks and applies a
 * callback to each entity that passes IsConvertable's layer test. IntersectsWith then keeps
 * records already on the named layout, and for model-space records adds a clipped copy per
 * overlapping viewport, found by ProcessViewports and AnalyzeViewport through the COM document.
 * Process must run before IntersectsWith.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.Interop.acad;
using SelviDex;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// Describes one viewport as built by AnalyzeViewport: the model-space area it shows, its raw
    /// custom scale, its paper-space centre scaled by 72/25.4, and its twist angle.
    /// </summary>
    public class ViewportData
    {
        /// <summary>
        /// World-coordinate rectangle whose X and Y are its minimum corner. IntersectsWith tests
        /// each model-space record's box against it.
        /// </summary>
        public RectangleF BoundingBox { get; set; }
        public double Scale { get; set; }
        /// <summary>
        /// XOffset and YOffset hold the paper-space centre multiplied by 72/25.4, which turns
        /// millimetres into points when paper units are millimetres. For example, 25.4 becomes 72.
        /// </summary>
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        /// <summary>
        /// TwistAngle of the viewport, in radians as AutoCAD stores it, narrowed to float.
        /// </summary>
        public float Rotation { get; set; }

        public ViewportData()
        {
        }
    }

    public abstract partial class EntityProcessor<T> : IDrawingProcessor<T> where T: EntityData
    {
        const string CLASS_NAME = "Mirilix.AcadAddin.Common.EntityProcessor<T>.";

        /// <summary>
        /// Filled by the subclass through Entities during Process. Entities and GetAllData both
        /// expose this same list.
        /// </summary>
        private List<T> m_oEntities;
        public List<T> Entities { get { return m_oEntities; } }

        /// <summary>
        /// Set once per block table record during Process, so CollectEntities and the code it calls
        /// can tag records with the layout they came from. After Process finishes, it holds the
        /// value for the last record visited.
        /// </summary>
        public Layout Layout { get; private set; }

        public EntityProcessor()
        {
            m_oEntities = new List<T>();
        }

        #region IDrawingProcessor Members

        public void Process()
        {
            using (LogBeginEnd oBeginEnd = new LogBeginEnd(CLASS_NAME + "Process()"))
            {
                try
                {
                    // Clearing first makes each run replace, not extend, the earlier collection.
                    m_oEntities.Clear();
                    Document dwg;
                    Editor edit;
                    Database db;
                    AcadDocument acadDoc;

                    // Only the active document is read. With no document open, dwg is null, and
                    // the resulting exception is caught and logged below.
                    dwg = Application.DocumentManager.MdiActiveDocument;
                    edit = dwg.Editor;
                    db = dwg.Database;
                    acadDoc = GetDocument.Get(dwg);

                    // Everything is opened for read and the transaction is never committed, so
                    // disposing it just ends it.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

                        // Every record in the block table is visited: model space, each
                        // paper-space layout block and ordinary block definitions.
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btrM = tr.GetObject(btrId, OpenMode.ForRead) as BlockTableRecord;

                            // Only layout blocks have a LayoutId. For an ordinary block
                            // definition, Layout becomes null, and records collected from it get
                            // no layout tag.
                            if (btrM.LayoutId != ObjectId.Null)
                                Layout = tr.GetObject(btrM.LayoutId, OpenMode.ForRead) as Layout;
                            else
                                Layout = null;

                            CollectEntities(tr, btrM, db);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged, not rethrown, so a failure leaves Entities holding
                    // whatever was collected before it.
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }
        }

        public void Process(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Called once per block table record while the transaction is open. Implementations add
        /// records to Entities and can read Layout to tag them.
        /// </summary>
        public abstract void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db);

        #endregion

        /// <summary>
        /// Calls pAction on the reference itself if it passes IsConvertable, then on each entity in
        /// its block definition. It recurses into nested references so that entities several blocks
        /// deep are reached. Each entity is tested against its own layer, not its parent's.
        /// </summary>
        public void ProcessBlockReference(BlockReference pBlock, Transaction pTransaction, Database pDatabase, Action<Transaction, Database, Entity> pAction)
        {
            using (DBObjectCollection oNestedCollection = new DBObjectCollection())
            {
                try
                {
                    if (pBlock != null && IsConvertable(pBlock, pTransaction, pDatabase))
                    {
                        pAction(pTransaction, pDatabase, pBlock);
                    }

                    // All objects of the definition are gathered into oNestedCollection before any
                    // are processed, so the finally block can dispose every one even when
                    // processing stops partway.
                    BlockTableRecord oBlockTableRecord = (BlockTableRecord)pTransaction.GetObject(pBlock.BlockTableRecord, OpenMode.ForRead);

                    foreach (ObjectId oObjectId in oBlockTableRecord)
                    {
                        DBObject oDBObject = pTransaction.GetObject(oObjectId, OpenMode.ForRead);
                        oNestedCollection.Add(oDBObject);
                    }

                    foreach (DBObject oDBObject in oNestedCollection)
                    {
                        using (oDBObject)
                        { 
                            BlockReference childBr = oDBObject as BlockReference;

                            // A nested reference is handled by the recursive call, which runs its
                            // own IsConvertable test and pAction, so it skips the plain-entity
                            // branch below.
                            if (childBr != null)
                            {
                                ProcessBlockReference(childBr, pTransaction, pDatabase, pAction);
                                continue;
                            }

                            using (Entity childEnt = oDBObject as Entity)
                            {
                                if (IsConvertable(childEnt, pTransaction, pDatabase))
                                {
                                    pAction(pTransaction, pDatabase, childEnt);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Runs whether or not an exception occurred: it disposes everything gathered,
                    // then empties and disposes the collection.
                    foreach (DBObject oDBPbject in oNestedCollection)
                    {
                        oDBPbject.Dispose();
                    }
                    oNestedCollection.Clear();
                    oNestedCollection.Dispose();
                }
            }
        }

        /// <summary>
        /// Rejects attribute definitions, attribute references and proxy entities, and accepts
        /// every other entity. It is virtual so subclasses can change the filter.
        /// </summary>
        public virtual bool IsValidEntity(Entity pEntity)
        {
            return !(pEntity is AttributeDefinition) &&
                   !(pEntity is AttributeReference) &&
                   !(pEntity is ProxyEntity);
        }

        /// <summary>
        /// Returns false when the entity's layer is frozen, hidden, locked, off or not plottable.
        /// An entity on a locked but visible layer is therefore still rejected. If the layer cannot
        /// be opened as a LayerTableRecord, the entity passes.
        /// </summary>
        public virtual bool IsConvertable(Entity ent, Transaction pTransaction, Database pDatabase)
        {
            ObjectId layerId = ent.LayerId;

            // Skip if the layer is off or frozen
            LayerTableRecord layerRecord = pTransaction.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
            if (layerRecord != null)
            {
                if (layerRecord.IsFrozen || layerRecord.IsHidden || layerRecord.IsLocked || layerRecord.IsOff || !layerRecord.IsPlottable)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks for a paper-space layout whose name matches layoutName, ignoring case, and
        /// analyzes its viewports. Model-space layouts never match. An unknown name gives an empty
        /// list, and an error gives the viewports gathered before it.
        /// </summary>
        private static List<ViewportData> ProcessViewports(string layoutName)
        {
            List<ViewportData> viewportCollection = new List<ViewportData>();

            using (LogBeginEnd oBeginEnd = new LogBeginEnd(CLASS_NAME + "ProcessViewports"))
            {
                try
                {
                    Document dwg = Application.DocumentManager.MdiActiveDocument;
                    Editor edit = dwg.Editor;
                    Database db = dwg.Database;
                    AcadDocument acadDoc = GetDocument.Get(dwg);

                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // Open the Layout dictionary
                        DBDictionary layoutDic = tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;

                        if (layoutDic != null)
                        {
                            foreach (DBDictionaryEntry oDBDictionaryEntry in layoutDic)
                            {
                                if (tr.GetObject(oDBDictionaryEntry.Value, OpenMode.ForRead) is Layout layout && !layout.ModelType && String.Compare(layout.LayoutName, layoutName, true) == 0)
                                {

                                    foreach (ObjectId vpid in layout.GetViewports())
                                    {
                                        Viewport vp = tr.GetObject(vpid, OpenMode.ForRead) as Viewport;
                                        // Viewport number 1 is the layout's own paper-space
                                        // viewport, so only numbers 2 and up are analyzed.
                                        if (vp.Number > 1)
                                        {
                                            // A failed analysis returns null and is left out.
                                            ViewportData vData = AnalyzeViewport(acadDoc, vp);
                                            if (vData != null)
                                                viewportCollection.Add(vData);
                                        }

                                        // Leave the viewport for every viewport, whatever the result
                                        acadDoc.MSpace = false;
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }

            return viewportCollection;
        }

        /// <summary>
        /// Makes vp the active viewport through COM, switches to model space, maps the viewport's
        /// paper-space centre into world coordinates, and builds a box around that point. The box
        /// is Width/CustomScale wide and Height/CustomScale high. It returns null if activation
        /// fails or any step throws. The caller is left to switch MSpace back off.
        /// </summary>
        private static ViewportData AnalyzeViewport(AcadDocument acadDoc, Viewport vp)
        {
            using (LogBeginEnd oBeginEnd = new LogBeginEnd(CLASS_NAME + "AnalyzeViewport"))
            {
                try
                {
                    Point3d pntVRPCenter = vp.CenterPoint;
                    Point2d pntVRPViewCenter = vp.ViewCenter;
                    double vpWidth2 = vp.Width / 2;
                    double vpHeight2 = vp.Height / 2;
                    double scale = 0.0;

                   


                    // When CustomScale is 0, scale stays 0 and the box collapses to a zero-size
                    // rectangle at the centre. Otherwise, CustomScale 0.02 gives scale 50, so a
                    // viewport 200 wide has half-width 100 * 50 = 5000 and a box 10000 wide.
                    if (vp.CustomScale != 0)
                    {
                        scale = 1 / vp.CustomScale;
                    }

                    // If the viewport cannot be activated, it is skipped.
                    try
                    {
                        acadDoc.ActivePViewport = Interop.acad.Utilities.As<AcadPViewport>(vp.AcadObject);
                    }
                    catch { return null; }

                    // Set the current viewport
                    acadDoc.MSpace = true;

                    // Converts in two steps: paper-space DCS to the display DCS of the active
                    // model-space viewport, then display DCS to world. This relies on the viewport
                    // activation and MSpace = true set just above.
                    double[] pntConvertedVRPCenter = (double[])acadDoc.Utility.TranslateCoordinates(pntVRPCenter.ToArray(), AcCoordinateSystem.acPaperSpaceDCS, AcCoordinateSystem.acDisplayDCS, 0, null);
                    pntConvertedVRPCenter = (double[])acadDoc.Utility.TranslateCoordinates(pntConvertedVRPCenter, AcCoordinateSystem.acDisplayDCS, AcCoordinateSystem.acWorld, 0, null);

                    double[] min = new double[2];
                    double[] max = new double[2];

                    min[0] = pntConvertedVRPCenter[0] - (vpWidth2 * scale);
                    min[1] = pntConvertedVRPCenter[1] - (vpHeight2 * scale);

                    // Compute Max point
                    max[0] = pntConvertedVRPCenter[0] + (vpWidth2 * scale);
                    max[1] = pntConvertedVRPCenter[1] + (vpHeight2 * scale);

                    float pdfHeight = (float)Math.Abs(max[1] - min[1]);
                    float pdfWidth = (float)Math.Abs(max[0] - min[0]);

                    // RectangleF takes the minimum corner plus width and height. All values are
                    // narrowed from double to float here.
                    RectangleF vpBBox = new RectangleF((float)min[0], (float)min[1], pdfWidth, pdfHeight);

                    ViewportData oViewportData = new ViewportData();

                    oViewportData.BoundingBox = vpBBox;
                    // scale
                    oViewportData.Scale = vp.CustomScale;
                    // twist
                    oViewportData.Rotation = (float)vp.TwistAngle;

                    double xOffsetInch = pntVRPCenter.X * (72 / 25.4);
                    double yOffsetInch = pntVRPCenter.Y * (72 / 25.4);

                    oViewportData.XOffset = xOffsetInch;
                    oViewportData.YOffset = yOffsetInch;

                    return oViewportData;
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Hook called on each clipped copy in IntersectsWith, after Intersect and ViewportRotation
        /// have been applied. The base version does nothing. Subclasses can use the viewport's
        /// scale and offsets here.
        /// </summary>
        public virtual void UpdateEntity(T entity, ViewportData viewData)
        {
        }

        #region IDrawingProcessor<T> Members

        /// <summary>
        /// Records whose Layout equals layoutName, ignoring case, are returned as they are. Each
        /// model-space record gets one added entry per viewport it overlaps, so it can appear
        /// several times. Records on other layouts are left out. Entities must already be filled by
        /// Process.
        /// </summary>
        public IList<T> IntersectsWith(string layoutName)
        {
            // Get the rectangles (frames) of all viewports
            List<ViewportData> vpBboxCollection = EntityProcessor<T>.ProcessViewports(layoutName);
            List<T> temp = new List<T>();

            // Compute intersections.
            // Get the rectangles (frames) of all viewports for the Layout to determine intersections
            // Get the Hyperlinks from Model space that intersect the Paper space viewports.
            // The paperspace layout containing viewports are also processed to get its underlying Hyperlinks
            using (LogBeginEnd oBeginEnd = new LogBeginEnd(CLASS_NAME + "IntersectsWith"))
            {
                try
                {
                    foreach (T entData in Entities)
                    {
                        if (string.Compare(entData.Layout, layoutName, true) == 0)
                        {
                            // Handles all link that is on this Layout
                            temp.Add(entData);
                        }
                        else if (entData.IsOnModelSpace)
                        {
                            // Only handles links that touches the 'paper' portion of a viewport
                            foreach (ViewportData vpData in vpBboxCollection)
                            {
                                if (vpData.BoundingBox.IntersectsWith(entData.BoundingBox))
                                {
                                    // Intersect, the rotation and UpdateEntity are applied to the
                                    // value returned by CloneEntityData, with this viewport's box,
                                    // not to entData itself.
                                    T entCopy = CloneEntityData(entData);
                                    entCopy.Intersect(vpData.BoundingBox);
                                    entCopy.ViewportRotation = vpData.Rotation;
                                    UpdateEntity(entCopy, vpData);
                                    temp.Add(entCopy);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the records matched so far are returned.
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }

            return temp;
        }


        /// <summary>
        /// Returns the same list as Entities, not a copy.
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

        #region IDrawingProcessor<T> Members

        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDrawingProcessor Members

        public virtual string Name
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
