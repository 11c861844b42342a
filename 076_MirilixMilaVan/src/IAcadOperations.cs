/*
 * Declares operations that process hyperlinks and SHX text, returning their data either for
 * everything or for items intersecting a named layout.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Mirilix.Core.Utilities.Plugin;


namespace Mirilix.MilaVan
{
    public interface IAcadOperations
    {
        void ProcessHyperLinks();

        IList<HyperLinkData> HyperLinksIntersectWith(string pLayout);

        IList<HyperLinkData> HyperLinksGetAllData();

        void ProcessSHXText();

        IList<TextData> SHXTextIntersectWith(string pLayout);

        IList<TextData> SHXTextGetAllData();
    }
}
