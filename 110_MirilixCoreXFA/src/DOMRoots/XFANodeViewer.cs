using System;
using System.Diagnostics;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMRoots
{
	/// <summary>
	/// This utility was built to possibly be used during development to pretty 
	/// print the XFA Node tree resulting from parsing an XDP.
	/// </summary>
	static class XFANodeViewer
	{
		public static void DrawXFANodeTree(XFANode node)
		{
#if DEBUG
			DrawXFANodeHelper(0, node);
#endif
		}

		private static void DrawXFANodeHelper(int indent, XFANode node)
		{
			WriteAttribute(indent, "name", node.name);
			WriteAttribute(indent, "use", node.use);
			WriteAttribute(indent, "usehref", node.usehref);
			WriteAttribute(indent, "id", node.id);

			if (node is Field)
			{
				Field fieldNode = node as Field;
				WriteAttribute(indent, "x", fieldNode.x.StringValue);
				WriteAttribute(indent, "w", fieldNode.w.StringValue);
			}

			foreach (XFANode child in node.ChildProperties)
			{
				NewLine(indent, ">");
				Write(child.className);
				DrawXFANodeHelper(indent + 1, child);
			}

			foreach (XFANode child in node.Children)
			{
				NewLine(indent, "+");
				Write(child.className);
				DrawXFANodeHelper(indent + 1, child);
			}
		}

		private static void WriteAttribute(int indent, string name, string attribute)
		{
			if (attribute != null)
			{
				NewLine(indent, ".");
				Write(name + " = " + attribute);
			}
		}

		private static void NewLine(int indent, string mark)
		{
			// Windows Console auto-indents after newlines made after char 74
			Write("\n");
			// so add indenters from indent instead
			for (int i = 0; i < indent; i++)
			{
				Write("   |");
			}
			Write("   " + mark);
		}

		private static void Write(string msg)
		{
			Debug.Write(msg);
		}
	}
}
