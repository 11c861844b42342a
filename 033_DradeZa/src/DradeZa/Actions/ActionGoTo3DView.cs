/*
 * Wraps a GoTo3DView action dictionary, whose TA entry references a 3D annotation and whose V
 * entry selects one of that annotation's views. TargetAnnotation finds the annotation by scanning
 * the document's pages for the TA reference, and View interprets V by its PDF type relative to
 * that annotation. Edit sets both entries and re-registers the dictionary as an exclusion field,
 * and Execute makes the resolved view current through the annotation's command center. GetData and
 * SetData regenerate the TA and V references around the base class copy logic.
 */
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DradeZa.Actions
{
    public class ActionGoTo3DView : AAction
    {
        internal ActionGoTo3DView(Document pDoc, PDFTypes.PDFDictionary pDict) :
            base(pDoc, pDict)
        { }

        internal ActionGoTo3DView(Document pDoc) :
            base(pDoc, "GoTo3DView")
        {
        }

        /// <summary>
        /// Only an indirect reference in TA is honoured. The first page whose FindAnnotation
        /// matches ends the search, and if that annotation is not an Annotation3D the getter
        /// returns null without checking later pages.
        /// </summary>
        public DradeZa.Annotations.Annotation3D TargetAnnotation
        {
            get
            {
                if ((m_dictionary.ContainsKey("TA")) && (m_dictionary["TA"] is PDFTypes.PDFXRefPtr))
                {
                    PDFTypes.PDFXRefPtr xrefPtr = (PDFTypes.PDFXRefPtr)m_dictionary["TA"];
                    foreach (Page pPage in m_oDoc.DocCatalog.Pages)
                    {
                        Annotations.Annotation aAnnot= pPage.FindAnnotation(xrefPtr);
                        if (aAnnot != null)
                        {
                            return aAnnot as DradeZa.Annotations.Annotation3D;
                        }
                    }
                }
                return null;
            }
            private set
            {
                // A reference clone is stored instead of the annotation's dictionary itself, and
                // assigning null removes TA entirely.
                if (value != null)
                    m_dictionary["TA"] = ((DradeZa.DocObject)value).CloneAsReference();
                else
                    m_dictionary.Remove("TA");
            }
        }

        /// <summary>
        /// Gets or sets the target 3D view for this action. If the value is a string, 
        /// the view as named by that string in the current target view's annotation 
        /// is the target. If the value is an integer, the view at that position within
        /// the current target's annotation view list is the target. If the value is
        /// a dictionary, the dictionary is a view in the current target annotation. 
        /// If the value is a name, it is a navigation operation relative to the current 
        /// view as defined by ISO 32000-1
        /// </summary>
        public View3D View
        {
            get
            {
                DradeZa.PDFTypes.PDFObject viewRaw;
                // V is resolved first so that an indirect entry works too. TargetAnnotation is
                // recomputed on each access, so every branch below rescans the pages.
                if ((viewRaw = m_oDoc.ResolveObjectEx(m_dictionary["V"])) != null
                    && TargetAnnotation != null)
                {
                    if (viewRaw is DradeZa.PDFTypes.PDFDictionary)
                    {
                        return new View3D(TargetAnnotation, (viewRaw as DradeZa.PDFTypes.PDFDictionary));
                    }
                    else if (viewRaw is DradeZa.PDFTypes.PDFNumber)
                    {
                        // The index applies to Views, not ViewsWithDefault. With three views, V=3
                        // or V=-1 falls through and the getter returns null.
                        int viewIndex = (viewRaw as DradeZa.PDFTypes.PDFNumber).ValueInt;
                        var viewNames = TargetAnnotation.Views;
                        if (viewNames != null && viewIndex >= 0 && viewIndex < viewNames.Count)
                        {
                            return viewNames[viewIndex];
                        }
                    }
                    else if (viewRaw is DradeZa.PDFTypes.PDFString)
                    {
                        // The decoded text is matched against InternalName in ViewsWithDefault,
                        // and the first match wins.
                        string gotoViewName = new DradeZa.PDFTypes.Extended.PDFTextString(viewRaw as DradeZa.PDFTypes.PDFString).Value;
                        var viewNames = TargetAnnotation.ViewsWithDefault;
                        foreach (var view in viewNames)
                        {
                            if (view.InternalName == gotoViewName)
                            {
                                return view;
                            }
                        }
                    }
                    else if (viewRaw is DradeZa.PDFTypes.PDFName)
                    {
                        // The current view's position in ViewsWithDefault is the base for the
                        // relative navigation below. It stays -1 if the current view is not in
                        // that list.
                        string currentViewName = TargetAnnotation.CommandCenter.RenderState.CurrentView.InternalName;
                        var viewNames = TargetAnnotation.ViewsWithDefault;

                        string navOp = (viewRaw as DradeZa.PDFTypes.PDFName).Value;
                        int gotoViewIndex = -1;

                        // Find index of current view
                        for (int i = 0; i < viewNames.Count; i++)
                        {
                            if (viewNames[i].InternalName == currentViewName)
                            {
                                gotoViewIndex = i;
                                break;
                            }
                        }

                        switch (navOp)
                        {

                            // "F" selects index 0, or -1 when the list is empty.
                            case "F":
                                gotoViewIndex = 0;
                                if (viewNames.Count == 0)
                                    gotoViewIndex = -1;
                                break;
                            // "N" wraps around. With three views and the current view at index 2,
                            // the index goes 2 → 3 → 0. If the current view was not found, -1
                            // becomes 0.
                            case "N":
                                gotoViewIndex++;
                                if (viewNames.Count == 0)
                                    gotoViewIndex = -1;
                                else if (gotoViewIndex >= viewNames.Count)
                                    gotoViewIndex = 0;
                                break;
                            // "P" wraps the other way. With three views and the current view at
                            // index 0, the index goes 0 → -1 → 2. A not-found current view goes -1
                            // → -2 → 2.
                            case "P":
                                gotoViewIndex--;
                                if (viewNames.Count == 0)
                                    gotoViewIndex = -1;
                                else if (gotoViewIndex < 0)
                                    gotoViewIndex = viewNames.Count - 1;
                                break;
                            // "L" selects the last index, which is -1 for an empty list.
                            case "L":
                                gotoViewIndex = viewNames.Count - 1;
                                break;
                            // "D" passes -1 to GetViewWithDefault, the same index the other cases
                            // use for an empty list.
                            case "D":
                                gotoViewIndex = -1;
                                break;
                            // An unrecognised name keeps the current view's index, so the getter
                            // returns the current view again.
                            default:
                                break;
                        }

                        return TargetAnnotation.GetViewWithDefault(gotoViewIndex);
                    }
                }
                return null;
            }
            private set
            {
                // As with TA, V holds a reference clone, and null removes the entry.
                if (value != null)
                    m_dictionary["V"] = value.CloneAsReference();
                else
                    m_dictionary.Remove("V");
            }
        }

        public void Edit(Annotations.Annotation3D pAnnotation3D, View3D pView3D)
        {
            // The registration keyed by the dictionary's GUID is dropped before TA and V change,
            // and it is added again afterwards against the edited dictionary.
            if (m_bAdded)
            {
                m_oDoc.RemoveExclusionField(m_dictionary.GUID);
                m_bAdded = false;
            }

            TargetAnnotation = pAnnotation3D;
            View = pView3D;

            // Any earlier registration was removed above, so the field is registered here.
            if (!m_bAdded)
            {
                m_oDoc.AddExclusionField(m_dictionary);
                m_bAdded = true;
            }
        }
        public override bool Execute(Mirilix.JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            try
            {
                // Both getters are read once into locals because each access rescans the pages. A
                // missing target or view skips the change and still returns true.
                var targetAnnotation = TargetAnnotation;
                if (targetAnnotation != null)
                {
                    var view = View;
                    if (view != null)
                    {
                        targetAnnotation.CommandCenter.SetAsCurrentView(view, null, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while resolving or applying the view is reported and turned into a
                // false result instead of propagating.
                PDFUtil.Report.Err(ex);
                return false;
            }

            return true;
        }

        public override string TextType
        {
            get { return Mirilix.Properties.Resources.Msg3DView; }
        }

        public override string TextDescription
        {
            get { return Mirilix.Properties.Resources.Str3DView; }
        }

        protected override bool CanCopy
        {
            get
            {
                return true;
            }
        }

        internal override void GetData(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, DradeZa.PDFTypes.PDFDictionary pDict)
        {
            // The base copy runs first, and the TA and V references in the output dictionary are
            // then regenerated.
            base.GetData(pGlobalResIDTable, pResPrefix, pDict);

            RegenerateRef(pDict, "TA");
            RegenerateRef(pDict, "V");
        }

        internal override bool SetData(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, DradeZa.PDFTypes.PDFDictionary pDict)
        {
            // This mirrors GetData in reverse order: the TA and V references are rebuilt from the
            // global ID table before the base class consumes the dictionary.
            RegenerateRefWithGlobalIDs(pDict, "TA");
            RegenerateRefWithGlobalIDs(pDict, "V");
            return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
        }
    }
}
