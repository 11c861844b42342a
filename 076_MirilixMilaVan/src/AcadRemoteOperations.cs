/*
 * Implements IAcadOperations by forwarding to an AcadServiceClient and converting the service's
 * data-contract hyperlink and SHX text records into the plugin's own HyperLinkData, TextData and
 * TextFragment objects. The public query methods are thin wrappers over two private converters. In
 * those converters a null or empty layout name selects the "get all" service call, and any other
 * name selects the intersect call. ProcessHyperLinks and ProcessSHXText only forward the request.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.MilaVan;
using System.Collections;

namespace Mirilix.MilaVan
{
    class AcadRemoteOperations : IAcadOperations
    {
        private AcadServiceClient m_oAcadService;
        public AcadRemoteOperations(AcadServiceClient pService)
        {
            this.m_oAcadService = pService;
        } 

        public void ProcessHyperLinks()
        {
            this.m_oAcadService.ProcessHyperLinks();
        }

        public IList<HyperLinkData> HyperLinksIntersectWith(string pLayout)
        {
            List<HyperLinkData> retList = GetHyperLinksFromService(pLayout);
            return retList;
        }

        /// <summary>
        /// A null service result yields an empty list. Only bounds, URL and the model-space flag
        /// are copied into each new HyperLinkData.
        /// </summary>
        private List<HyperLinkData> GetHyperLinksFromService(string pLayout)
        {
            List<HyperLinkData> retList = new List<HyperLinkData>();
            IList<mirilix.datacontract.types.HyperLinkData> links = null;
            if (!string.IsNullOrEmpty(pLayout))
            {
                links = this.m_oAcadService.HyperLinksIntersectWith(pLayout);
            }
            else
            {
                links = this.m_oAcadService.HyperLinksGetAllData();
            }

            if (links != null)
            {
                foreach (var link in links)
                {
                    HyperLinkData newLink = new HyperLinkData();
                    newLink.BoundingBox = link.BoundingBox;
                    newLink.LowerLeft = link.LowerLeft;
                    newLink.UpperRight = link.UpperRight;
                    newLink.URL = link.URL;
                    newLink.IsOnModelSpace = link.IsOnModelSpace;
                    retList.Add(newLink);
                }
            }

            return retList;
        }

        public IList<HyperLinkData> HyperLinksGetAllData()
        {
            // Passing an empty layout routes to HyperLinksGetAllData on the service.
            List<HyperLinkData> retList = GetHyperLinksFromService(string.Empty);
            return retList;
        }

        public void ProcessSHXText()
        {
            this.m_oAcadService.ProcessSHXText();
        }

        public IList<TextData> SHXTextIntersectWith(string pLayout)
        {
            List<TextData> retList = GetSHXTextFromService(pLayout);
            return retList;
        }

        /// <summary>
        /// Each record and each of its fragments is copied field by field into new objects, and
        /// every record gets its own new fragment list.
        /// </summary>
        private List<TextData> GetSHXTextFromService(string pLayout)
        {
            List<TextData> retList = new List<TextData>();
            IList<mirilix.datacontract.types.TextData> texts = null;
            if (!string.IsNullOrEmpty(pLayout))
            {
                texts = this.m_oAcadService.SHXTextIntersectWith(pLayout);
            }
            else
            {
                texts = this.m_oAcadService.SHXTextGetAllData();
            }

            // Unlike the hyperlink converter, this loop does not check the service result for null
            // before iterating.
            foreach (var text in texts)
            {
                TextData newText = new TextData();
                newText.BoundingBox = text.BoundingBox;
                newText.FileName = text.FileName;
                newText.IsModelSpace = text.IsModelSpace;
                newText.IsMText = text.IsMText;
                newText.LowerLeft = text.LowerLeft;
                newText.Rotation = text.Rotation;
                newText.ScaleFactor = text.ScaleFactor;
                newText.Text = text.Text;
                newText.TextSize = text.TextSize;
                newText.UpperRight = text.UpperRight;
                newText.ViewportScale = text.ViewportScale;
                newText.IsOnModelSpace = text.IsOnModelSpace;
                newText.Fragments = new List<TextFragment>();

                foreach (var fragment in text.Fragments)
                {
                    TextFragment newFrag = new TextFragment();
                    newFrag.FontFile = fragment.FontFile;
                    newFrag.Height = fragment.Height;
                    newFrag.IsBold = fragment.IsBold;
                    newFrag.IsItalics = fragment.IsItalics;
                    newFrag.IsOverline = fragment.IsOverline;
                    newFrag.IsUnderlined = fragment.IsUnderlined;
                    newFrag.Location = fragment.Location;
                    newFrag.Rotation = fragment.Rotation;
                    newFrag.Text = fragment.Text;
                    newFrag.WidthFactor = fragment.WidthFactor;
                    newFrag.BoundingBox = fragment.BoundingBox;
                    newText.Fragments.Add(newFrag);
                }

                retList.Add(newText);
            }
            return retList;
        }

        public IList<TextData> SHXTextGetAllData()
        {
            IList<TextData> retList = GetSHXTextFromService(string.Empty);
            return retList;
        }
    }
}
