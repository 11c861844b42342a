using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

using Mirilix.AcadAddin;
using Mirilix.Plugin.Localization;

using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.Internal;

using System.Windows.Forms;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : IAECObjectHandler
    {
        /// <summary>
        /// Gets the body(s) of the given entity directly without any further applications of materials and so on.
        /// </summary>
        /// <param name="entity">entity to process</param>
        /// <returns></returns>
        private Dictionary<object, ObjectId> GetBodiesDirectly(Entity entity)
        {
            // Get the AEC stream collector and the configuration for it
            Dictionary<object, ObjectId> materialCopies = new Dictionary<object, ObjectId>();
            // The collector type is resolved by reflection and driven through dynamic, so its
            // members are bound only at run time; a renamed or missing member fails here, not at
            // compile time.
            dynamic collector = Activator.CreateInstance(AecBaseMgdAssembly.GetType(STREAM_COLLECT_BODIES),
                                                            HostApplicationServices.WorkingDatabase);
            // Id of the drawing's standard display configuration, fetched through a static method
            // so bodies come out as that setup shows them.
            ObjectId negId = (ObjectId)AecBaseMgdAssembly.GetType(DICTIONARY_DISPLAY_CONFIGURATION)
                                .GetMethod(STANDARD_DISPLAY_CONFIGURATION)
                                .Invoke(null, new object[] { HostApplicationServices.WorkingDatabase });

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Push the correct display configuration for AEC greebies
                collector.PushDisplayParameters(negId, trans);
                // Streaming has to follow the push, since the pushed display parameters decide
                // which bodies the collector gathers.
                collector.Stream(entity);
                // Collect the body copy together with the entity's material
                materialCopies.Add(collector.GetBodyCopy(), entity.MaterialId);
                trans.Commit();
            }
            return materialCopies;
        }
    }
}
