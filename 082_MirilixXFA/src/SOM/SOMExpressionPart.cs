using Mirilix.Core.XFA.Common;

using System;

namespace Mirilix.Core.XFA.SOM
{
    /// <summary>
    /// Class XFAExpressionPart.
    /// </summary>
    public class SOMExpressionPart : ISOMExpressionPart
    {
        /// <summary>
        /// Index of the XFA element part as indicated in the expression
        /// </summary>
        private int somExpressionPartSingleIndex;

        /// <summary>
        /// Whether or not an index operator (ie '[]') was present
        /// </summary>
        private bool hasExplicitIndex;

        /// <summary>
        /// The XFA Element part full name
        /// </summary>
        private string somExpressionPartFullName = string.Empty;

        /// <summary>
        /// The XFA Element part single name (without its eventual index argument
        /// </summary>
        private string somExpressionPartSingleName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SOMExpressionPart" /> class.
        /// </summary>
        /// <param name="somExpressionPartFullName">Full name.</param>
        /// <exception cref="ArgumentNullException">If the expression is null.</exception>
        public SOMExpressionPart (string somExpressionPartFullName)
        {
            // Null, empty and whitespace-only names are rejected.
            if (String.IsNullOrWhiteSpace (somExpressionPartFullName))
            {
                throw new ArgumentNullException();
            }

            this.Parse (somExpressionPartFullName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SOMExpressionPart" /> class from another part.
        /// </summary>
        /// <param name="somExpressionPart"></param>
        public SOMExpressionPart (SOMExpressionPart somExpressionPart)
        {
            if (somExpressionPart == null)
            {
                throw new ArgumentNullException();
            }

            // Reparses from the full name, so every flag is recomputed instead of being copied.
            this.Parse (somExpressionPart.PartFullName);
            return;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SOMExpressionPart" /> class.
        /// </summary>
        /// <param name="singleName">Name of the single.</param>
        /// <param name="index">The index.</param>
        /// <param name="isAllChildrenPart">if set to <c>true</c> [is all children part].</param>
        /// <param name="isAllSiblingPart">if set to <c>true</c> [is all sibling part].</param>
        /// <param name="isClassPart">if set to <c>true</c> [is class part].</param>
        /// <param name="isThisPart">if set to <c>true</c> [is this part].</param>
        /// <param name="isParentPart">if set to <c>true</c> [is parent part].</param>
        /// <exception cref="ArgumentNullException">If the expression is null.</exception>
        public SOMExpressionPart (string singleName, int index, bool isAllChildrenPart, bool isAllSiblingPart, bool isClassPart, bool isThisPart, bool isParentPart)
        {
            if (String.IsNullOrWhiteSpace (singleName))
            {
                throw new ArgumentNullException();
            }

            string fullName = singleName;

            // The flags are checked in this order and only one form is produced; the all-children
            // form wins over this and parent.
            if (isAllChildrenPart)
            {
                fullName = "*";
            }
            else if (isThisPart)
            {
                fullName = "$";
            }
            else if (isParentPart)
            {
                fullName = "parent";
            }
            else
            {
                // An explicit index is always written, so the index argument is ignored when all
                // siblings are requested; "a" with class and index 2 gives "#a[2]".
                fullName = string.Format("{0}{1}[{2}]",
                                   isClassPart ? "#" : string.Empty,
                                   fullName,
                                 isAllSiblingPart ? ("*") : index.ToString());
            }

            this.Parse (fullName);
        }

        /// <summary>
        /// Index of the XFA element part as indicated in the expression
        /// </summary>
        public int PartIndex
        {
            get { return this.somExpressionPartSingleIndex; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has explitly indexed.
        /// </summary>
        public bool ExplicitlyIndexed
        {
            get { return this.hasExplicitIndex; }
        }

        /// <summary>
        /// Gets Single Name (without its eventual index argument)
        /// </summary>
        public string PartSingleName
        {
            get { return this.somExpressionPartSingleName; }
        }

        /// <summary>
        /// Gets the XFA Element part full name
        /// </summary>
        public string PartFullName
        {
            get { return this.somExpressionPartFullName; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance references all the children of the object.
        /// </summary>
        public bool IsAllChildrenPart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance references all the siblings of the object.
        /// </summary>
        public bool IsAllSiblingPart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is class part.
        /// </summary>
        public bool IsClassPart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is instance manager node.
        /// </summary>
        public bool IsInstanceManagerPart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is this part.
        /// </summary>
        public bool IsThisPart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is parent part.
        /// </summary>
        public bool IsParentPart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <returns>
        /// Returns the xfa Part <seealso cref="PartFullName"/>.
        /// </returns>
        public override string ToString()
        {
            return somExpressionPartFullName;
        }

        #region Private & Internal

        /// <summary>
        /// Parses the full name.
        /// </summary>
        /// <param name="somExpressionPartFullName">Full name.</param>
        /// <exception cref="ArgumentNullException">If the expression is null.</exception>
        private void Parse (string somExpressionPartFullName)
        {
            if (String.IsNullOrWhiteSpace (somExpressionPartFullName))
            {
                throw new ArgumentNullException();
            }

            this.somExpressionPartFullName = somExpressionPartFullName;
            this.somExpressionPartSingleName = somExpressionPartFullName;
            // Reset first so that a name which does not parse as indexed keeps its full text as
            // single name, index 0 and no explicit index.
            this.somExpressionPartSingleIndex = 0;
            this.hasExplicitIndex = false;

            string outSingleName = string.Empty;
            int outSingleIndex = 0;
            bool outHasExplicitIndex = false;

            if (XFAClassNames.ParseIndexedClassName (somExpressionPartFullName, out outSingleName, out outSingleIndex, out outHasExplicitIndex))
            {
                this.somExpressionPartSingleName = outSingleName;
                this.somExpressionPartSingleIndex = outSingleIndex;
                this.hasExplicitIndex = outHasExplicitIndex;
            }

            // The flags are read from the full text independently, so several may be true at once,
            // for example a class part that also has "[*]".
            this.IsAllSiblingPart = this.somExpressionPartFullName.Contains ("[*]");
            this.IsAllChildrenPart = this.somExpressionPartFullName == "*";
            this.IsClassPart = this.somExpressionPartFullName.StartsWith ("#");
            this.IsInstanceManagerPart = this.somExpressionPartFullName.StartsWith ("_");
            // Both "$" and "this" mark the current node.
            this.IsThisPart = this.somExpressionPartFullName == "$"
                              || this.somExpressionPartFullName == "this";
            this.IsParentPart = this.somExpressionPartFullName == "parent";
        }

        #endregion Private
    }
}
