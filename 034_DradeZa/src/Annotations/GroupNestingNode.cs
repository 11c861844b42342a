using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.Annotations
{
    /// <summary>
    /// A GroupNestingNode is the basic unit from which a nested group's heirarchy is built.
    /// </summary>
    public class GroupNestingNode
    {
        #region Fields

        /// <summary>
        /// Null for a pure grouping node; a node holds either this markup or child nodes, and the
        /// Markup setter keeps the subject fields consistent with that choice.
        /// </summary>
        AnnotationMarkup m_oMarkup;
        List<GroupNestingNode> m_oChildNodes;
        /// <summary>
        /// Meaningful only when there is no markup; Subject reads and writes the markup's own
        /// subject instead whenever a markup is present.
        /// </summary>
        private string m_sNodeSubject = "";

        #endregion Fields

        #region Construction
        /// <summary>
        /// The default constructor is used when there are multiple child markups that should be grouped.  
        /// The rules for subject names are: the top gets the created name Group{GUID}, and empty subjects we give "Group"
        /// </summary>
        public GroupNestingNode()
        {
            // Default to the "Group" description if this node has no known Markup
            m_sNodeSubject = DradeZa.Properties.Resources.MsgSubjectGroup;
        }

        /// <summary>
        /// Every node in the nested group heirarchy has either a valid Markup or some number of children.
        /// </summary>
        public GroupNestingNode(AnnotationMarkup pMarkup)
        {
            m_oMarkup = pMarkup;
        }

        /// <summary>
        /// Constructor for subgroup nodes.  These contain a subect of the form "Group" or "Group{GUID}",
        /// and an array of GroupNestingNodes
        /// </summary>
        public GroupNestingNode(List<GroupNestingNode> pChildNodes)
        {
            m_oChildNodes = pChildNodes;
            // Default to the "Group" description if this node has no known Markup
            m_sNodeSubject = DradeZa.Properties.Resources.MsgSubjectGroup;
        }
        #endregion Construction

        #region Properties

        /// <summary>
        /// The markup held by this node.  Setting a markup clears the node subject; clearing it restores "Group" if no subject is set.
        /// </summary>
        public AnnotationMarkup Markup
        {
            get
            {
                return m_oMarkup;
            }

            set
            {
                m_oMarkup = value;
                if (m_oMarkup != null)
                {
                    // Cleared so the node stops carrying a group label while a markup supplies the
                    // subject; CreateArrayEntry also treats an empty NodeSubject as the cue to
                    // reuse a parsed PDFName entry.
                    m_sNodeSubject = "";
                }
                else if (m_sNodeSubject == "")
                {
                    // Restores the default label only when the subject is empty, so a custom name
                    // such as Group{GUID} set earlier survives removing the markup.
                    m_sNodeSubject = DradeZa.Properties.Resources.MsgSubjectGroup;
                }
            }
        }

        /// <summary>
        /// If not previously specified, defaults to "Group", otherwise uses node's markup's subject
        /// </summary>
        public String Subject
        {
            get
            {
                if (m_oMarkup != null)
                {
                    return m_oMarkup.Subject;
                }
                else
                    return m_sNodeSubject;
            }

            set
            {
                if (m_oMarkup != null)
                {
                    m_oMarkup.Subject = value;
                }
                else
                {
                    m_sNodeSubject = value;
                }
            }
        }

        /// <summary>
        /// If this node has no known Markup, it returns its node subject, which is either Group or Group{GUID}
        /// </summary>
        public String NodeSubject
        {
            get
            {
                return m_sNodeSubject;
            }

            set
            {
                m_sNodeSubject = value;
            }
        }

        /// <summary>
        /// Stores the actual node entry in the extracted dictionary so we can figure out if it's a PDFArray or PDFName
        /// </summary>
        public PDFObject NodeDictEntry
        {
            // Kept from parsing so that serialization can re-emit a bare name entry unchanged
            // instead of rebuilding it as an array.
            get;
            set;
        }
        
        /// <summary>
        /// Returns a list of GroupNestingNodes that descend from this node.
        /// </summary>
        public List<GroupNestingNode> ChildNodes
        {
            get { return m_oChildNodes; }
        }

        /// <summary>
        /// Return true if this node has children.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                if (m_oChildNodes != null && m_oChildNodes.Count > 0)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        public int NestingDepth
        {
            get
            {
                // A leaf node has depth 0 and a node whose children are all leaves has depth 1;
                // for example root -> group -> markup gives 2.
                int count = 0;
                if (HasChildren)
                {
                    count = 1;
                    foreach (GroupNestingNode node in ChildNodes)
                        if (node.HasChildren)
                            count = Math.Max(count, node.NestingDepth + 1);
                }

                return count;
            }
        }
        
        /// <summary>
        /// Find out if the heirarchy ends with a valid markup annotation, or if it ends with a node that has no known markup
        /// and no children.  In that case, we don't want to group it.
        /// </summary>
        public bool HasEmptyEndNodes
        {
            get
            {
                if (!HasChildren && Markup == null)
                    return true;
                if (HasChildren)
                {
                    // Stops at the first empty leaf, because one empty branch is enough to make
                    // the whole tree unsuitable for grouping.
                    Boolean isEmpty = false;
                    foreach (GroupNestingNode node in ChildNodes)
                    {
                        isEmpty |= node.HasEmptyEndNodes;
                        if (isEmpty)
                            break;
                    }
                    return isEmpty;
                }

                return false;
            }
        }

        private String _id;
        /// <summary>
        /// A unique string identifier
        /// </summary>
        public String ID
        {
            get
            {
                // Computed lazily and cached, so a node without a markup keeps the same GUID on
                // every read; a markup assigned after the first read does not change the ID.
                if(_id == null)
                {
                    if (Markup != null)
                        _id = Markup.UniqueID;
                    else
                        _id = Guid.NewGuid().ToString();
                }
                return _id;
            }
        }

        #endregion Properties

        #region Public methods

        public void AddChild(GroupNestingNode pNode)
        {
            if (m_oChildNodes == null)
                m_oChildNodes = new List<GroupNestingNode>();
            m_oChildNodes.Add(pNode);
        }


        public void AddChild(AnnotationMarkup pMarkup)
        {
            AddChild(new GroupNestingNode(pMarkup));
        }


        /// <summary>
        /// Remove the node associated with pMarkup from the group heirarchy.
        /// We have to do some quasi-recursive searching in order to make sure that the
        /// structure remains valid.
        /// </summary>
        /// <param name="pMarkup"></param>
        public void RemoveChild(AnnotationMarkup pMarkup)
        {
            if (HasChildren)
            {
                // Only the first matching node is removed, and the search recurses into a child
                // only when that child itself did not match, so a markup present at several places
                // is removed once per branch at most.
                for (Int32 ii = 0; ii < m_oChildNodes.Count; ii++)
                {
                    GroupNestingNode node = m_oChildNodes[ii];

                    if (node.Markup == pMarkup)
                    {
                        // The loop breaks right after RemoveAt, so the index shift never skips an
                        // element.
                        m_oChildNodes.RemoveAt(ii);
                        break;
                    }

                    if (node.HasChildren)
                        node.RemoveChild(pMarkup);
                }
            }
        }

        /// <summary>
        /// Remove the specific GroupNestingNode.  We have to do some quasi-recursive searching in order to make sure that the
        /// structure remains valid.
        /// </summary>
        /// <param name="pNode"></param>
        public void RemoveChild(GroupNestingNode pNode)
        {
            if (HasChildren)
            {
                for (Int32 ii = 0; ii < m_oChildNodes.Count; ii++)
                {
                    var node = m_oChildNodes[ii];

                    // Comparison is by reference and does not use the overridden Equals, so only
                    // this exact node instance is removed.
                    if (node == pNode)
                    {
                        m_oChildNodes.RemoveAt(ii);
                        break;
                    }

                    if (node.HasChildren)
                        node.RemoveChild(pNode);
                }
            }
        }

        public AnnotationMarkup[] GetChildMarkupsDeep()
        {
            return GetChildMarkupsDeepEnumerable().ToArray();
        }

        /// <summary>
        /// Recurse down the chain of GroupNestingNodes and return all of the markup's that anywhere in the group structure.
        /// Basically flattens the heirarchy and ignores any subgroups that may have been created.
        /// </summary>
        private IEnumerable<AnnotationMarkup> GetChildMarkupsDeepEnumerable()
        {
            // The order is pre-order: the node's own markup comes first, then each child's markups
            // depth-first.
            if (Markup != null)
                yield return Markup;

            if (HasChildren)
            {
                foreach (var node in ChildNodes)
                    foreach (var markup in node.GetChildMarkupsDeepEnumerable())
                        yield return markup;
            }
        }

        /// <summary>
        /// Iterate through the group tree heirarchy to find the parent for the provided node.
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns>Parent node for provided node</returns>
        public GroupNestingNode GetParentForNode(GroupNestingNode pNode)
        {
            // Returns null when pNode is this node itself or is not anywhere below it.
            GroupNestingNode parent = null;
            if (HasChildren)
            {
                foreach (var node in ChildNodes)
                {
                    if (node == pNode)
                    {
                        parent = this;
                        break;
                    }
                    else
                    {
                        parent = node.GetParentForNode(pNode);
                        if (parent != null)
                            break;
                    }
                }
            }
            return parent;
        }

        /// <summary>
        /// Get rid of any nested nodes that don't actually contain a markup, and their parent is already
        /// included in the group.  For example, consider the PDF saved from Autodesk Inventor 2015 below:
        /// Group1
        ///  |
        ///  +-> Group2
        ///       |
        ///       +-> Markup0
        ///       +-> Markup1
        /// It seems redundant to have two groupings that contain the identical annotations, so we remove the lower level grouping.
        /// </summary>
        /// <param name="pParent"></param>
        public void TrimGroupNodes(GroupNestingNode pParent = null)
        {
            GroupNestingNode parent = pParent;
            if (parent == null)
            {
                // The check in Grouper that determines if all of the subgroup nodes are empty passes in the root
                if (IsRedundantGroupNode() && ChildNodes[0].ChildNodes != null)
                {
                    var grandChildren = ChildNodes[0].ChildNodes.ToArray();
                    // The grandchildren are copied with ToArray before Clear, because
                    // ChildNodes[0] is being discarded.
                    ChildNodes.Clear();
                    foreach(var node in grandChildren)
                    {
                        AddChild(node);
                    }
                }

                parent = this;
            }

            if (parent.HasChildren)
            {
                for (Int32 ii = 0; ii < parent.ChildNodes.Count; ii++)
                {
                    var node = parent.ChildNodes[ii];

                    // A single-child subgroup is replaced by its only child. Remove followed by
                    // AddChild moves that child to the end of the list, so sibling order can
                    // change.
                    if (node.IsRedundantGroupNode() && node.ChildNodes != null)
                    {
                        var grandChild = node.ChildNodes[0];
                        parent.ChildNodes.Remove(node);
                        parent.AddChild(grandChild);
                        ii--;
                    }

                    // This call needs to occur after reassignment of the grand child so we don't redundantly
                    // reassign it all the way up the tree.
                    TrimGroupNodes(node);
                }
            }
        }

        /// <summary>
        /// Check to see if a given node is a subgroup that contains only one child.  If so, it is redundant, and 
        /// can be pruned from the tree.
        /// </summary>
        protected bool IsRedundantGroupNode()
        {
            // A node with children must have exactly one child to count as redundant; leaves and
            // groups with two or more children never qualify.
            if (HasChildren && ChildNodes.Count == 1)
                return true;

            return false;
        }
        #endregion Public methods

        #region Internal methods

        /// <summary>
        /// Create a PDFArray representation of the grouping heirarchy in a form that is parseable by Acrobat.
        /// </summary>
        internal PDFArray ToPDFArray()
        {
            PDFArray arr = new PDFArray();
            // The first element of each group array is the group's name as a text string, followed
            // by one entry per child; a null NodeSubject falls back to the localized "Group"
            // label.
            PDFString name = new PDFTextString(NodeSubject != null ? NodeSubject : DradeZa.Properties.Resources.MsgSubjectGroup).Encode();
            arr.Add(name);
            if (m_oChildNodes != null)
            {
                foreach (var node in m_oChildNodes)
                {
                    arr.Add(CreateArrayEntry(node));
                }
            }

            return arr;
        }


        private PDFObject CreateArrayEntry(GroupNestingNode pNode)
        {
            if (pNode.Markup != null)
            {
                // A markup leaf is written as its NameID name, which ContainsName and ReplaceName
                // later match on by Value.
                return new PDFName(pNode.Markup.NameID);
            }
            else if (pNode.NodeSubject == ""
                && pNode.NodeDictEntry != null && pNode.NodeDictEntry is PDFName)
            {
                // This case gracefully handles documents for which the group heirarchy 
                // has been partially reassigned, so some of it can remain an array and some 
                // of it can remain a name
                return (pNode.NodeDictEntry as PDFName);
            }
            else
            {
                PDFArray arr = new PDFArray();

                PDFString name = new PDFTextString(pNode.NodeSubject != null ? pNode.NodeSubject : DradeZa.Properties.Resources.MsgSubjectGroup).Encode();
                arr.Add(name);

                if (pNode.ChildNodes != null)
                {
                    foreach (var node in pNode.ChildNodes)
                    {
                        arr.Add(CreateArrayEntry(node));
                    }
                }

                return arr;
            }
        }

        /// <summary>
        /// Replaces the first occurrence of pOldName in the array, searching nested arrays.
        /// </summary>
        /// <param name="pArray"></param>
        /// <param name="pOldName"></param>
        /// <param name="pNewName"></param>
        internal static void ReplaceName(PDFArray pArray, PDFName pOldName, PDFName pNewName)
        {
            if (pArray != null)
            {
                // The search is depth-first over nested arrays. A name inside an earlier nested
                // array is replaced, but the outer loop keeps going, so more than one occurrence
                // can change.
                for(int ii = 0; ii < pArray.Length; ii++)
                {
                    PDFObject obj = pArray[ii];
                    if(obj is PDFArray)
                    {
                        ReplaceName(obj as PDFArray, pOldName, pNewName);
                    }
                    else if(obj is PDFName && (obj as PDFName).Value == pOldName.Value)
                    {
                        // RemoveAt followed by Insert keeps the new name at the same position in
                        // the array.
                        pArray.RemoveAt(ii);
                        pArray.Insert(ii, pNewName);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the array, or any nested array, contains pName.
        /// </summary>
        /// <param name="pArray"></param>
        /// <param name="pName"></param>
        internal static bool ContainsName(PDFArray pArray, PDFName pName)
        {
            if (pArray != null)
            {
                for (int ii = 0; ii < pArray.Length; ii++)
                {
                    PDFObject obj = pArray[ii];
                    if (obj is PDFArray)
                    {
                        if (ContainsName(obj as PDFArray, pName))
                            return true;
                    }
                    else if (obj is PDFName && (obj as PDFName).Value == pName.Value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion Internal methods

        #region Object methods

        public override bool Equals(object obj)
        {
            if (obj is GroupNestingNode)
            {
                GroupNestingNode other = obj as GroupNestingNode;

                // Markups are compared by reference, while children are compared as an
                // order-insensitive set of their deep markups; group names and the shape of nested
                // subgroups below the first level are not compared.
                if (this.Markup != other.Markup)
                    return false;
                if (this.NodeSubject != other.NodeSubject)
                    return false;
                if (this.ChildNodes == null && other.ChildNodes != null)
                    return false;
                if (this.ChildNodes != null && other.ChildNodes == null)
                    return false;
                if (this.ChildNodes != null && other.ChildNodes != null)
                {
                    if (this.ChildNodes.Count != other.ChildNodes.Count)
                        return false;

                    var myMarkups = this.GetChildMarkupsDeep();
                    var otherMarkups = other.GetChildMarkupsDeep();

                    if (myMarkups.Length != otherMarkups.Length)
                        return false;

                    Int32 found = 0;
                    foreach (var markup in myMarkups)
                    {
                        // Contains on an array uses the markups' Equals; duplicates are not
                        // counted separately, so matching lengths are what keeps the two sets in
                        // step.
                        if (otherMarkups.Contains(markup))
                            found++;
                        else
                            return false;
                    }

                    if (found != myMarkups.Length)
                        return false;
                }

                return true;
            }

            return false;
        }


        public override int GetHashCode()
        {
            // Hashes the subject and the deep markups (by NameID), both of which Equals compares.
            // The names are summed, so child order does not change the hash.
            int hash = NodeSubject != null ? NodeSubject.GetHashCode() : 0;
            foreach (var markup in GetChildMarkupsDeep().Distinct())
                hash += markup.NameID != null ? markup.NameID.GetHashCode() : 0;
            return hash;
        }
        #endregion Object methods
    }
}
