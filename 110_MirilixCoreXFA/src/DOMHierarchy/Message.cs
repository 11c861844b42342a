/*
 * Models a message element whose children are text nodes; ChildrenClassTypes accepts only the text
 * type. Getters for the null, script and format messages prefer a lone unnamed text over the
 * matching named one, and fall back to an empty string. Setters update the first matching text
 * node or append a new one. Texts is rebuilt from the child nodes on every access, so each
 * property sees the current children. The element has no attributes of its own, so
 * ApplyXAttributes and the copy constructor add nothing to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
{
	internal class Message : XFANode
	{
		#region Constants & Delegates
		#endregion

		#region Variables - Public / Static
		public	const string	CONST_Message	= "message";
		#endregion

		#region Variables - Private/Protected
		private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
		{
			{ Text.CONST_Text, typeof(Text) },
		};
		#endregion

		#region Enums
		#endregion

		#region Properties
		public override	string	className				{	get	{	return CONST_Message;	}	}

		public override IReadOnlyDictionary<string, Type>	ChildrenClassTypes
		{
			get { return _childrenClassKeys; }
		}

		/// <summary>
		/// Re-queried through GetNodes each time, so a text appended by a setter shows up on the
		/// next read.
		/// </summary>
		public	List<Text>			Texts
		{
			get
			{
				return this.GetNodes(Text.CONST_Text).Cast<Text>().ToList();
			}
		}

		public	Text				NullTestText
		{
			get
			{
				// Takes the first text whose name matches; any later duplicates are ignored.
				return Texts.Where(t => t.name == Text.CONST_NullTest).FirstOrDefault();
			}
		}

		public	Text				ScriptTestText
		{
			get
			{
				return Texts.Where(t => t.name == Text.CONST_ScriptTest).FirstOrDefault();
			}
		}

		public	Text				FormatTestText
		{
			get
			{
				return Texts.Where(t => t.name == Text.CONST_FormatTest).FirstOrDefault();
			}
		}

		/// <summary>
		/// Non-null only when there is exactly one text and it has no name. Example: an unnamed
		/// text plus a named one gives null because the count is 2.
		/// </summary>
		public	Text				GeneralText
		{
			get
			{
				if (Texts.Count == 1 && string.IsNullOrEmpty(Texts[0].name))
				{
					return Texts[0];
				}

				return null;
			}
		}

		/// <summary>
		/// Example: a single unnamed text "Required" makes NullMessage, ScriptMessage and
		/// FormatMessage all return "Required". With an unnamed text and a null-test text, the
		/// named one is returned here instead.
		/// </summary>
		public	string				NullMessage
		{
			get
			{
				if (GeneralText != null)
					return GeneralText.PCData;
				
				if (NullTestText != null)
					return NullTestText.PCData;

				return string.Empty;
			}
			// Appends a new null-test text when none exists, whether or not other texts are
			// present. Otherwise it overwrites the PCData of the first existing one and drops the
			// prepared node.
			set
			{
				var text	= new Text(Text.CONST_NullTest)
				{
					PCData	= value,
				};

				if (Texts.Count == 0)
				{
					this.nodes.append(text);
				}
				else if (NullTestText == null)
				{
					this.nodes.append(text);
				}
				else
				{
					NullTestText.PCData	= value;
				}
			}
		}

		public	string				ScriptMessage
		{
			get
			{
				if (GeneralText != null)
					return GeneralText.PCData;
				
				if (ScriptTestText != null)
					return ScriptTestText.PCData;

				return string.Empty;
			}
			// Works like the NullMessage setter but for the script-test name.
			set
			{
				var text	= new Text(Text.CONST_ScriptTest)
				{
					PCData	= value,
				};

				if (Texts.Count == 0)
				{
					this.nodes.append(text);
				}
				else if (ScriptTestText == null)
				{
					this.nodes.append(text);
				}
				else
				{
					ScriptTestText.PCData	= value;
				}
			}
		}

		public	string				FormatMessage
		{
			get
			{
				if (GeneralText != null)
					return GeneralText.PCData;
				
				if (FormatTestText != null)
					return FormatTestText.PCData;

				return string.Empty;
			}
			// Works like the NullMessage setter but for the format-test name.
			set
			{
				var text	= new Text(Text.CONST_FormatTest)
				{
					PCData	= value,
				};

				if (Texts.Count == 0)
				{
					this.nodes.append(text);
				}
				else if (FormatTestText == null)
				{
					this.nodes.append(text);
				}
				else
				{
					FormatTestText.PCData	= value;
				}
			}
		}

		public	string				GeneralMessage
		{
			// Write-only. Reuses the first text with a null or empty name; if there is none, it
			// appends an unnamed text.
			set
			{
				var text	= new Text
				{
					PCData	= value,
				};

				var unnamedText	= Texts.FirstOrDefault(t => string.IsNullOrEmpty(t.name));
				if (unnamedText == null)
				{
					this.nodes.append(text);
				}
				else
				{
					unnamedText.PCData	= value;
				}
			}
		}
		#endregion

		#region Constructors & Destructors
		public Message()
			:	base()
		{	}

		public Message(XElement pElem)
			:	base(pElem)
		{
			this.ApplyXAttributes(pElem);
		}

		public Message(Message pTemplate)
			:	base(pTemplate)
		{

		}

		public override XFANode		Clone()
		{
			return new Message(this);
		}
		#endregion

		#region Methods.Static
		#endregion

		#region Methods.ForEach
		#endregion

		#region Methods.Recur
		#endregion

		#region Methods.Recur.Overrides
		#endregion

		#region Methods.Impl
		public override void	ApplyXAttributes(XElement pElem)
		{

		}
		#endregion

		#region Methods.Impl.Overrides
		#endregion
	}
}
