using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Mirilix.Redline.Properties;
using DradeZa;
using DradeZa.Util;
using DradeZa.Commands;

namespace Mirilix.Redline.Dialogs.DocumentPropertyControls
{
	public partial class DocumentPropertiesControlMetadata : UserControl
	{
		private Document document;

		public DocumentPropertiesControlMetadata()
		{
			InitializeComponent();
		}

		public Document Document
		{
			get { return document; }
			set
			{
				// The field is assigned before parsing, so the getter returns the new document
				// even when its metadata fails to parse.
				document = value;

				if (value != null)
				{
					try
					{
						treeViewMetadata.Nodes.Clear();
						string metadata = value.Metadata;
						// Null or empty metadata leaves the tree empty.
						if (metadata != null && metadata.Length > 0)
						{
							// parse the metadata

							RDFParser parser = new RDFParser(metadata);
							// Any syntax error surfaces as an exception here and is swallowed by
							// the catch below, leaving the tree empty.
							RDFMainNode mainNode = parser.ParseDom();

							// populate the treeview

							// A blank root is added first so the recursion can fill it in place;
							// it becomes the outermost element, with processing instructions left
							// out.
							treeViewMetadata.Nodes.Add(new TreeNode());
							RecursivePopulateTreeView(mainNode.MainRDFNode, treeViewMetadata.Nodes[0]);
							treeViewMetadata.ExpandAll();
						} 
					}
					catch (Exception ex)
					{
						PDFUtil.Report.MsgSilent("DocumentPropertiesMetadata", ex.Message);
					}
				}
			}
		}

		/// <summary>
		/// Builds one tree node per element: the text is "name" or "name = body", each attribute
		/// becomes a leaf "key = value" ahead of the child elements, and recursion depth follows
		/// the element nesting.
		/// </summary>
		private void RecursivePopulateTreeView(RDFNode node, TreeNode treeNode)
		{
			treeNode.Text = node.Name;
			if (node.Text != null && node.Text.Length > 0)
			{
				treeNode.Text += " = " + node.Text;
			}

			foreach (KeyValuePair<string, string> item in node.Attributes)
			{
				treeNode.Nodes.Add( item.Key + " = " + item.Value );
			}

			foreach (RDFNode child in node.Children)
			{
				TreeNode childTreeNode = new TreeNode();
				RecursivePopulateTreeView(child, childTreeNode);
				treeNode.Nodes.Add(childTreeNode);
			}
		}

		public void ApplyChanges()
		{

		}

		private TreeView treeViewMetadata;
		private Label labelCopyrightStatus;
		private Label labelCopyrightNotice;
		private Label labelCopyrightInfoUrl;
		private ComboBox comboBoxCopyrightStatus;
		private TextBox textBoxCopyrightNotice;
		private TextBox textBoxCopyrightInfoUrl;
		private ToolTip toolTipFillColor;

		#region RDF xml classes
		internal class RDFNode
		{
			/// <summary>
			/// Name and text store start and end offsets into m_sData, while each attribute stores
			/// start and length pairs; Name and Text subtract, Attributes do not.
			/// </summary>
			protected int[] m_iNameIndex = new int[] {0, 0};		// string data indexes for the name
			protected int[] m_iTextIndex = new int[] {0, 0};		// string data indexes for the text value
			protected List<int[]> m_oAttributes = new List<int[]>();	// list of pairs of arrays of string data indexes for the attributes
			/// <summary>
			/// Holds start and length, not start and end, so ToString passes the second value
			/// straight to Substring.
			/// </summary>
			protected int[] m_iArrayIndex = new int[] { 0, 0 };	// string data indexes for the start and end of this node
			protected List<RDFNode> m_oChildren;			// child nodes
			protected RDFNode m_oParent = null;						// parent node
			/// <summary>
			/// Every node shares its parent's source string, so all offsets index the same text.
			/// </summary>
			protected string m_sData = null;							// node data

			/// <summary>
			/// Leaves m_oChildren null; only RDFMainNode uses this and it never has children added.
			/// </summary>
			protected RDFNode() { }

			public RDFNode(RDFNode parent)
			{
				m_oParent = parent;
				m_sData = parent.m_sData;
				m_oChildren = new List<RDFNode>();
			}

			public override string ToString()
			{
				return m_sData.Substring(m_iArrayIndex[0], m_iArrayIndex[1]);
			}

			#region Properties
			public int Start { 
				get { return m_iArrayIndex[0]; }
				set { m_iArrayIndex[0] = value; }
			}

