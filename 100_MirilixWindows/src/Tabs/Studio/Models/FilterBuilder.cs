/*
 * Collects name and pattern pairs in insertion order and joins them into one pipe-separated filter
 * string, so each pair added with AddCategory or parsed by AddFilter appears as name|pattern in
 * GetFilter's output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class FilterBuilder : IFilterBuilder, IFilterFactory
	{
		private readonly Queue<KeyValuePair<string, string>>
			_filters = new Queue<KeyValuePair<string, string>>();

		public void AddCategory(string name, string type)
		{
			var category = new KeyValuePair<string, string>(name, type);
			_filters.Enqueue(category);
		}

		public void AddFilter(string filter)
		{
			// Empty segments are dropped, so "PDF||*.pdf" still gives two parts, but a string
			// holding two pairs such as "A|*.a|B|*.b" gives four parts and throws.
			var filterParts = filter.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
			if (filterParts.Count() != 2)
			{
				throw new InvalidOperationException();
			}
			AddCategory(filterParts[0], filterParts[1]);
		}

		public string GetFilter()
		{
			var builder = new StringBuilder();

			if (!_filters.Any())
			{
				return builder.ToString();
			}

			KeyValuePair<string, string> first = _filters.First();
			builder.Append(String.Format( "{0}|{1}", first.Key, first.Value));

			// Skip(1) with the leading "|" puts separators only between pairs, e.g.
			// ("PDF","*.pdf") then ("All","*.*") gives "PDF|*.pdf|All|*.*".
			foreach (var filter in _filters.Skip(1))
			{
				builder.Append("|");
				builder.Append(String.Format( "{0}|{1}", filter.Key, filter.Value));
			}
			return builder.ToString();
		}
	}
}
