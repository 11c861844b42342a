/*
 * Wraps a PDF GoTo3DView action, whose TA entry refers to a 3D annotation and whose V entry
 * selects a view of it. TargetAnnotation finds the annotation by searching each page's annotations
 * for that reference. View interprets V against that annotation, so TA has to resolve before any
 * view can be returned. Edit writes both entries through the private setters and adds the
 * dictionary on first use, and Execute reads them back to make the view current. GetData and
 * SetData copy the two entries along with the base data.
 */
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics3D;
using DradeZa.Properties;
using DradeZa.Util;
using System;
using System.Collections.Generic;

namespace DradeZa.Actions
{
    /// <summary>
    /// Represents a PDFAction that changes the current pages display to 3D
    /// </summary>
    public class ActionGoTo3DView : AAction
    {
        #region Constants

        /// <summary>
        /// Key holding the reference to the target 3D annotation.
        /// </summary>
        private const string KEY_TA = "TA";
        /// <summary>
        /// Key holding the view selector, which can be a dictionary, number, string or name.
        /// </summary>
        private const string KEY_V = "V";
        #endregion

        #region Constructors

        internal ActionGoTo3DView(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict)
        {
        }

        internal ActionGoTo3DView(Document pDoc) : base(pDoc, "GoTo3DView")
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The target 3D annotation in this action.
        /// </summary>
        public Annotation3D TargetAnnotation
        {
            get
            {
                // Only an indirect reference is searched for; any other value of TA yields null.
                var vTA = m_oDict[KEY_TA] as PDFXRefPtr;

                if (vTA != null)
                {
                    // Pages are scanned in order and the first page holding the reference wins; a
                    // matching annotation that is not 3D gives null.
                    foreach (Page vPage in m_oDoc.DocCatalog.Pages)
                    {
                        Annotation vAnnot = vPage.Annotations.Find(vTA);
                        if (vAnnot != null)
                        {
                            return vAnnot as Annotation3D;
                        }
                    }
                }
                return null;
            }
            private set
            {
                // Assigning null removes the entry rather than storing a null value.
                if (value == null)
                {
                    m_oDict.Remove(KEY_TA);
                }
                else
                {
                    m_oDict[KEY_TA] = value.PDFXRefPtr;
                }
            }
        }

