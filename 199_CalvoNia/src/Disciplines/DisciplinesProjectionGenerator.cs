/*
 * Collects, for one named level, the ids of elements whose category name contains any of the given
 * discipline strings. Candidates come from three collector passes: the level filter, elements
 * whose start level parameter is that level (such as ducts), and instances whose family level
 * parameter is that level. Each match's UniqueId is converted through WelvoDorSystem.Instance and
 * added to one set. An element found by more than one pass is therefore returned only once.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using CalvoNia.Utils;

namespace CalvoNia.Disciplines
{

    public class DisciplinesProjectionGenerator
    {
        private readonly Document document;

        Dictionary<string, List<string>> objectIdsForProjections = new Dictionary<string, List<string>>();


        public DisciplinesProjectionGenerator(Document document)
        {
            this.document = document;
        }


        public List<string> GetObjectIdsForProjectionMap(List<string> disciplineCategories, string levelName)
        {

            // levelName is matched exactly, with case; a name that names no level gives an empty
            // list. Two levels with that name make SingleOrDefault throw.
            Level baseLevel = new FilteredElementCollector(document)
                .OfClass(typeof(Level))
                .Where(w => w.Name == levelName)
                .SingleOrDefault() as Level;

            // A level name that names no level yields an empty list, before any element query
            // runs.
            if (baseLevel == null)
                return new List<string>();

            // The later passes compare start level and family level parameters with this same
            // level id.
            ElementLevelFilter levelFilter = new ElementLevelFilter(baseLevel.Id);

            IList<Element> elemsInBaseLevel = new FilteredElementCollector(document)
                .WherePasses(levelFilter)
                .ToElements();

            //debug purpose
            elemsInBaseLevel.Select(s => s.Category.Name).Distinct()
                .ToList().ForEach(s => System.Console.WriteLine(s));


            // A set, so ids repeated across the three passes collapse to one; the order of the
            // returned list is not defined.
            HashSet<string> disiplineModelMap = new HashSet<string>();

            // Matching is a case-insensitive substring test, so "duct" matches both "Ducts" and
            // "Duct Fittings". An empty disciplineCategories makes Any false for every element,
            // giving an empty result.
            foreach (var item in elemsInBaseLevel.Where(w => disciplineCategories.Any(a => w.Category.Name.ToLower().Contains(a.ToLower()))))
            {
                var uniqueId = item.UniqueId;

                // The string added to the set is the ToString of whatever GetGuidFromUniqueId
                // returns, not the Revit UniqueId itself.
                var objectId = WelvoDorSystem.Instance.GetGuidFromUniqueId(uniqueId);


                disiplineModelMap.Add(objectId.ToString());

            }


            //Get Line Based Elements e.g Ducts
            IList<Element> lineBased = new FilteredElementCollector(document)
                .WherePasses(
                    new ElementParameterFilter(
                        new FilterElementIdRule(
                            new ParameterValueProvider(new ElementId(BuiltInParameter.RBS_START_LEVEL_PARAM)),
                            new FilterNumericEquals(),
                            baseLevel.Id)))
                .ToElements();


            // Same category test as the first pass, applied to elements whose start level
            // parameter equals the base level id.
            foreach (var item in lineBased.Where(w => disciplineCategories.Any(a => w.Category.Name.ToLower().Contains(a.ToLower()))))
            {
                var uniqueId = item.UniqueId;

                var objectId = WelvoDorSystem.Instance.GetGuidFromUniqueId(uniqueId);


                disiplineModelMap.Add(objectId.ToString());

            }

            //Get MEP Instances in Base Level
            IList<Element> mep = new FilteredElementCollector(document)
                .WherePasses(
                    new ElementParameterFilter(
                        new FilterElementIdRule(
                            new ParameterValueProvider(new ElementId(BuiltInParameter.FAMILY_LEVEL_PARAM)),
                            new FilterNumericEquals(),
                            baseLevel.Id)))
                .ToElements();

            // Third pass, for instances whose family level parameter equals the base level id.
            foreach (var item in mep.Where(w => disciplineCategories.Any(a => w.Category.Name.ToLower().Contains(a.ToLower()))))
            {
                var uniqueId = item.UniqueId;

                var objectId = WelvoDorSystem.Instance.GetGuidFromUniqueId(uniqueId);


                disiplineModelMap.Add(objectId.ToString());

            }
            

            // Copies the set into a new list.
            return disiplineModelMap.ToList();
        }
    }
}