			public int Length {
				get { return m_iArrayIndex[1]; }
				set { m_iArrayIndex[1] = value; }
			}

			public List<RDFNode> Children
			{
				get { return m_oChildren; }
			}

			public string Name
			{
				// With no name set both offsets stay 0, so this yields an empty string rather than
				// failing.
				get { return m_sData.Substring(m_iNameIndex[0], m_iNameIndex[1] - m_iNameIndex[0] ); }
			}

			public string Text
			{
				// Nodes without body text give an empty string, which the tree treats as "no
				// value".
				get { return m_sData.Substring(m_iTextIndex[0], m_iTextIndex[1] - m_iTextIndex[0]); }
			}

			public List<KeyValuePair<string, string>> Attributes
			{
				get 
				{
					List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string,string>>();
					for (int i = 0; i < m_oAttributes.Count; i++)
					{
						// Quoted values keep their quote characters, because the quote token
						// includes them.
						string key = m_sData.Substring(m_oAttributes[i][0], m_oAttributes[i][1]); 
						string value = m_sData.Substring(m_oAttributes[i][2], m_oAttributes[i][3]);
						KeyValuePair<string, string> pair = new KeyValuePair<string,string>(key, value);
						attributes.Add(pair);
					}
					return attributes;
				}
			}
			#endregion

			#region Methods called by the parser
			internal void SetName(RDFToken name)
			{
				m_iNameIndex[0] = name.StartIndex;
				m_iNameIndex[1] = name.EndIndex;
			}

			internal void SetText(int start, int end)
			{
				m_iTextIndex[0] = start;
				m_iTextIndex[1] = end;
			}

			internal void SetAttribute(RDFToken name, RDFToken value)
			{
				// Converts the tokens' end offsets to lengths, e.g. a name at 10..15 is stored as
				// 10, 5.
				m_oAttributes.Add(new int[]{name.StartIndex, name.EndIndex - name.StartIndex, value.StartIndex, value.EndIndex - value.StartIndex});
			}
			#endregion
		}

		internal class RDFMainNode : RDFNode
		{
			protected List<RDFNode> m_oProperties;
			private RDFNode m_oMainRDFNode;
		
			public RDFMainNode(string data) : base()
			{
				m_sData = data;
				m_oProperties = new List<RDFNode>();
			}

			public List<RDFNode> Properties
			{
				get { return m_oProperties; }
			}

			public RDFNode MainRDFNode
			{
				get { return m_oMainRDFNode; }
				set { m_oMainRDFNode = value; }
			}
		}

		internal enum RDFTokenType 
		{
			none = 0,
			lessThan=1,					// '<'
			greaterThan=2,				// '>'
			lessThanQuestion=3,			// '<?'
			greaterThanQuestion=4,		// '?>'
			lessThanSlash=5,			// '</'
			greaterThanSlash=6,			// '/>'
			quote=7,					// ' or "
			/// <summary>
			/// Tokens are produced only for the kinds listed in the tokenizer table;
			/// lessThanQuestion through eof are matched by the parser against these values.
			/// </summary>
			whiteSpace=8,				// [ \n\r\t]+
			id=9,						// [^{whitespace}<>=/]+ or a lone /
			equals=10,					// '='
			eof=11						// end of input
		}

		internal struct RDFToken
		{
			public RDFTokenType type;
			public string SourceString;
			public int StartIndex;
			public int EndIndex;
			public int Length {
				get { return EndIndex - StartIndex; }
			}	

			public override string ToString()
			{
				return this.SourceString.Substring(this.StartIndex, this.Length);
			}
		}	// end tokenStruct class

		internal class RDFParserException : Exception
		{
			public RDFParserException(string msg) : base(msg)
			{
			}

			public RDFParserException(RDFTokenType type, RDFToken token) :
				base(string.Format(Resources.RDFParserExceptionMessage, type.ToString(), token.type))
			{
			}
		}

		#region Parser class
		internal class RDFParser
		{
			private RDFTokenizer m_oTokenizer;		// the tokenizer that will see each token
			private RDFToken m_oNextToken;			// the next token to be processed

			public RDFParser(string data)
			{
				m_oTokenizer = new RDFTokenizer(data);
				// Primes the one-token lookahead; after this m_oNextToken always holds the token
				// not yet consumed.
				NextToken();
			}

			private RDFToken NextToken()
			{
				RDFToken result = m_oNextToken;
				m_oNextToken = m_oTokenizer.NextToken();
				return result;
			}

