/*
 * Gathers a stair's body components into one list: the stair's concrete, riser, landing, stringer
 * and tread counts are read, then each count goes with the stair and transform to
 * CollectStairBodyComponents, which fills one shared result list.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.AcadAddin;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : IAECObjectHandler
    {
        public List<Tuple<List<object>, ObjectId, Matrix3d>> GetStairBodies(
            dynamic stair,
            Matrix3d transformMatrix)
        {
            var stairBodies = new List<Tuple<List<object>, ObjectId, Matrix3d>>();

            Dictionary<string, int> bodyCounts = new Dictionary<string, int>();
            bodyCounts.Add(CONCRETE_BODY_COUNT, stair.ConcreteBodyCount);
            bodyCounts.Add(RISER_BODY_COUNT, stair.RiserBodyCount);
            bodyCounts.Add(LANDING_BODY_COUNT, stair.LandingBodyCount);
            bodyCounts.Add(STRINGER_BODY_COUNT, stair.StringerBodyCount);
            bodyCounts.Add(TREAD_BODY_COUNT, stair.TreadBodyCount);

            Dictionary<object, ObjectId> landingBodies = GetBodiesFromMaterials(stair);

            foreach (KeyValuePair<string, int> bodyCount in bodyCounts)
            {
                // Every call gets the same ObjectId, taken from the first entry of the material
                // lookup; First throws if that lookup is empty.
                CollectStairBodyComponents(stair, bodyCount.Key, bodyCount.Value, ref stairBodies, transformMatrix, landingBodies.First().Value);
            }
            
            return stairBodies;
        }
    }
}
