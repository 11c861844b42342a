using Mirilix.Core.XFA.Common;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Mirilix.Core.XFA.SOM
{
    /// <summary>
    /// Class XFAExpression This class is an implementation of an XFA Expression. It aims at representing any
    /// valid expression that can either be used directly with the XFASOMObject trying to extract its value (like
    /// when there is no valid match, for instance a property does not exist), either to retrieve matches from the
    /// Form Document.
    /// </summary>
    [DebuggerDisplay("Canonical Form = {CanonicalExpression}")]
    public partial class SOMExpression : ISOMExpression
    {
        #region Fields

        private IList<SOMExpressionPart> expressionParts = new List<SOMExpressionPart>();

        #endregion

        #region Constructors

        /// <summary>
        /// If the expression part's are not feeded. Pase the expression and get the
        /// needed information out of the whole expression.
        /// </summary>
        /// <param name="rawExpressionText"></param>
        public SOMExpression(string rawExpressionText)
        {
            // Rejects null, empty and whitespace-only text, so an empty path can never be parsed.
            if (String.IsNullOrWhiteSpace(rawExpressionText))
            {
                throw new ArgumentNullException();
            }

            this.Parse(rawExpressionText);
            return;
        }

        public SOMExpression(SOMExpression sourceExpression)
        {
            if (sourceExpression == null)
            {
                throw new ArgumentNullException();
            }

            // Parts are copied one by one into a fresh list, so appending to the copy leaves the
            // source's list untouched; the part objects themselves are shared.
            this.RootNode = sourceExpression.RootNode;
            this.BodyExpressionText = sourceExpression.BodyExpressionText;
            this.RawExpressionText = sourceExpression.RawExpressionText;

            if (sourceExpression.ExpressionParts != null)
            {
                this.expressionParts = new List<SOMExpressionPart>();
                foreach (SOMExpressionPart expressionPart in sourceExpression.ExpressionParts)
                {
                    this.expressionParts.Add(expressionPart);
                }
            }

            return;
        }

        /// <summary>
        /// XFA 3.3 SOM expression constructor. This constructors should be used when we are adding a new node to an
        /// existing expression.
        /// </summary>
        /// <param name="expressionParts">The expression parts.</param>
        public SOMExpression(IEnumerable<SOMExpressionPart> expressionParts)
        {
            if (expressionParts == null)
            {
                throw new ArgumentNullException();
            }

            StringBuilder sb = new StringBuilder();

            foreach (SOMExpressionPart expressionPart in expressionParts)
            {
                // Each part is joined with a trailing dot, and Parse trims that final dot; for
                // parts "a" and "b" the text becomes "a.b." and then "a.b".
                sb.Append (String.Concat (expressionPart, "."));
            }

            // An empty sequence yields an empty string and is rejected here.
            if (String.IsNullOrWhiteSpace (sb.ToString()))
            {
                throw new ArgumentNullException();
            }

            this.Parse (sb.ToString());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SOMExpression" /> class.
        /// </summary>
        /// <param name="rootNode">Root node.</param>
        /// <param name="expressionParts">Expression parts.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <see cref="ArgumentNullException"/>
        public SOMExpression(SOMRootNode rootNode, IEnumerable<SOMExpressionPart> expressionParts)
        {
            if (expressionParts == null)
            {
                throw new ArgumentNullException();
            }

            // The root is written in its short form, for example Data gives "$data", and the parts
            // follow after dots. A root with no entry in the map, such as None, throws from the
            // dictionary lookup.
            StringBuilder sb = new StringBuilder (SOMRootPaths.RootNodes2RootNodesText[rootNode]);

            foreach (SOMExpressionPart expressionPart in expressionParts)
            {
                sb.Append (String.Format (".{0}", expressionPart.PartFullName));
            }

            // The root text is never empty, so this check cannot fail once the lookup has
            // succeeded.
            if (String.IsNullOrWhiteSpace(sb.ToString()))
            {
                throw new ArgumentNullException();
            }

            this.Parse (sb.ToString());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SOMExpression" /> class.
        /// </summary>
        /// <param name="rootNode">Root node.</param>
        /// <param name="expressionParts">Expression parts.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <see cref="ArgumentNullException"/>
        /// <exception cref="InvalidOperationException"/>
        /// <see cref="InvalidOperationException"/>
        public SOMExpression(SOMRootNode rootNode, string expressionParts)
        {
            if (expressionParts == null)
            {
                throw new ArgumentNullException();
            }

            // The text is parsed once on its own only to prove it carries no root; a rooted text
            // would otherwise give a path with two roots.
            SOMExpression tempExpression = new SOMExpression (expressionParts);

            if (tempExpression.IsRootedPath)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sb = new StringBuilder (SOMRootPaths.RootNodes2RootNodesText[rootNode]);
            // The raw text is appended unchanged, so "a.b" under Form gives "$form.a.b".
            sb.Append (String.Format (".{0}", expressionParts));

            if (String.IsNullOrWhiteSpace (sb.ToString()))
            {
                throw new ArgumentNullException();
            }

            this.Parse (sb.ToString());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression LayoutRootNodeName
        {
            get
            {
                // This one is not prefixed with "xfa" and does not begin with any known root text,
                // so it parses as a relative path.
                return new SOMExpression ("layout");
            }
        }

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression ConfigurationRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.configuration");
            }
        }

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression DataRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.datasets.data");
            }
        }

        /// <summary>
        /// Gets the source set root node name.
        /// </summary>
        /// <value>
        /// The source set root node name.
        /// </value>
        public static SOMExpression SourceSetRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.sourceSet");
            }
        }

        /// <summary>
        /// Gets the locale set root node name.
        /// </summary>
        /// <value>
        /// The locale set root node name.
        /// </value>
        public static SOMExpression LocaleSetRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.localeSet");
            }
        }

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression EventRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.event");
            }
        }

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression FormRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.form");
            }
        }

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression RootNodeName
        {
            get
            {
                return new SOMExpression ("xfa");
            }
        }

        /// <summary>
        /// Gets the root node text.
        /// </summary>
        /// <value>
        /// The root node text.
        /// </value>
        public static SOMExpression TemplateRootNodeName
        {
            get
            {
                return new SOMExpression ("xfa.template");
            }
        }

        /// <summary>
        /// Gets the body expression text.
        /// </summary>
        /// <value>
        /// The body expression text.
        /// </value>
        public string BodyExpressionText
        {
      get; private set;
        }

        /// <summary>
        /// Gets the expression parts.
        /// </summary>
        /// <value>
        /// The expression parts.
        /// </value>
        public IReadOnlyList<SOMExpressionPart> ExpressionParts
        {
      // Returns the backing list itself as a read-only view; callers can still see later changes
      // made through this instance.
      get { return this.expressionParts as IReadOnlyList<SOMExpressionPart>; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a ""this"" path.
        /// </summary>
        /// <value><c>true</c> if instance is a ""this"" path; otherwise, <c>false</c>.</value>
        public bool Is_This_Path
        {
            get
            {
                SOMExpressionPart firstPart = ExpressionParts.FirstOrDefault();
                return firstPart != null && firstPart.IsThisPart;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is not _ this path.
        /// </summary>
        /// <value><c>true</c> if this instance is not _ this path; otherwise, <c>false</c>.</value>
        public bool IsNot_This_Path
        {
            get
            {
                return !this.Is_This_Path;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is not qualified.
        /// </summary>
        /// <value>true</value>
        /// <c>false</c>
        public bool IsNotQualified
        {
            get
            {
                return !this.IsQualified;
            }
        }

        /// <summary>
        /// Determines whether this instance is qualified.
        /// </summary>
        /// <returns>
        ///         <c>true</c> if "this" instance is qualified; otherwise, <c>false</c>.
        /// </returns>
        public bool IsQualified
        {
            get
            {
                // The first character is read without a length check; Parse trims trailing dots,
                // so a raw text made only of dots reaches here empty and this indexing throws.
                return RawExpressionText[0] == '$' || RawExpressionText[0] == '!' ||
                       RawExpressionText == "xfa" || RawExpressionText.StartsWith ("xfa.") ||
                       RawExpressionText == "this" || RawExpressionText.StartsWith ("this");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is rooted path.
        /// </summary>
        /// <value><c>true</c> if this is a Relative instance path; otherwise, <c>false</c>.</value>
        public bool IsRelativePath
        {
            get { return !this.IsRootedPath; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is rooted path.
        /// </summary>
        /// <value><c>true</c> if this is rooted instance path; otherwise, <c>false</c>.</value>
        public bool IsRootedPath
        {
            // Set by Parse from the first root text that is a prefix of the raw text.
            get { return RootNode != SOMRootNode.None; }
        }

        /// <summary>
        /// Gets a value indicating whether this expression matches a known Root node name.
        /// </summary>
        /// <value>
        ///         <c>true</c> if this expression is root path; otherwise, <c>false</c>.
        /// </value>
        public bool IsRootPath
        {
            get
            {
                // Each comparison builds a new expression and compares canonical text, so "$form"
                // and "xfa.form" are both root paths.
                return this == RootNodeName || this == DataRootNodeName || this == ConfigurationRootNodeName
                       || this == TemplateRootNodeName || this == FormRootNodeName || this == EventRootNodeName;
            }
        }

        /// <summary>
        /// Gets the last part.
        /// </summary>
        /// <value>The last part.</value>
        public SOMExpressionPart LastPart
        {
            get { return ExpressionParts == null ? null : ExpressionParts.LastOrDefault(); }
        }

        IReadOnlyList<ISOMExpressionPart> ISOMExpression.ExpressionParts => ExpressionParts;
        ISOMExpressionPart ISOMExpression.LastPart => LastPart;

        /// <summary>
        /// Gets the raw expression text.
        /// </summary>
        /// <value>The raw expression text.</value>
        public string RawExpressionText
        {
            get; private set;
        }

        /// <summary>
        /// Gets the root node.
        /// </summary>
        /// <value>
        /// The root node.
        /// </value>
        public SOMRootNode RootNode { get; private set; }

    internal string CanonicalExpressionNoIndices
    {
      get
      {
        // The parts begin with the root written in full, so $data and xfa.datasets.data give the
        // same prefix. Only single names are written, so indices are dropped; "$form.a[2].b" gives
        // "xfa.form.a.b".
        return String.Join (".", ExpressionParts.Select (item => item.PartSingleName));
      }
    }

    /// <summary>
    /// Gets the canonical expression.
    /// </summary>
    /// <returns>
    /// returns the canonical version of the SOM expression.
    /// Unindexed elemnets are converted to indexed ones. So that 'books.book' becomes 'books[0].book[0]'.
    /// Shortened-root-node-texts are converted to full root text. example: '$' becomes 'xfa.'
    /// </returns>
    internal string CanonicalExpression
    {
      get
      {
        var canonicalExpression = RawExpressionText;

        // Dictionary order decides which root text matches first; a short text such as "xfa" would
        // also match longer roots that start with it.
        foreach (KeyValuePair<string, SOMRootNode> rootNodeKvp in SOMRootPaths.RootNodesText2RootNodes)
        {
          if (canonicalExpression.StartsWith (rootNodeKvp.Key))
          {
            // A long-form root text is not in the expansion map, so the raw text is kept as it is.
            if (!SOMRootPaths.ShortRootNodeText2ExpandedRootNodeText.ContainsKey (rootNodeKvp.Key)) break;

            canonicalExpression = SOMRootPaths.ShortRootNodeText2ExpandedRootNodeText[rootNodeKvp.Key]
              + this.BodyExpressionText;
            break;
          }
        }

        // Every "[0]" is removed, so "a[0].b" and "a.b" have the same canonical text.
        canonicalExpression = canonicalExpression.Replace ("[0]", string.Empty);

        return canonicalExpression;
      }
    }

        #endregion

        #region Operators

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator != (SOMExpression a, SOMExpression b)
        {
            return (!(a == b));
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator == (SOMExpression a, SOMExpression b)
        {
            // Reference check comes first so two nulls compare equal and the null checks below
            // only see one null.
            if (object.ReferenceEquals (a, b))
            {
                return true;
            }

            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Equality is ordinal and case-sensitive on the canonical text.
            return String.Compare (a.CanonicalExpression, b.CanonicalExpression, false) == 0;
        }

        #endregion

        #region Methods

        #region Public

    /// <summary>
    /// Comapers two SOMExpression objects without taking the indices in count.
    /// </summary>
    public static bool CompareNoIndex (SOMExpression a, SOMExpression b)
    {
      // When exactly one argument is null the line below throws.
      if (a == b) return true;

      return String.Compare (a.CanonicalExpressionNoIndices, b.CanonicalExpressionNoIndices, false) == 0;
    }

        /// <summary>
        /// Gets the string representation of the expression.
        /// </summary>
        /// <returns>The same string as the <see cref="CanonicalExpression"/>.</returns>
        public override string ToString()
        {
            return CanonicalExpression;
        }

        /// <summary>
        /// Determines whether the specified <see cref="SOMExpression"/> is equal to the current
        /// <see cref="SOMExpression"/>.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <param name="ignoreRoot">if set to <c>true</c> ignore root.</param>
        /// <returns>
        ///         <c>true</c> if the specified <see cref="SOMExpression"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals (SOMExpression expr, bool ignoreRoot)
        {
            if (expr == null)
            {
                return false;
            }

            if (!ignoreRoot)
            {
                return Equals (expr);
            }

            // The root is ignored but parts must match exactly in full name, so "a[0]" and "a"
            // differ here although they are equal with the root included.
            if (this.expressionParts.Count() != expr.ExpressionParts.Count())
            {
                return false;
            }

            for (int i = 0; i < expressionParts.Count(); i++)
            {
                if (expressionParts[i].PartFullName != expr.expressionParts[i].PartFullName)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="SOMExpression"/>.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="SOMExpression"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals (object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // If not SOMExpression per se.
            if (!(obj is SOMExpression excludedExpr) || excludedExpr == null)
            {
                return false;
            }

            return String.Compare (excludedExpr.CanonicalExpression, this.CanonicalExpression, false) == 0;
        }

        /// <summary>
        /// Determines whether the specified <see cref="SOMExpression">Expression</see> is equal to the current
        /// expression.
        /// </summary>
        /// <param name="expr">The <see cref="SOMExpression">Expression</see> to test equality against.</param>
        /// <returns>
        ///         <c>true</c> if the specified <see cref="SOMExpression">Expression</see> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals (SOMExpression expr)
        {
            if (expr == null)
            {
                return false;
            }

            return String.Compare (expr.CanonicalExpression, this.CanonicalExpression, false) == 0;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="object.GetHashCode">GetHashCode</see>  is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="SOMExpression">Expression</see>.
        /// </returns>
        public override int GetHashCode()
        {
            if (String.IsNullOrWhiteSpace(CanonicalExpression))
            {
                return string.Empty.GetHashCode();
            }

            // Built from the same canonical text that equality compares, so equal expressions hash
            // alike.
            return CanonicalExpression.GetHashCode();
        }

        /// <summary>
        /// Appends xfa exoression branch to a given expretion.
        /// </summary>
        /// <param name="appendix">The expression appendix.</param>
        /// <returns>The complete expression.</returns>
        public SOMExpression Append (SOMExpression appendix)
        {
            if (appendix == null)
            {
                throw new ArgumentNullException();
            }

            return Combine (appendix);
        }

        /// <summary>
        /// Appends xfa exoression branch to a given expretion.
        /// </summary>
        /// <param name="appendixPart">The expression appendix.</param>
        /// <returns>The complete expression.</returns>
        public SOMExpression Append (SOMExpressionPart appendixPart)
        {
            if (appendixPart == null)
            {
                throw new ArgumentNullException();
            }

            // The copy gets its own parts list, so the added part does not change this instance.
            return new SOMExpression(this){

              expressionParts =
              {
                appendixPart
              },

              RawExpressionText = string.Format ("{0}.{1}", RawExpressionText, appendixPart),
              BodyExpressionText = string.Format ("{0}.{1}", BodyExpressionText, appendixPart)
            };
        }

        /// <summary>
        /// Appends xfa exoression branch to a given expretion.
        /// </summary>
        /// <param name="appendix">The expression appendix.</param>
        /// <returns>The complete expression.</returns>
        public SOMExpression Append (string appendix)
        {
            // A null appendix throws here before the null check below.
            appendix = appendix.Trim();

            if (String.IsNullOrWhiteSpace (appendix))
            {
                throw new ArgumentNullException();
            }

            return Append (new SOMExpressionPart (appendix));
        }

        /// <summary>
        /// Append the specified appendix and index.
        /// </summary>
        /// <param name="appendix">Appendix.</param>
        /// <param name="index">Index.</param>
        public SOMExpression Append (string appendix, int index)
        {
            if (String.IsNullOrWhiteSpace (appendix))
            {
                throw new ArgumentNullException();
            }

            // The index is always written explicitly, so index 0 gives "[0]", which the canonical
            // form removes again.
            return new SOMExpression (String.Format ("{0}.{1}[{2}]",
                                      this.RawExpressionText, appendix.Trim(), index));
        }

        /// <summary>
        /// Returns XfaExpression of the shortest available path at which its label (leaf) can be found 
        /// and match eventual expression predicates along the way. The returned XfaExpression will not return
        /// nodes having no predicates at all.
        /// </summary>
        /// <returns>An object containing the remaining data.</returns>
        public SOMExpression BalanceQualifedPathsParentParts()
        {
            // Relative paths are returned as they are, with no new instance.
            if (this.IsNotQualified)
            {
                return this;
            }

            Stack<SOMExpressionPart> resultExpressionParts = new Stack<SOMExpressionPart> ();

            foreach (SOMExpressionPart part in this.ExpressionParts)
            {
                if (!part.IsParentPart)
                {
                    resultExpressionParts.Push (part);
                    continue;
                }

                // A parent part with nothing left to climb is dropped, so "parent.a" gives "a".
                if (resultExpressionParts.Any ())
                {
                    resultExpressionParts.Pop ();
                    continue;
                }
            }

            ICollection<SOMExpressionPart> stackList = new List<SOMExpressionPart>();

            foreach (SOMExpressionPart part in resultExpressionParts)
            {
                stackList.Add (part);
            }

            // Enumerating a stack yields the newest item first, so the list is reversed back to
            // path order. The root's parts lead the list.
            return new SOMExpression (stackList.Reverse());
        }

        /// <summary>
        /// Combines the current path with provided <see cref="combiningPath">Path.</see>
        /// </summary>
        /// <param name="combiningPath">The combining path.</param>
        /// <returns>
        /// the combining result <see cref="SOMExpression">Path.</see>
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// If neither or both of the paths are rooted.
        /// </exception>
        public SOMExpression Combine (SOMExpression combiningPath)
        {
            if (combiningPath == null)
            {
                if (this.IsRootedPath)
                {
                    return new SOMExpression (this.RawExpressionText);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }

            // Equality binds tighter than XOR, so this reads combiningPath.IsRootedPath ^
            // (this.IsRootedPath == false); it throws when both or neither path is rooted.
            if (combiningPath.IsRootedPath ^ this.IsRootedPath == false)
            {
                throw new InvalidOperationException();
            }

            // Whichever path is rooted supplies the root and the leading parts, whichever side it
            // is on.
            SOMExpression basePath = this.IsRootedPath ? this : combiningPath;
            SOMExpression expressionToCombine = this.IsRootedPath ? combiningPath : this;

            ICollection<SOMExpressionPart> expression = new List<SOMExpressionPart>();

            foreach (SOMExpressionPart part in basePath.expressionParts)
            {
                expression.Add (part);
            }

            SOMExpressionPart firstPart = expressionToCombine.ExpressionParts.FirstOrDefault();
            // A leading "$" or "this" on the relative path is skipped so it does not repeat the
            // base node.
            bool isFirtPartOfCombiningExpressionSelfPart = firstPart != null && firstPart.IsThisPart;

            foreach (SOMExpressionPart expressionPart in expressionToCombine.ExpressionParts.Skip (isFirtPartOfCombiningExpressionSelfPart ? 1 : 0))
            {
                expression.Add (expressionPart);
            }

            // The base path's parts begin with its root's parts, so the text of the parts carries the root.
            return new SOMExpression (expression);
        }

        /// <summary>
        /// XFA 3.3 SOM drop parent parts.
        /// <seealso>http://www.adobe.com/content/dam/Adobe/en/devnet/xdp/pdfs/xfa_spec_3_3.pdf</seealso>
        /// </summary>
        /// <param name="preserveParts">preserve the specificed number of parts from the end of the expression.</param>
        /// <returns>
        /// The expression without the part that precedes the preserved parts, or null if this is a root path
        /// or if there are not more parts than the preserved ones.
        /// </returns>
        public SOMExpression DropParents (int preserveParts)
        {
            if (this.IsRootPath)
            {
                return null;
            }

            // Also returns null when the count of parts equals the preserved count, since nothing
            // is left to drop.
            if (this.ExpressionParts.Count() <= preserveParts)
            {
                return null;
            }

            // Removes only the single part just before the preserved tail; for "a.b.c.d" with 1
            // preserved this keeps "a.b".
            IList<SOMExpressionPart> resultExpressionParts = this.ExpressionParts.Reverse ().Skip (preserveParts + 1).Reverse().ToList();

            // The preserved tail is appended back; the example above gives "a.b.d".
            foreach (SOMExpressionPart expressionPart in this.expressionParts.Skip (this.expressionParts.Count() - preserveParts))
            {
                resultExpressionParts.Add (expressionPart);
            }

            return new SOMExpression (resultExpressionParts);
        }

        /// <summary>
        /// It returns the same Expression less Last expression part. It works the same way as in XPath.
        /// e.g. A.B.C.D.E will be returned as A.B.C.D on calling GetParentExpression
        /// </summary>
        /// <returns>Returns a parent contextual XFAExpression.</returns>
        public SOMExpression GetParentExpression()
        {
            if (this.IsRootPath)
            {
                return null;
            }

            IList<SOMExpressionPart> expressionParts = new List<SOMExpressionPart>();

            // The root is carried over in the leading parts; for a single-part path the list is
            // empty and the constructor used below throws.
            for (int i = 0; i < this.expressionParts.Count - 1; i++)
            {
                expressionParts.Add (this.expressionParts[i]);
            }

            return new SOMExpression (expressionParts);
        }

        /// <summary>
        /// Trims the instance manager (i.e.)Underscore part form the expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// The expression without instance manager(This expression will be a normal expression).
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If the expression is null.</exception>
        public static SOMExpression TrimLastPartAsInstanceManager (SOMExpression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException ("expression");
            }

            SOMExpression tempExrepssion = new SOMExpression (expression);

            // Only a leading underscore on the last part is handled; other parts are left
            // unchanged.
            if (!expression.LastPart.IsInstanceManagerPart)
            {
                return tempExrepssion;
            }

            string lastPart = tempExrepssion.LastPart.ToString();
            tempExrepssion.expressionParts.RemoveAt (tempExrepssion.expressionParts.Count() - 1);
            // All leading underscores are stripped, so "__x" becomes "x".
            tempExrepssion.expressionParts.Insert (tempExrepssion.expressionParts.Count(), new SOMExpressionPart (lastPart.TrimStart ('_')));

            if (tempExrepssion.RootNode != SOMRootNode.None)
            {
                return new SOMExpression (tempExrepssion.expressionParts); // the parts begin with the root's parts
            }

            return new SOMExpression (tempExrepssion.expressionParts);
        }

        #endregion

        #region Private and non-API

        private void Parse (string rawExpressionText)
        {
            // Trailing dots are removed unless the text ends with an escaped dot.
            rawExpressionText = this.TrimEndDotWithEscape (rawExpressionText);
            this.RootNode = SOMRootNode.None;
            this.RawExpressionText = rawExpressionText;
            this.BodyExpressionText = rawExpressionText;

            // The first root text that is a prefix wins, so dictionary order decides between
            // overlapping roots; "xfa.datasets" comes before "xfa" and so is matched first.
            foreach (KeyValuePair<string, SOMRootNode> rootNodeKvp in SOMRootPaths.RootNodesText2RootNodes)
            {
                if (RawExpressionText.StartsWith (rootNodeKvp.Key))
                {
                    this.RootNode = rootNodeKvp.Value;

                    // Built into 110: its callers (XFATreeNode.ProcessQualifiedPath, DataBinder) count the root's
                    // parts, written in full ("$data" as xfa, datasets, data), among the expression parts.
                    string expandedRootText;
                    if (!SOMRootPaths.ShortRootNodeText2ExpandedRootNodeText.TryGetValue (rootNodeKvp.Key, out expandedRootText))
                        expandedRootText = rootNodeKvp.Key;
                    foreach (string rootPart in expandedRootText.Split ('.'))
                        this.expressionParts.Add (new SOMExpressionPart (rootPart));

                    if (RawExpressionText.Length > rootNodeKvp.Key.Length)
                    {
                        // The body keeps its leading dot, which is trimmed again before splitting.
                        this.BodyExpressionText = RawExpressionText.Substring (rootNodeKvp.Key.Length);
                    }
                    else
                    {
                        this.BodyExpressionText = string.Empty;
                    }

                    break;
                }
            }

            IEnumerable<string> tags = this.SplitWithEscape (this.TrimDotWithEscape (this.BodyExpressionText));

            if (String.IsNullOrWhiteSpace (TrimDotWithEscape (BodyExpressionText)) || tags == null || !(tags.Any()))
            {
                // A text that is only a root leaves the parts list empty.
                return;
            }

            foreach (string tag in tags)
            {
                this.expressionParts.Add (new SOMExpressionPart (tag.Substring (0)));
            }
        }

        /// <summary>
        /// Trims the . with escape.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// Trimmed string.
        /// </returns>
        private string TrimEndDotWithEscape (string input)
        {
            // We need to know if the string is ended with "\."
            // We need to keep the "\."
            if (!input.EndsWith ("\\."))
            {
                // Removes every trailing dot, not only one.
                input = input.TrimEnd ('.');
            }

            return input;
        }

        /// <summary>
        /// Trims the . with escape.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// Trimmed string.
        /// </returns>
        private string TrimDotWithEscape (string input)
        {
            input = input.TrimStart ('.');
            return this.TrimEndDotWithEscape (input);
        }

        /// <summary>
        /// Splits the specified string, using '.', but is aware of escape chars.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// the splitted string broken down at every non-escaped dot(.)
        /// </returns>
        private IEnumerable<string> SplitWithEscape (string input)
        {
            IList<string> resultList = new List<string>();

            if (!String.IsNullOrWhiteSpace (input))
            {
                // Splits on dots not preceded by a backslash; the backslash stays in the part
                // text, so "a\.b.c" gives "a\.b" and "c".
                return Regex.Split (input, @"(?<!\\)\.");
            }

            return resultList;
        }

        #endregion

        #endregion
    }
}
