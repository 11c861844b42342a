using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : Mirilix.AcadAddin.IAECObjectHandler
    {
        /// <summary>
        /// Collects the body geometry of the AEC entities that need special handling
        /// (mass elements, roofs, members and stairs).
        /// </summary>
        /// <param name="currentObj"></param>
        /// <returns>A list of tuples holding the sub entities, the material id and the transform
        ///          of each body. The list is empty if the entity is not of a handled type.</returns>
        private List<Tuple<List<Object>, ObjectId, Matrix3d>> ProcessSpecificElements(DBObject currentObj, dynamic aecEntity)
        {
            // GeoEcs is read before the switch and is shared by mass elements, roofs and stairs;
            // only members replace it.
            var geoEcs = aecEntity.GeoEcs;
            var entries = new List<Tuple<List<Object>, ObjectId, Matrix3d>>();
            // The type is matched by its full name, so any type not listed here falls through and
            // an empty list is returned.
            switch (currentObj.GetType().FullName)
            {
                case MASS_ELEMENT_FULL_NAME:
                    {
                        // A mass element always yields exactly one body with the entity's own
                        // material.
                        var geoEcsTuple = new List<Tuple<List<Object>, ObjectId, Matrix3d>>()
                        {
                            new Tuple<List<Object>, ObjectId, Matrix3d>(new List<Object> { aecEntity.Body }, aecEntity.MaterialId, geoEcs)
                        };
                        entries = geoEcsTuple;
                        break;
                    }
                case ROOF_FULL_NAME:
                    {
                        var subEntities = new List<Object>();
                        var countBodies = aecEntity.CountRoofBodies;
                        // A roof with zero bodies still yields one entry, holding an empty sub
                        // entity list.
                        for (var i = 0; i < countBodies; i++)
                        {
                            // Each roof body is converted with a default Tolerance, and all of
                            // them share the roof's single material id.
                            subEntities.Add(aecEntity.RoofBodyAt(i).GetBodyModel(new Tolerance()));
                        }

                        entries.Add(new Tuple<List<Object>, ObjectId, Matrix3d>(subEntities, aecEntity.MaterialId, geoEcs));
                        break;
                    }
                // Members get an identity transform, so their bodies are taken to be already
                // placed; each entry from GetBodiesFromMaterials becomes its own body with that
                // entry's material id.
                case MEMBER_FULL_NAME:
                    {
                        // Matrix identity is the transform of the member body
                        geoEcs = Matrix3d.Identity;
                        var subBodies = GetBodiesFromMaterials(aecEntity);
                        entries = new List<Tuple<List<Object>, ObjectId, Matrix3d>>();

                        foreach (var entry in subBodies)
                        {
                            entries.Add(new Tuple<List<Object>, ObjectId, Matrix3d>(new List<Object>
                            {
                                entry.Key
                            }, entry.Value, geoEcs));
                        }

                        break;
                    }
                case STAIR_FULL_NAME:
                    entries = GetStairBodies(aecEntity, geoEcs);
                    break;

            }
            return entries;
        }
    }
}
