/*
 * Settings for the plugin's service endpoints, its OAuth client and its per-discipline element
 * categories, with the three feature flags defaulting to false.
 */
using System;
using System.Collections.Generic;

namespace CalvoNia.Config
{
    public class PluginConfig
    {
        public string UploadURL { get; set; }
        public string OrchestratorUploadURL { get; set; }
        public string ProjectsListURL { get; set; }
        public string RevitSheetsListURL { get; set; }
        public string AuthorizeURL { get; set; }
        public string EndSessionURL { get; set; }
        public string RedirectURL { get; set; }
        public string ClientId { get; set; }
        public string ResponseType { get; set; }
        public string Scope { get; set; }
        public List<Discipline> Disciplines { get; set; }

        public bool ShowBuildingOutlines { get; set; } = false;

        public List<string> BuildingOutlinesCategories { get; set; }

        public bool UseAsExternalPlugin { get; set; } = false;
        

        public bool DiscardModel { get; set; } = false;

        /// <summary>
        /// A linear search where the first case-sensitive name match wins, so asking for "mep" when
        /// the entry is "MEP" returns a new empty list. On a match the config's own list is
        /// returned, so changes made by the caller alter the config; a null Disciplines list or
        /// entry name throws.
        /// </summary>
        public List<string> GetElementCategoriesByDiscipline(string disciplineName)
        {
            foreach (Discipline disc in Disciplines)
            {
                if (disc.Name.Equals(disciplineName))
                {
                    return disc.ElementCategories;
                }
            }
            return new List<string>();
        }
    }
}
