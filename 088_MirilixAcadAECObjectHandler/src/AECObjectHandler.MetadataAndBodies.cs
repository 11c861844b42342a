using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : IAECObjectHandler
    {
        /// <summary>
        /// Processes MultiView BlockReferences
        /// Returns null if the object is null
        /// </summary>
        public MultiViewBlockAttributes ProcessMultiViewBlockreferences(DBObject currentObj)
        {
            var matrixGeo = Matrix3d.Identity;

            dynamic entity = currentObj;
            if (entity == null)
            {
                return null;
            }
            // In MultiView blocks, there is no Matrix array, so we get the Geo matrix
            matrixGeo = entity.GeoEcs;

            // Builds a scale-only matrix: the diagonal takes the X, Y and Z scale factors and the
            // other terms stay at 0, except a 1 in the bottom-right corner.
            var scale = entity.Scale.GetMatrix();
            double[] matrixArray = {
                scale.CoordinateSystem3d.Xaxis.X, 0, 0, 0,
                0, scale.CoordinateSystem3d.Yaxis.Y, 0, 0,
                0, 0, scale.CoordinateSystem3d.Zaxis.Z, 0,
                0, 0, 0, 1
            };

            // Create a new matrix with the transform
            var matrix = new Matrix3d(matrixArray);

            // get ViewInstances of the multiview block ref
            var allViews = entity.ViewInstances;
            var viewsIds = new List<ObjectId>();
            // Collects only the block id of each view instance, in the order the entity returns
            // them. With no view instances the list is empty and the result is still returned.
            foreach (var view in allViews)
            {
                viewsIds.Add(view.BlockId);
            }
            // The geo matrix and the scale matrix stay separate, so callers decide how to combine
            // them.
            return new MultiViewBlockAttributes(viewsIds, matrixGeo, matrix);
        }

        public virtual ElementData GetMetadata(DBObject currentObj)
        {
            return null;
        }

        protected virtual ElementData GatherResources(string properties, dynamic aecObject, bool addStyleProperties = true)
        {
            return null;
        }

        /// <summary>
        /// Gets all the properties from the style assigned to the Object (aec).
        /// Meant to be overriden by the specific objects, since the property collection changes with every
        /// one of them
        /// </summary>
        protected virtual string AddPropertiesToStyle(dynamic aecObject, string styleProperties)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns null when any step throws, such as a missing property or a null value, so
        /// callers must check the result for null.
        /// </summary>
        protected static Tuple<string, string> GetResourceNameAndValue(object aecObject, string name, ResourceManager manager)
        {
            var resourceName = string.Empty;
            var resourceValue = string.Empty;
            try
            {
                resourceName = manager.GetString(name);
                var value = aecObject.GetType().GetProperty(name).GetValue(aecObject, null);
                if (value is double)
                {
                    // Doubles are rounded to two places before formatting, so 3.14159 becomes
                    // "3.14". The text follows the current culture's decimal separator.
                    resourceValue = Math.Round((double)value, 2).ToString();
                }
                else
                {
                    resourceValue = value.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }

            return new Tuple<string, string>(resourceName, resourceValue);
        }

        /// <summary>
        /// Each body found becomes its own entry holding a one-item list, its ObjectId and an
        /// identity matrix. Callers apply no extra transform to these bodies.
        /// </summary>
        private List<Tuple<List<object>, ObjectId, Matrix3d>> GetBodiesFromEntity(DBObject currentAEC)
        {
            Dictionary<object, ObjectId> findings;

            // if is a Space directly, we need to find its bodies
            if (currentAEC.GetType().FullName == SPACE_FULL_NAME)
            {
                findings = GetBodiesDirectly(currentAEC as Entity);
            }
            else
            {
                findings = GetBodiesFromMaterials(currentAEC as Entity);
            }

            var bodies = new List<Tuple<List<object>, ObjectId, Matrix3d>>();
            foreach (var body in findings)
            {
                bodies.Add(new Tuple<List<object>, ObjectId, Matrix3d>(new List<object>() { body.Key }, body.Value, Matrix3d.Identity));
            }
            return bodies;
        }
    }
}