			/// <summary>
			/// Returns whether the next token is of the specified type. Move over whitespace
			/// </summary>
			/// <param name="match">The type to match</param>
			/// <returns>true if there is a match</returns>
			private bool Match(RDFTokenType match)
			{
				// Skips at most one whitespace token, which is enough because the whitespace
				// pattern swallows a whole run.
				if (m_oNextToken.type != match)
				{
					if (m_oNextToken.type == DocumentPropertiesControlMetadata.RDFTokenType.whiteSpace)
					{
						NextToken();
					}
				}
				return (m_oNextToken.type == match);
			}

			private RDFToken Eat(RDFTokenType match)
			{
				if (!Match(match))
				{
					throw new RDFParserException(match, m_oNextToken);
				}
				return NextToken();
			}

			#region Entry point
			public RDFMainNode ParseDom()
			{
				RDFMainNode mainNode = new RDFMainNode(m_oTokenizer.Data);

				//	<?xpacket begin='x' ... ?>
				while (this.Match(RDFTokenType.lessThanQuestion))  // <?
				{
					// Leading processing instructions are collected as properties; they never
					// appear in the tree.
					mainNode.Properties.Add(this.Property(mainNode));
				}

				mainNode.MainRDFNode = Element(mainNode);

				// <?xpacket end="w"? >
				while (this.Match(RDFTokenType.lessThanQuestion))	// <?
				{
					mainNode.Properties.Add(this.Property(mainNode));
				}

				return mainNode;
			}
			#endregion

			#region RDF Xml parser
			/// <summary>
			///  <?xpacket begin='x' id='W5M0MpCehiHzreSzNTczkc9d'?>
			///	<?adobe-xap-filters esc="CR"?>
			/// </summary>
			/// <returns></returns>
			private RDFNode Property(RDFNode parent)
			{
				RDFNode result = new RDFNode(parent);

				// '<?'
				result.Start = Eat(RDFTokenType.lessThanQuestion).StartIndex;

				// xpacket
				result.SetName(Eat(RDFTokenType.id));

				while (Match(RDFTokenType.id))
				{
					// begin
					RDFToken name = Eat(RDFTokenType.id);
					// '='
					Eat(RDFTokenType.equals);

					// w5M0MpCehiHzreSzNTczkc9d
					RDFToken value;
					if (Match(RDFTokenType.quote))
					{
						value = Eat(RDFTokenType.quote);
					}
					else 
					{
						value = Eat(RDFTokenType.id);
					}

					result.SetAttribute(name, value);
				}

				if (Match(RDFTokenType.greaterThan))
				{
					// Both '>' and '?>' are accepted as the end; if neither follows, Length is
					// left at 0.
					result.Length = Eat(RDFTokenType.greaterThan).EndIndex - result.Start;
				}
				else if (Match(RDFTokenType.greaterThanQuestion))
				{
					result.Length = Eat(RDFTokenType.greaterThanQuestion).EndIndex - result.Start;
				}

				return result;
			}

			/// <summary>
			/// see
			/// http://www.w3.org/TR/rdf-syntax/
			/// </summary>
			private RDFNode Element(RDFNode parent)
			{
				RDFNode result = new RDFNode(parent);

				// <
				result.Start = Eat(RDFTokenType.lessThan).StartIndex;

				// id
				result.SetName(Eat(RDFTokenType.id));

				while (Match(RDFTokenType.id))
				{
					// rdf:about
					RDFToken name = Eat(RDFTokenType.id);
					// =
					Eat(RDFTokenType.equals);
					// "uri"
					RDFToken value = Eat(RDFTokenType.quote);

					result.SetAttribute(name, value);

				}

				if (Match(RDFTokenType.greaterThan))
				{
					// '>'
					Eat(RDFTokenType.greaterThan);
					
					// Body text is any run of id, quote and whitespace tokens, so it ends at the first
					// '<' or '='.
					if (Match(RDFTokenType.id) || Match(RDFTokenType.quote) || Match(RDFTokenType.whiteSpace))
					{
						// body
						// store the indexes of the body text
						// then skip over body
						int textStart = m_oNextToken.StartIndex;
						int textEnd = m_oNextToken.EndIndex;

						NextToken();
						
						while(Match(RDFTokenType.id) || Match(RDFTokenType.quote) || Match(RDFTokenType.whiteSpace))
						{
							textEnd = NextToken().EndIndex;
						}

						result.SetText(textStart, textEnd);
					}

					// Runs until a closing tag; at end of input Element fails on the missing '<'
					// and throws instead of looping.
					while (!Match(RDFTokenType.lessThanSlash))
					{
						result.Children.Add(Element(result));
					}

					// </
					Eat(RDFTokenType.lessThanSlash);
					// id (nodetype)
					RDFToken nodeName = Eat(RDFTokenType.id);
					// Closing names must match the opening name exactly, or parsing stops with an
					// exception.
					if (result.Name != nodeName.ToString())
					{
						throw new RDFParserException(String.Format(Resources.RDFParserNodeClosingExceptionMessage, nodeName.ToString(), result.Name));
					}

					// >
					Eat(RDFTokenType.greaterThan);
				}
				else
				{
					// />
					Eat(RDFTokenType.greaterThanSlash);
				}
				
				return result;
			}

