/*
 * Service endpoint that forwards every call to its Operator. Because the behavior is
 * InstanceContextMode.Single, one instance serves every call, so Operator must be set before the
 * first request arrives. HelloWorld does nothing.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Plugin;

namespace Mirilix.MilaVan
{    
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AcadService : IAcadService
    {
        /// <summary>
        /// Set by the hosting code; each method below dereferences it directly.
        /// </summary>
        internal AcadOperations Operator
        {
            get;
            set;
        }

        #region
        public void HelloWorld(string pText)
        {
            
        }

        public void ProcessHyperLinks()
        {
            this.Operator.ProcessHyperLinks();
        }

        public IList<HyperLinkData> HyperLinksIntersectWith(string pLayout)
        {
            return this.Operator.HyperLinksIntersectWith(pLayout);
        }

        public IList<HyperLinkData> HyperLinksGetAllData()
        {
            return this.Operator.HyperLinksGetAllData();
        }

        public void ProcessSHXText()
        {
            this.Operator.ProcessSHXText();
        }

        public IList<TextData> SHXTextIntersectWith(string pLayout)
        {
            return this.Operator.SHXTextIntersectWith(pLayout);
        }

        public IList<TextData> SHXTextGetAllData()
        {
            return this.Operator.SHXTextGetAllData();
        }
        #endregion
    }
}
