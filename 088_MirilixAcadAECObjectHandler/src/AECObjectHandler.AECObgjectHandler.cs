using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.AcadAddin;
using Mirilix.Plugin;
using Autodesk.AutoCAD.Runtime;
using IApplication = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler:IAECObjectHandler
    {
        /// <summary>
        /// Returns a copy of each non-empty body the entity streams, keyed by that copy, with the
        /// material ObjectId it was collected under as the value.
        /// </summary>
        Dictionary<object, ObjectId> GetBodiesFromMaterials(Entity entity)
        {
            dynamic collector = Activator.CreateInstance(AecBaseMgdAssembly.GetType(STREAM_COLLECT_MATERIALS), new object[] { HostApplicationServices.WorkingDatabase });
            //note here WE are creating the materialdefinitionsdictionary from the workingdatabase, so we don't need to worry about open / close
            dynamic materialDefDic = Activator.CreateInstance(AecBaseMgdAssembly.GetType(DICTIONARY_MATERIAL_DEFINITION), new object[] { HostApplicationServices.WorkingDatabase });
            //the standard display configuration is obtained as an ObjectId, not as a DisplayConfiguration object
            ObjectId displayConfig = (ObjectId)AecBaseMgdAssembly.GetType(DICTIONARY_DISPLAY_CONFIGURATION).GetMethod(STANDARD_DISPLAY_CONFIGURATION).Invoke(null, new object[] { HostApplicationServices.WorkingDatabase });
            // Every material definition record is used as the filter, so bodies are grouped by any
            // material the drawing defines.
            collector.MaterialFilter = materialDefDic.Records;
#pragma warning disable 0618
            // Only entity types listed by full type name in _combinedBodiesRequired get their
            // bodies combined.
            if (_combinedBodiesRequired.Contains(entity.GetType().FullName))
                collector.CombineBodies = true;
            var result = new Dictionary<object, ObjectId>();
            var trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            //StartTransaction is required here for displayconfig, becauase otherwise I get an exception when I call GetbodyInternal and then the first for loop in it.
            using (trans)
            {
                // Display parameters are pushed before streaming so the bodies reflect the
                // standard display configuration; they are popped again before the commit.
                collector.PushDisplayParameters(displayConfig, trans);
                collector.Stream(entity, true);
// ReSharper disable once LoopCanBeConvertedToQuery
// ReSharper issue makes it seem this code can be changed to a query (which will then break the mechanism). MAKE SURE IT DOESN'T GET CHANGED
foreach (ObjectId id in (ObjectIdCollection)collector.MaterialIds)
                {
                    dynamic body=collector.GetBody(id);
                    //bodies with no surfaces in them will throw an exception in getconvexhull.
                    //will check for no vertices / no faces.
                    if (body != null
                        && body.Vertices.Count != 0
                        && body.Faces.Count != 0)
                    {
                        // The first body of a chain needs both vertices and faces, but later
                        // bodies in the chain are kept with vertices alone.
                        result.Add(body.Copy(), id);
                        // A material can yield a chain of bodies linked through Next; each
                        // non-empty one is added under the same material id.
                        dynamic next = body.Next;
                        while (next != null)
                        {
                            if (next.Vertices.Count != 0)
                                result.Add(next.Copy(), id);
                            next = next.Next;
                        }
                    }
                }
                collector.PopDisplayParameters();
                trans.Commit();
            }
            return result;
        }
#pragma warning restore 0618
    }
}
