/*
 * Builds options for one markup by reading its page index and id and encoding its changed normal
 * and extended properties through ScriptUtilities.EncodeDictionary in the constructor.
 */
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.Results;
using Mirilix.Q.API.DataModel.Operations.Results.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetMarkupOptions : OperationOptions
    {

        public int PageIndex { get; set; }

        public string MarkupId { get; set; }

        public Markup Markup { get; set; }

        public string NormalPropertiesToChange { get; set; }

        public string ExtendedPropertiesToChange { get; set; }

        public SetMarkupOptions(Markup markup)
        {
            // These values are taken once, so later edits to the markup do not update them.
            Markup = markup;
            PageIndex = markup.PageIndex;
            MarkupId = markup.Id;

            NormalPropertiesToChange = ScriptUtilities.EncodeDictionary(markup.GetChangedProperties());
            ExtendedPropertiesToChange = ScriptUtilities.EncodeDictionary(markup.GetChangedExtendedProperties());
        }
    }
}