			#endregion
		}

		#endregion

		#region Tokenizer Class
		internal class RDFTokenizer
		{
			// these regular expressions must be in the order of preference and filtering
			// so that the tokenizing algorithm selects the appropriate tokens
			//															<?	?>	</	/>	=	>	<	"' <tab>\n\r	[^<>/=' <tab>\n\r]*
			private static Regex regexQuote			= new Regex(@"'[^']*'|""[^""]*""", RegexOptions.Compiled);
			private static Regex regexWhiteSpace	= new Regex(@"[ \n\r\t]+", RegexOptions.Compiled);
			private static Regex regexStart			= new Regex(@"<\?", RegexOptions.Compiled);
			private static Regex regexEnd			= new Regex(@"\?>", RegexOptions.Compiled);
			private static Regex regexEndAlt		= new Regex(@"/>", RegexOptions.Compiled);
			private static Regex regexSlashGt		= new Regex(@"</", RegexOptions.Compiled);
			private static Regex regexGt			= new Regex(@">", RegexOptions.Compiled);
			private static Regex regexLt			= new Regex(@"<", RegexOptions.Compiled);
			private static Regex regexEquals		= new Regex(@"=", RegexOptions.Compiled);
			private static Regex regexID			= new Regex(@"[^ =\r\n\t<>/]+|/", RegexOptions.Compiled);
		
			// this is filled in from the code above
			private static RDFTokenType[] tokenKinds;

			// this is also filled in
			private static Regex[] regexMatchKind;

			// instance variables
			private string m_sData;						// the input
			private int m_iIndex;						// where we are currently at in the input
		
			// to prevent constructing without arguments
			private RDFTokenizer() { }

			internal RDFTokenizer(string input) :  base()
			{
				this.m_sData = input;
				this.m_iIndex = 0;
			}

			static RDFTokenizer() 
			{
				// Order matters: the first pattern matching at the current index wins, so "<?" and
				// "</" are tested before "<", and "?>" and "/>" before ">". This array and
				// tokenKinds must stay index-aligned.
				regexMatchKind = new Regex[] {regexQuote, regexWhiteSpace, regexStart, regexEnd, regexSlashGt, regexEndAlt, regexGt, regexLt, regexEquals, regexID};
				tokenKinds = new RDFTokenType[] {RDFTokenType.quote, RDFTokenType.whiteSpace, RDFTokenType.lessThanQuestion, RDFTokenType.greaterThanQuestion, RDFTokenType.lessThanSlash, RDFTokenType.greaterThanSlash, RDFTokenType.greaterThan, RDFTokenType.lessThan, RDFTokenType.equals, RDFTokenType.id};
			}

			/// <summary>
			/// Retrieves the next available token
			/// </summary>
			/// <returns></returns>
			internal RDFToken NextToken() 
			{
				RDFToken result = new RDFToken();
				result.StartIndex = this.m_iIndex;
				result.SourceString = this.m_sData;

				if (m_sData.Length != this.m_iIndex) 
				{
					// there are still characters left to see
					for (int i = 0; i < regexMatchKind.Length; i++) 
					{
						// go through the regular expressions in order looking self
						// those specially formed to return only possible results
						Regex reg = (Regex)regexMatchKind[i];
						if (reg.IsMatch(this.m_sData, this.m_iIndex)) 
						{
							Match m = (Match)reg.Match(this.m_sData, this.m_iIndex);
							// IsMatch searches from the index onward, so a match found further
							// along is rejected here.
							if (m.Captures[0].Index == this.m_iIndex) 
							{
								// got a winner
								result.EndIndex = m.Index +m.Length;
								this.m_iIndex += m.Length;
								result.type = tokenKinds[i];
								break;
							}
						}
					}
				} 
				else 
				{
					// At the end of the input every further call returns eof with an empty span.
					result.type = RDFTokenType.eof;
				}

				return result;
			}

			public string Data
			{
				get { return m_sData; }
			}
		}	// end of tokenizerClass
		#endregion
		#endregion
	}
}
