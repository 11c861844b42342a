/*
 * Maps the built-in discipline ids to localized titles and falls back to a title supplied by the
 * caller for any other id.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.ServiceCache;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public static class LocalizedDisciplineTitleLookup
    {
        /// <summary>
        /// Ids 1 through 21 map to strings read from CoreLoc.Translated once, when the class is
        /// first initialized, so later changes to those values are not picked up.
        /// </summary>
        private static readonly IDictionary<int, string> DISCIPLINES = new Dictionary<int, string>() {
                    { 1, CoreLoc.Translated.DisciplineGeneral},
                    { 2, CoreLoc.Translated.DisciplineHazardousMaterials},
                    { 3, CoreLoc.Translated.DisciplineSurveyMapping},
                    { 4, CoreLoc.Translated.DisciplineGeotechnical},
                    { 5, CoreLoc.Translated.DisciplineCivil},
                    { 6, CoreLoc.Translated.DisciplineLandscape},
                    { 7, CoreLoc.Translated.DisciplineStructural},
                    { 8, CoreLoc.Translated.DisciplineArchitectural},
                    { 9, CoreLoc.Translated.DisciplineInteriors},
                    { 10, CoreLoc.Translated.DisciplineEquipment},
                    { 11, CoreLoc.Translated.DisciplineFireProtection},
                    { 12, CoreLoc.Translated.DisciplinePlumbing},
                    { 13, CoreLoc.Translated.DisciplineProcess},
                    { 14, CoreLoc.Translated.DisciplineMechanical},
                    { 15, CoreLoc.Translated.DisciplineElectrical},
                    { 16, CoreLoc.Translated.DisciplineDistributedEnergy},
                    { 17, CoreLoc.Translated.DisciplineTelecommunications},
                    { 18, CoreLoc.Translated.DisciplineResource},
                    { 19, CoreLoc.Translated.DisciplineContractorShop},
                    { 20, CoreLoc.Translated.DisciplineOperations},
                    { 21, CoreLoc.Translated.DisciplineOtherDiscipline}
        };

        /// <summary>
        /// Returns the localized title when the id is a built-in key; otherwise it returns
        /// defaultTitle unchanged, even if null. For example, 7 gives the structural title, while 0
        /// or 22 gives defaultTitle. Checking Keys.Contains first keeps the indexer from throwing
        /// KeyNotFoundException.
        /// </summary>
        public static string GetLocalizedDiscipline(int disciplineId, string defaultTitle) =>
            (DISCIPLINES.Keys.Contains(disciplineId)) ? DISCIPLINES[disciplineId] : defaultTitle;


    }
}
