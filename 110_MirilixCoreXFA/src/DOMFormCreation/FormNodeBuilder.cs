using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.PictureClause;
using System.Xml.Linq;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMFormCreation
{
    static class FormNodeBuilder
    {
        /// <summary>
        /// A subtree counts as bound when any node in it holds a data element, ignoring global
        /// matches and dataRef matches on page content, so those alone never keep a repeated
        /// instance alive.
        /// </summary>
        private static bool SubTreeIsBound(XFANode pParent)
        {
            if (pParent is IBindable bNode && bNode.DataElement != null && bNode.Match != DOMHierarchy.BindMatch.global && !(bNode.Match == DOMHierarchy.BindMatch.dataRef && bNode.IsPageContent))
            {
                return true;
            }
            else
            {
                foreach (var child in pParent.Children)
                {
                    if (SubTreeIsBound((XFANode)child))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends to pCurrentNode one clone per template child, binds it to pData when merging and
        /// recurses; repeatable children also get an instance manager and extra instances while
        /// data keeps binding.
        /// </summary>
        public static void BuildFormChildren(XFANode pCurrentNode, DataGroup pData, bool pMergeWithData, bool pAllowSameBinding = true)
        {
            // Nodes without a template, or whose template has no children, are leaves and end the
            // recursion.
            if (pCurrentNode.TemplateRef == null || pCurrentNode.TemplateRef.DirectChildren == null)
            {
                return;
            }

            //n.b. Termination Criterion: Since pTemplate is a tree, eventually some node will have no children causing the recursion to terminate.

            bool formSetChildFound = false;

            // Only a subform set can change this; every other parent is treated as ordered, so the
            // choice logic below never runs.
            DOMHierarchy.SubFormSetRelation subFormSetRelation = DOMHierarchy.SubFormSetRelation.ordered;

            if (pCurrentNode is DOMHierarchy.SubFormSet asSFSet)
            {
                subFormSetRelation = asSFSet.relation;
            }

            /////Loop through each direct child of the node in the template
            foreach (XFATreeNode dChild in pCurrentNode.TemplateRef.DirectChildren)
            {
                XFANode dc = dChild as XFANode;

                //n.b. we will now safely assume that pTemplateDataNode cannot be a nonstructural item (IPseudoModel)

                //Build a number of those nodes:
                Int32 NodesToBuild = 1;

                //n.b. IRepeatable nodes are necessarily structural nodes (Page, Sub Form, Sub Form Set)
                if (dc is IRepeatable asRepeatable)
                {
                    ///For each repeatable child we build n children. 
                    ///If no data has been provided then we just build n as stated by initial instances.
                    ///Else we build n as defined by the min instances.
                    ///Then we continue building out for each instance of child bound against data until all bound instances are built.
                    ///Do not rebuild against data if an ancestor of equivalent type (SubForm or SubFormSet) has already been built against data
                    ///      as seen in Adobe preview even though not demonstrated as required in specification.
                    if (pData == null || pData.Children.Count == 0)
                    {
                        // With no data, or an empty data group, the initial instance count is
                        // used; otherwise the minimum count, and data drives any further
                        // instances.
                        NodesToBuild = asRepeatable.InitialInstances;
                    }
                    else
                    {
                        NodesToBuild = asRepeatable.MinInstances;
                    }

                    if (dc is DOMHierarchy.SubForm)
                    {
                        // The instance manager is appended before the instances it manages, so it
                        // precedes them among the parent's children.
                        pCurrentNode.nodes.append(new DOMHierarchy.InstanceManager(dc as DOMHierarchy.SubForm));
                    }
                    else if (dc is DOMHierarchy.SubFormSet)
                    {
                        pCurrentNode.nodes.append(new DOMHierarchy.InstanceManager(dc as DOMHierarchy.SubFormSet));
                    }
                }

                // Under a choice set, once one subform or set child has bound, later subform and
                // set siblings are skipped; other node kinds are still built.
                if (!(dc is DOMHierarchy.SubForm || dc is DOMHierarchy.SubFormSet) || !formSetChildFound)
                {


                    for (var i = 0; i < NodesToBuild; i++)
                    {
                        //Clone the template's node to be added to the form.
                        //n.b. Clone sets template ref
                        XFANode newFormNode = dc.Clone();


                        IBindable fne = newFormNode as IBindable;

                        pCurrentNode.nodes.append(newFormNode);

                        //Bind newFormNode to data
                        if (pMergeWithData && fne != null && pData != null && newFormNode.SOMExpression != null)
                        {
                            fne.DataElement = DataBinder.BindNodeToData(fne, pData, pAllowSameBinding);
                        }

                        /////Recurse through children of newFormNode's template
                        BuildFormChildren(newFormNode, pData, pMergeWithData, pAllowSameBinding);

                        // Under a choice set an unbound subform or set instance is removed, so
                        // only a child that actually matched data stays.
                        if (subFormSetRelation == DOMHierarchy.SubFormSetRelation.choice)
                        {
                            // Once any instance has bound, the flag stays set so later siblings
                            // are skipped.
                            bool instanceBound = SubTreeIsBound(newFormNode);
                            formSetChildFound |= instanceBound;
                            if (!instanceBound)
                            {
                                if (dc is DOMHierarchy.SubForm || dc is DOMHierarchy.SubFormSet)
                                {
                                    pCurrentNode.nodes.remove(newFormNode);
                                }
                            }
                        }
                    }

                    //If the template node is repeatable, take a look to see if any more instances should be created.

                    if (dc is IRepeatable repeatableChild)
                    {
                        // Keeps adding instances until the maximum is reached or a new instance
                        // finds no data; MaxInstances of -1 means no limit.
                        while (true)
                        {
                            Int32 nMaxInstances = repeatableChild.MaxInstances;

                            if (nMaxInstances != -1)
                            {
                                // NodesToBuild now counts instances built: with min 1 and max 3,
                                // the loop may add a second and third, then stops at 4.
                                if (++NodesToBuild > nMaxInstances)
                                {
                                    break;
                                }
                            }

                            XFANode newFormNode = dc.Clone();
                            IBindable fne = newFormNode as IBindable;

                            pCurrentNode.nodes.append(newFormNode);

                            //Bind newFormNode to data
                            if (fne != null && pMergeWithData && pData != null && newFormNode.SOMExpression != null)
                            {
                                // Extra instances bind with same-binding disallowed so each one
                                // takes data not already used, which is what lets the loop end.
                                fne.DataElement = DataBinder.BindNodeToData(fne, pData, false);
                            }

                            /////Recurse through children of newFormNode's template
                            BuildFormChildren(newFormNode, pData, pMergeWithData, false);

                            // An instance that bound nothing is discarded and ends the loop, so at
                            // most one trial clone is made past the data.
                            if (!SubTreeIsBound(newFormNode))
                            {
                                //Remove Unused Repeatable Nodes
                                pCurrentNode.nodes.remove(newFormNode);
                                break;
                            }
                            else if (subFormSetRelation == DOMHierarchy.SubFormSetRelation.choice)
                            {
                                formSetChildFound = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks first for a group named after the form root in any data set, then falls back to
        /// the first dataGroup in any set; returns null when neither exists.
        /// </summary>
        static DataGroup FindRootDataGroup(IReadOnlyList<DataGroup> dataSets, string pFormRoot)
        {
            DataGroup pDataRootGroup = null;

            foreach (var ds in dataSets)
            {
                if (
                    (pDataRootGroup = ds[new SOMExpression("$." + pFormRoot)].FirstOrDefault() as DataGroup)
                    != null
                )
                {
                    return pDataRootGroup;
                }
            }

            foreach (var ds in dataSets)
            {
                if (
                    (pDataRootGroup = ds["dataGroup"].FirstOrDefault() as DataGroup)
                    != null
                )
                {
                    return pDataRootGroup;
                }
            }

            return pDataRootGroup;
        }

        public static void CreateFormDOM(XFARoot pXFA, bool pIsDynamic, bool adjustData)
        {
            //This operation is (presently) only defined on XFA documents that define an XDP package.
            //When defining an XDP we would expect a few things, XFA=Template DataModel? DataSet(s)?, and other packet defintions..
            //In those packets, we would expect specific concessions which we are not providing for in the implementation.
            //Faulting out here prevents creation of an improper document.
            if (pXFA.Template == null)
            {
                // A form can only be built from a template; without one nothing is appended to
                // pXFA.
                throw new InvalidOperationException();
            }

            //Form roots are defined within the xfa-data namespace 
            XNamespace dsNamespace = XNamespace.Get("http://www.xfa.org/schema/xfa-data/1.0/");

            var formRoot = new Form(pXFA, pIsDynamic, adjustData);

            pXFA.nodes.append(formRoot);

            var subForms = pXFA.Template.SubForms;
            // The form root is still appended even when the template has no subforms, leaving an
            // empty form.
            if (subForms == null || subForms.Count < 1) { return; }

            //n.b. we are assuming there only exists exactly one form child structural model
            //     i.e. the die is cast.
            var tStructure = subForms[0].Clone() as DOMHierarchy.SubForm;

            formRoot.nodes.append(tStructure);


            if (pXFA.DataSet == null)
            {
                // With no data sets the form is built from template counts alone and nothing is
                // bound.
                BuildFormChildren(tStructure, null, false, true);
            }
            else
            {
                /////Find occurrence of child form structured data within datasets

                //Top Level form and data children
                DataGroup dataRoot = null;
                DataGroup formData = null;

                IReadOnlyList<DataGroup> rootDataNodes = pXFA.DataSet.RootDataNodes;

                if (rootDataNodes.Count > 0)
                {
                    formData = FindRootDataGroup(rootDataNodes, tStructure.name);
                    if (formData != null)
                    {
                        //No need to build upon the root node of the data irrelevant to the form instance, build only for the structure.
                        tStructure.DataElement = formData;
                        // Binding starts from the parent of the matched group so the root
                        // subform's children resolve against that group's level.
                        dataRoot = formData.parent as DataGroup;
                    }
                    else
                    {
                        dataRoot = rootDataNodes[0];
                    }
                }
                else
                {
                    // With no root data nodes an empty data element is created and attached so the
                    // form always has a data root.
                    dataRoot = new DataGroup(new XElement(dsNamespace + "data"));
                    pXFA.DataSet.nodes.append(dataRoot);
                }

                // Set before building so nodes created during binding can reach the data root
                // through the form.
                pXFA.Form.FormDataRoot = dataRoot;

                /////Build upon the structure of the tempate using the bound dataRoot located in the datasets of the document.
                BuildFormChildren(tStructure, dataRoot, true, true);
            }
        }
    }
} //EOF
