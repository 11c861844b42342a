/*
 * Gathers every body of one stair body kind by index into a list, then appends that list to the
 * caller's component list together with one material id and one transform, so each call adds at
 * most one entry.
 */
namespace Mirilix.AcadAECObjectHandler
{
    using Autodesk.AutoCAD.Runtime;
    using Mirilix.AcadAddin;
    using System;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    public partial class AECObjectHandler : IAECObjectHandler
    {
        //Collect all of the bodies for the pdf 
        private void CollectStairBodyComponents(dynamic stair, string bodyType, int bodyCount,
            ref List<Tuple<List<dynamic>, ObjectId, Matrix3d>> componentList,
            Matrix3d transformMatrix, ObjectId materialId)
        {
            // A zero count adds no entry at all, so the caller's list never gets an empty tuple
            // from this case.
            if (bodyCount != 0)
            {
                List<dynamic> bodyList = new List<dynamic>();

                for (int i = 0; i < bodyCount; i++)
                {
                    // A bodyType matching none of the constants still runs the loop but adds
                    // nothing, so a count of 3 yields an entry with an empty list.
                    switch (bodyType)
                    {
                        case CONCRETE_BODY_COUNT:
                            // The call binds at run time through dynamic, so a stair lacking this
                            // member throws a RuntimeBinderException here.
                            bodyList.Add(stair.ConcreteBodyAt(i));
                            break;
                        case RISER_BODY_COUNT:
                            bodyList.Add(stair.RiserBodyAt(i));
                            break;
                        case LANDING_BODY_COUNT:
                            bodyList.Add(stair.LandingBodyAt(i));
                            break;
                        case STRINGER_BODY_COUNT:
                            bodyList.Add(stair.StringerBodyAt(i));
                            break;
                        case TREAD_BODY_COUNT:
                            bodyList.Add(stair.TreadBodyAt(i));
                            break;
                    }
                }

                // All bodies collected in this call share the same material id and transform in a
                // single tuple.
                componentList.Add(new Tuple<List<dynamic>, ObjectId, Matrix3d>(bodyList, materialId, transformMatrix));
            }
        }
    }
}
