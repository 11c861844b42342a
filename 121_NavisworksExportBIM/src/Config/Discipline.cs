/*
 * Names one discipline and its element categories; PluginConfig matches disciplines by exact name.
 */
using System.Collections.Generic;

namespace NavisworksExportBIM.Config
{
    public class Discipline
    {
        public string Name { get; set; }
        public List<string> ElementCategories { get; set; }
    }
}