        /// <summary>
        /// The target view in this action. This can be either a dictionary (that describes the view), a number (that represents the index of the predefined view in the parent 3d annotation), a text string, or as a name - which is the current view, first view, last view, next, previous, protractor.
        /// </summary>
        public View3D View
        {
            // Returns null when V is missing, when the target annotation cannot be found, or when
            // V does not resolve to a view.
            get
            {
                PDFObject vV = m_oDoc.GetXRefItem(m_oDict[KEY_V]);

                if (vV != null)
                {
                    Annotation3D vModel = TargetAnnotation;
                    if (vModel != null)
                    {
                        if (vV is PDFDictionary vCustomView)
                        {
                            return new View3D(vModel, vCustomView);
                        }

                        if (vV is PDFNumber vViewnumber)
                        {
                            // A number indexes Views, which lacks the default view; an index
                            // outside the list falls through to null.
                            int nVar = vViewnumber.ValueInt;

                            List<View3D> vViews = vModel.Views;

                            if (vViews != null && nVar >= 0 && nVar < vViews.Count)
                            {
                                return vViews[nVar];
                            }
                        }
                        else if (vV is PDFString vTextView)
                        {
                            // A string is matched against the internal names of ViewsWithDefault,
                            // and the first match is returned.
                            string vViewName = new PDFTextString(vTextView).Value;
                            List<View3D> vViews = vModel.ViewsWithDefault;
                            foreach (View3D vView3D in vViews)
                            {
                                if (vView3D.InternalName == vViewName)
                                {
                                    return vView3D;
                                }
                            }
                        }

                        //Special cases - these act like a list containing current, default, others
                        else if (vV is PDFName vSpecialView)
                        {
                            // Finds the current view's position in ViewsWithDefault, which stays
                            // -1 when the view is not in the list.
                            string vCurrentView = vModel.Scene.RenderState.CurrentView.InternalName;
                            List<View3D> vViews = vModel.ViewsWithDefault;

                            var nCurrentView = -1;
                            for (int i = 0; i < vViews.Count; i++)
                            {
                                if (vViews[i].InternalName == vCurrentView)
                                {
                                    nCurrentView = i;
                                    break;
                                }
                            }
                            switch (vSpecialView.Value)
                            {
                                // First view, or -1 for an empty list.
                                case "F": //first
                                    nCurrentView = 0;
                                    if (vViews.Count == 0)
                                    {
                                        nCurrentView = -1;
                                    }
                                    break;
                                case "N": //next
                                    // Next wraps to the start: with 3 views the current index 2
                                    // becomes 3 and then 0. A current index of -1 becomes 0.
                                    nCurrentView++;
                                    if (vViews.Count == 0)
                                    {
                                        nCurrentView = -1;
                                        break;
                                    }
                                    if (vViews.Count <= nCurrentView)
                                    {
                                        nCurrentView = 0;
                                    }

                                    break;
                                case "P":
                                    // Previous wraps to the end: with 3 views the current index 0
                                    // becomes -1 and then 2.
                                    nCurrentView--;
                                    if (vViews.Count == 0)
                                    {
                                        nCurrentView = -1;
                                        break;
                                    }
                                    if (nCurrentView < 0)
                                    {
                                        nCurrentView = vViews.Count - 1;
                                    }
                                    break;
                                case "L":
                                    // Last view; an empty list gives -1.
                                    nCurrentView = vViews.Count - 1;
                                    break;
                                case "D": //default
                                    // The default case and an empty list give -1. Unknown names
                                    // keep the current index, and GetView3D receives whatever
                                    // index results.
                                    nCurrentView = -1;
                                    break;
                                default:
                                    break;
                            }

                            return vModel.GetView3D(nCurrentView);
                        }
                    }
                }

                return null;
            }
            private set
            {
                if (value == null)
                {
                    m_oDict.Remove(KEY_V);
                }
                else
                {
                    // Views are always written as a text string of their internal name, which the
                    // getter resolves through ViewsWithDefault.
                    m_oDict[KEY_V] = new PDFTextString(value.InternalName).Encode();
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Edits this action.
        /// </summary>
        /// <param name="pAnnotation3D"></param>
        /// <param name="pView3D"></param>
        public void Edit(Annotation3D pAnnotation3D, View3D pView3D)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            // Both entries are written before the dictionary is first added, so the stored action
            // holds the new target and view together.
            TargetAnnotation = pAnnotation3D;
            View = pView3D;

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }
        /// <summary>
        /// Returns false only when an exception is raised and reported. A missing annotation or
        /// view does nothing and still returns true.
        /// </summary>
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            try
            {
                Annotation3D vModel = TargetAnnotation;
                if (vModel != null)
                {
                    View3D vView = View;
                    if (vView != null)
                    {
                        vModel.Scene.SetAsCurrentView(vView, true, true);
                    }
                }
            }
            catch (Exception vE)
            {
                PDFUtil.Report.Err(vE);
                return false;
            }


            return true;
        }

        public override string TextType => Resources.Msg3DView;

        public override string TextDescription => Resources.Str3DView;

        protected override bool CanCopy => true;

        internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            base.GetData(pGlobalResIDTable, pResPrefix, pDict);
            // Exports the annotation reference and view selector alongside the base action data.
            GetDataItem(pDict, KEY_TA);

            GetDataItem(pDict, KEY_V);
        }

        internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            // Restores both entries before the base data and returns the base result.
            SetDataItem(pDict, KEY_TA);

            SetDataItem(pDict, KEY_V);
            return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
        }
        #endregion
    }
}
