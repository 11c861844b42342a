/*
 * Holds formatter messages as a tree of WinForms nodes, each with a severity-like type that also
 * picks its icon index. When child messages are added in a batch, a parent's type is raised to
 * match Warning or Error children, so problems show at the higher levels. Error checks walk the
 * tree depth first, and two static methods print it as indented text, either whole or only its
 * error branches. Children gives a read-only snapshot of the child message nodes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using Mirilix.Properties;

namespace Mirilix.Framework.Dependencies
{
    /// <summary>
    /// Formatter messages Winforms tree node.
    /// </summary>
    public class FormatterMessage : TreeNode, IMessageItem
    {
        /// <summary>
        /// Backing field for MessageType. Set it through the property so ImageIndex stays in step;
        /// ToFormattedString reads the field directly.
        /// </summary>
        FormatterMessageType messageType;

        /// <summary>
        /// Creates new FormatterMessage instance.
        /// </summary>
        /// <param name="pFormatterMessageType">Formatter message type.</param>
        /// <param name="pMessage">Formatter message.</param>
        public FormatterMessage(FormatterMessageType pFormatterMessageType, string pMessage)
        {
            // Assigning through the private setter rather than the field also sets the node's icon
            // index for this type.
            MessageType = pFormatterMessageType;
            Text = pMessage;
        }

        /// <summary>
        /// Formatter message type property.
        /// </summary>
        public FormatterMessageType MessageType
        {
            get
            {
                return messageType;
            }
            private set
            {
                messageType = value;
                // Image indexes 0 to 4 follow the order Message, Warning, Error, Verified, Saved;
                // any other enum value leaves ImageIndex as it was.
                switch (messageType)
                {
                    case FormatterMessageType.Message:
                        this.ImageIndex = 0;
                        break;

                    case FormatterMessageType.Warning:
                        this.ImageIndex = 1;
                        break;

                    case FormatterMessageType.Error:
                        this.ImageIndex = 2;
                        break;

                    case FormatterMessageType.Verified:
                        this.ImageIndex = 3;
                        break;

                    case FormatterMessageType.Saved:
                        this.ImageIndex = 4;
                        break;
                }
            }
        }

        /// <summary>
        /// Adds child treenodes to this treenode.
        /// </summary>
        /// <param name="pMessages">List of formatted messages to add.</param>
        public void AddRange(List<IMessageItem> pMessages)
        {
            List<FormatterMessage> nodes = new List<FormatterMessage>(pMessages.Count);
            // Each item is cast to FormatterMessage, so an IMessageItem of any other type throws
            // InvalidCastException before any node is added.
            foreach (FormatterMessage message in pMessages)
            {
                nodes.Add(message);
                // Severity only rises: Message can become Warning or Error, Warning can become
                // Error, and Error, Verified and Saved parents are never changed. For example, a
                // Message parent given [Warning, Error] becomes Warning on the first item and
                // Error on the second. Only the listed items are checked, not their descendants.
                switch (MessageType)
                {
                    case FormatterMessageType.Message:
                        switch (message.MessageType)
                        {
                            case FormatterMessageType.Warning:
                                this.MessageType = FormatterMessageType.Warning;
                                break;

                            case FormatterMessageType.Error:
                                this.MessageType = FormatterMessageType.Error;
                                break;
                        }

                        break;

                    case FormatterMessageType.Warning:
                        switch (message.MessageType)
                        {
                            case FormatterMessageType.Error:
                                this.MessageType = FormatterMessageType.Error;
                                break;
                        }

                        break;

                    case FormatterMessageType.Error:
                        break;
                }
            }
            // All nodes are added in one call after the parent's type has been settled; an empty
            // list adds nothing and leaves the type unchanged.
            this.Nodes.AddRange(nodes.ToArray());
        }

        /// <summary>
        /// Checks the tree nodes for any Error message types.
        /// </summary>
        /// <returns>True for there are errors, False for there are no errors.</returns>
        public bool CheckForErrors()
        {
            // An Error node answers at once; otherwise the search goes depth first through
            // FormatterMessage children, stops at the first Error found, and skips other TreeNode
            // types.
            if (this.MessageType == FormatterMessageType.Error)
            {
                return true;
            }
            else
            {
                foreach (TreeNode node in this.Nodes)
                {
                    if (node is FormatterMessage)
                    {
                        if ((node as FormatterMessage).CheckForErrors())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tree node to a formatted string.
        /// </summary>
        /// <returns>Tree node to a formatted string.</returns>
        public string ToFormattedString()
        {
            // Labels come from resources as "label: text"; an undefined enum value yields an empty
            // string.
            switch (messageType)
            {
                case FormatterMessageType.Message:
                    return Resources.StrMessage + ": " + Text;

                case FormatterMessageType.Warning:
                    return Resources.StrWarning + ": " + Text;

                case FormatterMessageType.Error:
                    return Resources.StrError + ": " + Text;

                case FormatterMessageType.Verified:
                    return Resources.StrVerified + ": " + Text;

                case FormatterMessageType.Saved:
                    return Resources.StrSaved + ": " + Text;

                default:
                    return string.Empty;
            }
        }

        internal static string TreeToString(FormatterMessage pFormattedMessage, int pIndent)
        {
            StringBuilder builder = new StringBuilder();
            // Zero or negative indents add no spaces.
            if (pIndent > 0)
            {
                builder.Append(' ', pIndent);
            }
            builder.Append(pFormattedMessage.ToFormattedString());
            builder.Append('\n');

            if (pFormattedMessage.Nodes != null && pFormattedMessage.Nodes.Count > 0)
            {
                // Children are cast to FormatterMessage, and each level adds four spaces: a root
                // at 0 prints flush, its child at 4 spaces and a grandchild at 8.
                foreach (FormatterMessage child in pFormattedMessage.Nodes)
                {
                    builder.Append(TreeToString(child, pIndent + 4));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Converts all error nodes from a formatted message tree to a string.
        /// </summary>
        /// <param name="pFormattedMessage">Top level formatted message of the tree.</param>
        /// <param name="pIndent">Indent level to start with.</param>
        /// <returns>Error tree to string.</returns>
        public static string TreeErrorToString(FormatterMessage pFormattedMessage, int pIndent)
        {
            // A node that is not Error returns an empty string for its whole subtree, even if
            // deeper nodes are errors. Because AddRange raises a Message or Warning parent to
            // Error when a listed child is Error, the chain down to such a child is kept.
            if (pFormattedMessage.MessageType == FormatterMessageType.Error)
            {
                StringBuilder builder = new StringBuilder();
                if (pIndent > 0)
                {
                    builder.Append(' ', pIndent);
                }
                builder.Append(pFormattedMessage.ToFormattedString());
                builder.Append('\n');

                if (pFormattedMessage.Nodes != null && pFormattedMessage.Nodes.Count > 0)
                {
                    foreach (FormatterMessage child in pFormattedMessage.Nodes)
                    {
                        builder.Append(TreeErrorToString(child, pIndent + 4));
                    }
                }
                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the child messages of this message.
        /// </summary>
        public IReadOnlyList<IMessageItem> Children
        {
            get
            {
                // A new list is built on every call, so changing it does not change the tree;
                // nodes that are not IMessageItem are left out.
                List<IMessageItem> childMessages = new List<IMessageItem>();
                foreach (TreeNode node in this.Nodes)
                {
                    if (node is IMessageItem)
                    {
                        childMessages.Add(node as IMessageItem);
                    }
                }
                return childMessages;
            }
        }

        /// <summary>
        /// The explicit interface member forwards to TreeNode.Expand, so interface callers open
        /// this node in its tree view.
        /// </summary>
        void IMessageItem.Expand()
        {
            Expand();
        }
    }
}
