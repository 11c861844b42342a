/*
 * A tree node that carries one formatter message and its type, where the type also picks the
 * node's icon. AddRange nests child messages and raises the parent's type to the most severe
 * child, so the parent's icon reflects the problems beneath it. CheckForErrors searches the
 * subtree for errors. The static helpers turn a subtree into indented text with a localized type
 * label on each line.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace DradeZa.ArchiveFormats
{
	public class FormatterMessage : TreeNode
	{
		private FormatterMessageType m_eMessageType;

		public FormatterMessageType MessageType
		{
			get
			{
				return m_eMessageType;
			}
			// Image indexes 0 to 4 point into the owning TreeView's ImageList in the order
			// Message, Warning, Error, Verified, Saved. Any other value leaves ImageIndex
			// unchanged.
			private set
			{
				m_eMessageType = value;
				switch (m_eMessageType)
				{
				case FormatterMessageType.Message:
					base.ImageIndex = 0;
					break;
				case FormatterMessageType.Warning:
					base.ImageIndex = 1;
					break;
				case FormatterMessageType.Error:
					base.ImageIndex = 2;
					break;
				case FormatterMessageType.Verified:
					base.ImageIndex = 3;
					break;
				case FormatterMessageType.Saved:
					base.ImageIndex = 4;
					break;
				}
			}
		}

		public FormatterMessage(FormatterMessageType pFormatterMessageType, string pMessage)
		{
			MessageType = pFormatterMessageType;
			base.Text = pMessage;
		}

		public void AddRange(List<FormatterMessage> pMessages)
		{
			foreach (FormatterMessage item in pMessages)
			{
				// The type only ever moves upward: Message becomes Warning or Error, and Warning
				// becomes Error, while Error, Verified and Saved parents never change. Example: a
				// Message parent given a Warning child and then an Error child ends as Error.
				switch (MessageType)
				{
				case FormatterMessageType.Message:
					switch (item.MessageType)
					{
					case FormatterMessageType.Warning:
						MessageType = FormatterMessageType.Warning;
						break;
					case FormatterMessageType.Error:
						MessageType = FormatterMessageType.Error;
						break;
					}
					break;
				case FormatterMessageType.Warning:
					if (item.MessageType == FormatterMessageType.Error)
					{
						MessageType = FormatterMessageType.Error;
					}
					break;
				}
			}
			// Children are added only after the type is settled, and in list order.
			base.Nodes.AddRange(pMessages.ToArray());
		}

		/// <summary>
		/// Returns true as soon as this node or any FormatterMessage descendant has type
		/// Error. Child nodes of other TreeNode types are skipped.
		/// </summary>
		public bool CheckForErrors()
		{
			if (MessageType == FormatterMessageType.Error)
			{
				return true;
			}
			foreach (TreeNode node in base.Nodes)
			{
				if (node is FormatterMessage && (node as FormatterMessage).CheckForErrors())
				{
					return true;
				}
			}
			return false;
		}

		public string ToFormattedString()
		{
			// Prefixes the text with a localized label for the type. An unknown type yields an
			// empty string.
			switch (m_eMessageType)
			{
			case FormatterMessageType.Message:
				return global::Mirilix.Properties.Resources.StrMessage + ": " + base.Text;
			case FormatterMessageType.Warning:
				return global::Mirilix.Properties.Resources.StrWaring + ": " + base.Text;
			case FormatterMessageType.Error:
				return global::Mirilix.Properties.Resources.StrError + ": " + base.Text;
			case FormatterMessageType.Verified:
				return global::Mirilix.Properties.Resources.StrVerified + ": " + base.Text;
			case FormatterMessageType.Saved:
				return global::Mirilix.Properties.Resources.StrSaved + ": " + base.Text;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Each nesting level adds four spaces, and every line ends in a line feed. Example: a root
		/// at indent 0 with one child yields two lines, with the child indented by 4.
		/// </summary>
		internal static string ToIndentedString(FormatterMessage pMessage, int pIndent)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (pIndent > 0)
			{
				stringBuilder.Append(' ', pIndent);
			}
			stringBuilder.Append(pMessage.ToFormattedString());
			stringBuilder.Append('\n');
			if (pMessage.Nodes != null && pMessage.Nodes.Count > 0)
			{
				foreach (FormatterMessage node in pMessage.Nodes)
				{
					stringBuilder.Append(ToIndentedString(node, pIndent + 4));
				}
			}
			return stringBuilder.ToString();
		}

		internal static string ToIndentedMessageString(FormatterMessage pMessage, int pIndent)
		{
			// Only Message-type nodes are printed. Any other node returns an empty string, and its
			// whole subtree is dropped, including Message children under it.
			if (pMessage.MessageType == FormatterMessageType.Message)
			{
				StringBuilder stringBuilder = new StringBuilder();
				if (pIndent > 0)
				{
					stringBuilder.Append(' ', pIndent);
				}
				stringBuilder.Append(pMessage.ToFormattedString());
				stringBuilder.Append('\n');
				if (pMessage.Nodes != null && pMessage.Nodes.Count > 0)
				{
					foreach (FormatterMessage node in pMessage.Nodes)
					{
						stringBuilder.Append(ToIndentedMessageString(node, pIndent + 4));
					}
				}
				return stringBuilder.ToString();
			}
			return string.Empty;
		}
	}
}
