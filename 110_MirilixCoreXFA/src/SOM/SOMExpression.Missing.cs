// XFADatasets, HostPseudoModel and SignaturePseudoModel name their roots by these root names (as the ones beside
// them, xfa.datasets.data ...); DataBinder.CreateBinding asks which root an expression starts from; XFATreeNode's
// "somExpression" script property gives the fully indexed form.
using System;
using System.Linq;
using System.Text;

namespace Mirilix.Core.XFA.SOM
{
    public partial class SOMExpression
    {
        public static SOMExpression DatasetsRootNodeName
        {
            get { return new SOMExpression("xfa.datasets"); }
        }

        public static SOMExpression HostRootNodeName
        {
            get { return new SOMExpression("xfa.host"); }
        }

        public static SOMExpression SignatureRootNodeName
        {
            get { return new SOMExpression("xfa.signature"); }
        }

        public bool IsDataExpression
        {
            get { return RootNode == SOMRootNode.data; }
        }

        public bool IsFormExpression
        {
            get { return RootNode == SOMRootNode.form; }
        }

        public bool IsRecordExpression
        {
            get { return RootNode == SOMRootNode.record; }
        }

        /// <summary>
        /// Every part with its index: "xfa[0].form[0].form1[0].a[2]" (the XFA scripting somExpression).
        /// </summary>
        public string IndexedExpression
        {
            get
            {
                // The parts begin with the root's parts, written in full (xfa, form ...).
                StringBuilder indexed = new StringBuilder();
                foreach (var part in ExpressionParts)
                {
                    if (indexed.Length > 0)
                        indexed.Append('.');
                    indexed.AppendFormat("{0}[{1}]", part.PartSingleName, Math.Max(part.PartIndex, 0));
                }
                return indexed.ToString();
            }
        }
    }
}
