using System.Collections.Generic;

namespace Mirilix.Core.XFA.SOM
{
    /// <summary>
    /// class to hold the root nodes.
    /// </summary>
    internal static class SOMRootPaths
    {
        /// <summary>
        /// Defined XFA root paths
        /// </summary>
        public static readonly IList<string> RootNodeTexts = new List<string>{
                "!data",//non-spec extension.
                "$template",
                "$data",
                "$form",
                "$event",
                "$xfa",
                "$record",//the spect lists this also as non-spec extension.
                "$sourceSet",//non-spec extension.
                "xfa.datasets.data",
                "xfa.template",
                "xfa.form",
                "xfa.event",
                "xfa.datasets",
                "xfa.sourceSet",
                "xfa",
            "xfa.localeSet"
        };

        /// <summary>
        /// The root nodes initiators.
        /// </summary>
        public static readonly Dictionary<string, string> ShortRootNodeText2ExpandedRootNodeText = new Dictionary<string, string>
        {
            { "$data", "xfa.datasets.data" },
            { "$template", "xfa.template" },
            { "$form", "xfa.form" },
            { "$event", "xfa.event" },
            { "$sourceSet", "xfa.sourceSet" },
            { "$localeSet", "xfa.localeSet" },
            { "!data", "xfa.datasets.data" },//rel non-spec-ext
            { "$xfa", "xfa" },
            { "$record", "xfa.record" },//read by SOMExpression.Parse for the record root's parts (110's ProcessQualifiedPath and DataBinder skip two)
        };

        /// <summary>
        /// Dictonary for dictionary root paths found in an XFA Expression.
        /// </summary>
        public static readonly Dictionary<string, SOMRootNode> RootNodesText2RootNodes = new Dictionary<string, SOMRootNode>
        {
                { "!data", SOMRootNode.data },
                { "$template", SOMRootNode.template },
                { "$data", SOMRootNode.data },
                { "$form", SOMRootNode.form },
                { "$event", SOMRootNode.Event },
                { "$record", SOMRootNode.record },
                { "$xfa", SOMRootNode.xfa },
                { "xfa.datasets.data", SOMRootNode.data },
                { "xfa.template", SOMRootNode.template },
                { "xfa.form", SOMRootNode.form },
                { "xfa.event", SOMRootNode.Event },
                { "xfa.datasets", SOMRootNode.data },
                { "$sourceSet", SOMRootNode.sourceSet },
                { "xfa.sourceSet", SOMRootNode.sourceSet },
              { "xfa.localeSet", SOMRootNode.localeSet },
                { "xfa", SOMRootNode.xfa }
        };

        /// <summary>
        /// Dictonary for dictionary root paths found in an XFA Expression.
        /// </summary>
        public static readonly Dictionary<SOMRootNode, string> RootNodes2RootNodesText = new Dictionary<SOMRootNode, string>
        {
                { SOMRootNode.template, "$template" },
                { SOMRootNode.record, "$record" },
                { SOMRootNode.data, "$data" },
                { SOMRootNode.form, "$form" },
                { SOMRootNode.Event, "$event" },
                { SOMRootNode.sourceSet, "$sourceSet" },
              { SOMRootNode.localeSet, "$localeSet" },
                { SOMRootNode.xfa, "$xfa" }
        };
    }
}
