using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DradeZa;
using Mirilix.Core.Localization;

using DMSFilterFactory = Mirilix.Windows.DMS.IFilterFactory;
using DMSFilterBuilder = Mirilix.Windows.DMS.IFilterBuilder;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    /// <summary>
    /// Constructs a DMS filter
    /// May throw InvalidOperationException when AddFilter is given a malformed filter
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// IFilterBuilder filterBuilder = new FilterBuilder();
    /// filterBuilder.AddCategory("All files", "*.*");
    /// filterBuilder.AddCategory("Image files", "*.jpg");
    /// filterBuilder.AddCategory("Image files", "*.gif");
    /// string filter = filterBuilder.GetFilter();
    /// ]]>
    /// </example>
    public class FilterBuilder : DMSFilterBuilder, DMSFilterFactory
    {
        /// <summary>
        /// A queue keeps categories in the order they were added, which sets the order of the
        /// dialog entries.
        /// </summary>
        private readonly Queue<KeyValuePair<string, string>> m_oCategories;

        public FilterBuilder()
        {
            m_oCategories = new Queue<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Adds category to collection
        /// </summary>
        /// <param name="name">Category name</param>
        /// <param name="type">Category type (can either be category type or a wildcard string)</param>
        public void AddCategory(string name, string type)
        {
            var filter = new KeyValuePair<string, string>(name, type);
            m_oCategories.Enqueue(filter);
        }

        /// <summary>
        /// Takes pairs in the form "name|pattern|name|pattern"; an empty input or an odd number of
        /// parts throws.
        /// </summary>
        public void AddFilter(string filter)
        {
            // RemoveEmptyEntries drops empty parts, so "a||b" counts as two parts, not three.
            var filters = filter.Split(new string[] {"|"}, StringSplitOptions.RemoveEmptyEntries);

            if (!filters.Any() || ((filters.Length % 2) != 0))
            {
                throw new InvalidOperationException();
            }

            for (var i = 0; i < filters.Length; i += 2)
            {
                AddCategory(filters[i], filters[i+1]);
            }
        }

        /// <summary>
        /// Example: ("PDF", "*.pdf") then ("All", "*.*") gives "PDF|*.pdf|All|*.*"; with no
        /// categories it returns an empty string.
        /// </summary>
        public string GetFilter()
        {
            var sb = new StringBuilder();

            if (!m_oCategories.Any())
            {
                return sb.ToString();
            }

            var cat = m_oCategories.First();
            sb.Append(string.Format("{0}|{1}", cat.Key, cat.Value));

            foreach (var category in m_oCategories.Skip(1))
            {
                sb.Append("|");
                sb.Append(string.Format("{0}|{1}", category.Key, category.Value));
            }

            return sb.ToString();
        }
    }
}
