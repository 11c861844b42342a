/*
 * A named discipline and the element category names configured for it.
 */
using CalvoNia.Project;
using System.Collections.Generic;

namespace CalvoNia.Config
{
    public class Discipline
    {
        public string Name { get; set; }

        public List<string> ElementCategories { get; set; }
    }
}
