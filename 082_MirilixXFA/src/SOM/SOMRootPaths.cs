using System.Collections.Generic;

namespace Mirilix.XFA.SOM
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
        };

        /// <summary>
        /// Dictonary for dictionary root paths found in an XFA Expression.
        /// </summary>
        public static readonly Dictionary<string, SOMRootNode> RootNodesText2RootNodes = new Dictionary<string, SOMRootNode>
        {
                { "!data", SOMRootNode.Data },
                { "$template", SOMRootNode.Template },
                { "$data", SOMRootNode.Data },
                { "$form", SOMRootNode.Form },
                { "$event", SOMRootNode.Event },
                { "$record", SOMRootNode.Record },
                { "$xfa", SOMRootNode.XFA },
                { "xfa.datasets.data", SOMRootNode.Data },
                { "xfa.template", SOMRootNode.Template },
                { "xfa.form", SOMRootNode.Form },
                { "xfa.event", SOMRootNode.Event },
                { "xfa.datasets", SOMRootNode.Data },
                { "$sourceSet", SOMRootNode.SourceSet },
                { "xfa.sourceSet", SOMRootNode.SourceSet },
              { "xfa.localeSet", SOMRootNode.LocaleSet },
                { "xfa", SOMRootNode.XFA }
        };

        /// <summary>
        /// Dictonary for dictionary root paths found in an XFA Expression.
        /// </summary>
        public static readonly Dictionary<SOMRootNode, string> RootNodes2RootNodesText = new Dictionary<SOMRootNode, string>
        {
                { SOMRootNode.Template, "$template" },
                { SOMRootNode.Record, "$record" },
                { SOMRootNode.Data, "$data" },
                { SOMRootNode.Form, "$form" },
                { SOMRootNode.Event, "$event" },
                { SOMRootNode.SourceSet, "$sourceSet" },
              { SOMRootNode.LocaleSet, "$localeSet" },
                { SOMRootNode.XFA, "$xfa" }
        };
    }
}
