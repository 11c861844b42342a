/*
 * A message tree node with a type, read-only children, formatting and an error check.
 */
using System.Collections.Generic;

namespace DradeZa.Dependencies
{
	public interface IMessageItem
	{
		FormatterMessageType MessageType { get; }

		void AddRange(List<IMessageItem> pMessages);
		void Expand();

		string ToFormattedString();
		bool CheckForErrors();

		IReadOnlyList<IMessageItem> Children { get; }
	}
}
