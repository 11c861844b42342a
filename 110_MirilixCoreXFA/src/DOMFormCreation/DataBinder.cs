using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.SOM;
using dataEvaluationContext = System.Collections.Generic.IEnumerable<Mirilix.Core.XFA.DOMRoots.XFATreeNode>;

namespace Mirilix.Core.XFA.DOMFormCreation
{
	/// <summary>
	/// Binds template nodes to data nodes and reshapes the data tree so that every bindable node
	/// has a data node.
	/// </summary>
	static class DataBinder
	{
		public static XFAData BindNodeToData(IBindable pCurrentNode, DataGroup pDataDOM, Boolean pAllowSameBind)
		{
            SOMExpression expression = pCurrentNode.SOMExpression;
			// The expression is read before the null check, so a null node throws
			// NullReferenceException rather than ArgumentNullException.
			if (pCurrentNode == null || pDataDOM == null || expression == null)
				throw new System.ArgumentNullException();
			// does the node specify a bind-match
			if (pCurrentNode.Match == BindMatch.none)
				return null;

			XFAData retVal = null;

			XFARoot xfa = pDataDOM.RootParent as XFARoot;

			if (pCurrentNode.Match == BindMatch.dataRef)
			{
				// if the bind match is dataRef - data binding must use this reference only
				// no need to inspect if this has already been bound - a node may be bound to multiple instances
				if (!String.IsNullOrEmpty(pCurrentNode.Ref))
					retVal = EstablishExplicitBind(pCurrentNode, xfa, pAllowSameBind);
			}
			else
			{
                // properly handle subform scope
                if (pCurrentNode is SubForm && (pCurrentNode as SubForm).scope == Scope.none)
                    return null;

				// if not dataRef (i.e. global, none, name)
				// try to find a 'reasonable' data node:
				// 1- look for explicit bind
				//	a- not bound - optionally bind and return
				//	b- bound - in the case of multiple instances - find the first unbound (otherwise continue)
				// 2- look for implied bind
				//	a- not bound - optionally bind and return
				//	b- bound - in the case of multiple instances - find the first unbound (otherwise continue)
				// 3- look for named binding (if global)
				// 4- see if "allow create binding" is specified and allow failed to bind (return null)
				// 5- see if there is a node with the correct name that has a value node and return the value node
				// 6- create a new data node (if explicit) or note (if templateMerge, also create data value if necessary)
				//


                var dataMatches = pDataDOM[new SOMExpression(SOMRootNode.data, expression.ExpressionParts.Skip(2).Cast<SOMExpressionPart>())];
                // Page content may share data that is already bound; other nodes take only the
                // first unbound match, and attributes are never chosen.
                if (dataMatches != null)
				{
                    if (pCurrentNode.IsPageContent)
                        retVal = dataMatches.FirstOrDefault(m => { return !(m as XFAData).IsAttribute; }) as XFAData;
                    else
                        retVal = dataMatches.FirstOrDefault(m => { return !(m as XFAData).IsBound && !(m as XFAData).IsAttribute; }) as XFAData;
                    
						
				}
				// if the retVal has not been set, we must make a new reference
				if (retVal == null)
				{
					// Non-short-circuit & with bools gives the same result as &&, because both
					// operands are plain values.
					if (xfa.Form.MergeMode == MergeMode.matchTemplate & pAllowSameBind)
					{
						retVal = CreateBinding(expression, xfa, pCurrentNode.IsDataValue);
					}
					else
					{
						String name = expression.LastPart.PartSingleName;
						int idx = expression.LastPart.PartIndex;

                        var _parent = pCurrentNode;
                        // Walks up to the nearest ancestor that already has data; the current
                        // node's own data is never used as the context.
                        do
                        {
                            _parent = _parent.BindableParent;
                        }
                        while (_parent != null && _parent.DataElement == null);


						if (_parent != null)
						{
							// First pass covers only the nearest bound ancestor and needs both
							// name and index to match.
							foreach (XFAData _c in _parent.DataElement.DirectChildren)
							{
								if (pCurrentNode.Match == BindMatch.global || !_c.IsBound)
								{
									if (!_c.IsAttribute && _c.name == name && _c.index == idx)
									{
										return _c;
									}
								}
							}
							_parent = pCurrentNode;
							// Second pass covers every bound ancestor up the chain, matches on
							// name alone, and ignores the index.
							while ((_parent = _parent.BindableParent) != null)
							{
								if (_parent.DataElement != null)
								{
									foreach (XFAData _c in _parent.DataElement.DirectChildren)
									{
										if (pCurrentNode.Match == BindMatch.global || !_c.IsBound)
										{
											if (!_c.IsAttribute && _c.name == name)
											{
												return _c;
											}
										}
									}
								}
							}
							_parent = pCurrentNode;
							// Third pass looks one level inside data values, where a name match is
							// enough. Page content may take these even when they are already
							// bound.
							while ((_parent = _parent.BindableParent) != null)
							{
								if (_parent.DataElement != null)
								{
									foreach (XFAData _c in _parent.DataElement.DirectChildren)
									{
										if (_c is DataValue && _c.DirectChildren != null)
										{
											foreach (XFAData _gc in _c.DirectChildren)
											{
                                                if (pCurrentNode.IsPageContent && _gc.name == name)
                                                {
                                                    return _gc;
                                                }
                                                else if (pCurrentNode.Match == BindMatch.global || !_gc.IsBound)
                                                {
                                                    if (_gc.name == name)
                                                    {
                                                        return _gc;
                                                    }
                                                }
											}
										}
									}
								}
							}
						}
					}
				}// if retVal == null
			}// if bind-match != dataRef
			return retVal;
		}

		#region Private Properties
		/// <summary>
		/// Resolves data element that has been explicitly declared
		/// </summary>
		/// <param name="pNodeToBind"></param>
		/// <param name="pXFA"></param>
		/// <returns></returns>
		private static XFAData EstablishExplicitBind(IBindable pNodeToBind, XFARoot pXFA, Boolean pForceBinding)
		{
			XFAData retVal = null;
			dataEvaluationContext ctx = null;
            SOMExpression Expression = new SOMExpression(pNodeToBind.Ref);
            if (Expression.IsRelativePath)
			{

                var localCtx = pNodeToBind;
                do
                {
                    localCtx = localCtx.BindableParent;
                }
                while (localCtx != null && localCtx.DataElement == null);

				if (localCtx != null)
					ctx = localCtx.DataElement[Expression];
			}
			else
			{
				ctx = pXFA[Expression];
			}
			if (ctx != null)
			{
				if (pForceBinding) // this explicitly allows the data element to be bound more than once
                    retVal = ctx.FirstOrDefault(m => { return !(m as XFAData).IsAttribute;}) as XFAData;
				else
                    retVal = ctx.FirstOrDefault(m => { return !(m as XFAData).IsBound && ! (m as XFAData).IsAttribute; }) as XFAData;
			}
			return retVal;
		}

		#region helper properties

        internal static DataGroup ConvertToDataGroup(DataValue pData)
		{
            // Converts only when the value is ambiguous, has no non-attribute children, and is not
            // nested in another data value; any other case returns null.
            if (!pData.IsAmbiguous || pData.nodes.OrderedNodes.Where((XFATreeNode n) => { return !(n as XFAData).IsAttribute; }).Any() || (pData.parent is DataValue))
                return null;

            // Reloads a copy of the element as a group, then puts it in the original's place so
            // sibling order is kept.
            var data = new Mirilix.Core.XFA.DOMData.DataLoader().LoadDataGroup(new XElement(pData.XMLDomNode as XElement));
            data.IsAmbiguous = false;
            pData.parent.nodes.insert(data, pData);
            pData.parent.nodes.remove(pData);


			return data;
		}

		/// <summary>
		/// Walks an absolute expression from the data root, or from the root subform's data for
		/// record expressions, and creates each missing step.
		/// </summary>
		public static XFAData CreateBinding(SOMExpression pSOM, XFARoot pXFA, Boolean pDataValue)
		{
			if (pSOM == null || pXFA == null)
				return null;

			if (!(pSOM.IsDataExpression || pSOM.IsFormExpression || pSOM.IsRecordExpression))
				return null;

			XFANode currentNode = null;
			if (pSOM.RootNode == SOMRootNode.record)
				currentNode = pXFA.Form?.RootSubform?.DataElement;
			else
				currentNode = pXFA.Form?.FormDataRoot;
			
			if (currentNode == null)
				throw new InvalidOperationException();

			// Skips the leading root parts of the expression; data expressions have one more root
			// part, so the walk starts at index 3.
			int idx = 2;
			int index = 0;
			bool found = false;
            // Assumes the parts sequence is a list; if it is not, the cast yields null and Count
            // throws.
            var Expressions = pSOM.ExpressionParts.Cast<SOMExpressionPart>() as IReadOnlyList<SOMExpressionPart>;

            XFAData retVal = null;

			if (pSOM.IsDataExpression)
				idx = 3;

			for (int i = idx; i < Expressions.Count; i++)
			{
				// if this is a class "type" expression - just skip it.
                if (Expressions[i].IsClassPart)
					continue;

				XFAData currentElem = null;

				// look for the next element in the node tree.
                if (!Expressions[i].IsAllSiblingPart)
				{
					// find out if this item already exists:
					index = 0;
					found = false;
					// this finds the "nth" instance with this name - not the "nth" element; since there may be other elements that do not have
					// the same name in between
					foreach (XFANode _xfanode in currentNode.DirectChildren)
					{
                        if(Expressions[i].PartSingleName == _xfanode.name)
						{
                            // The index counts only siblings that have the same name. For example,
                            // b[1] in children a,b,c,b is the fourth child.
                            if(Expressions[i].PartIndex == index++)
							{
								currentNode = _xfanode;
								found = true;
								break;
							}
						}
					}
					if (!found)
					{
                        // Appends enough same-named nodes to reach the requested index. For
                        // example, b[2] with no existing b creates three, and the walk continues
                        // from the last one.
                        while (index++ <= Expressions[i].PartIndex)
						{
							// if one of these is not the right name - we get a problem...

                            if (i == Expressions.Count - 1 & pDataValue)
                                currentElem = new DataValue(Expressions[i].PartSingleName);
                            else 
                            {
                                currentElem = new DataGroup(Expressions[i].PartSingleName);
                                // A data value cannot hold children, so it is first turned into a
                                // group in place.
                                if (currentNode is DataValue)
                                {
                                    currentNode = ConvertToDataGroup(currentNode as DataValue);

                                    if (currentNode == null) //shouldn't be null ever
                                        throw new InvalidOperationException();
                                }
                            }
                            
							currentNode.nodes.append(currentElem);
						}
						// The walk continues from the last node appended at this step.
						currentNode = currentElem;
					}
				}
				else // node.* <- currently not used, not really a valid data expression
				{
                    if (i == Expressions.Count - 1 & pDataValue)
                        currentElem = new DataValue(Expressions[i].PartSingleName);
					else
					{
                        currentElem = new DataGroup(Expressions[i].PartSingleName);
                        if (currentNode is DataValue)
                        {
                            currentNode = ConvertToDataGroup(currentNode as DataValue);

                            if (currentNode == null) //shouldn't be null ever
                            {
                                throw new InvalidOperationException();
                            }
                        }
                    }

					currentNode.nodes.append(currentElem);
					currentNode = currentElem;
				}
			}
			
			return currentNode as XFAData;
		}
		/// <summary>
		/// Same walk as above, but it starts from a given data node and accepts only relative
		/// expressions.
		/// </summary>
		public static XFAData CreateBinding(SOMExpression pSOM, XFAData pParent, Boolean pDataValue)
		{
			if (pSOM == null || pParent == null)
				return null;

			if (!pSOM.IsRelativePath)
				throw new ArgumentException();

			int index = 0;
			bool found = false;

			XFANode currentNode = pParent;
            var Expressions = pSOM.ExpressionParts.Cast<SOMExpressionPart>() as IReadOnlyList<SOMExpressionPart>;


            for (int i = 0; i < Expressions.Count; i++)
			{
				// if this is a class "type" expression - just skip it.
                if (Expressions[i].IsClassPart)
					continue;

				XFAData currentElem = null;

				// look for the next element in the node tree.
                if (!Expressions[i].IsAllSiblingPart)
				{
					// find out if this item already exists:
					index = 0;
					found = false;
					// this finds the "nth" instance with this name - not the "nth" element; since there may be other elements that do not have
					// the same name in between
					foreach (XFANode _xfanode in currentNode.DirectChildren)
					{
                        if(Expressions[i].PartSingleName == _xfanode.name)
						{
                            if(Expressions[i].PartIndex == index++)
							{
								currentNode = _xfanode;
								found = true;
								break;
							}
						}
					}
					if (!found)
					{
                        while (index++ <= Expressions[i].PartIndex)
						{
							// if one of these is not the right name - we get a problem...

                            if (i == Expressions.Count - 1 & pDataValue)
                                currentElem = new DataValue(Expressions[i].PartSingleName);
                            else
                            {
                                currentElem = new DataGroup(Expressions[i].PartSingleName);
                                if (currentNode is DataValue)
                                {
                                    currentNode = ConvertToDataGroup(currentNode as DataValue);

                                    if (currentNode == null) //shouldn't be null ever
                                        throw new InvalidOperationException();
                                }
                            }

							currentNode.nodes.append(currentElem);
						}
						currentNode = currentElem;
					}
				}
				else // node.* <- currently not used, not really a valid data expression
				{
                    if (i == Expressions.Count - 1 & pDataValue)
                        currentElem = new DataValue(Expressions[i].PartSingleName);
					else
					{
                        currentElem = new DataGroup(Expressions[i].PartSingleName);
                        if (currentNode is DataValue)
                        {
                            currentNode = ConvertToDataGroup(currentNode as DataValue);

                            if (currentNode == null) //shouldn't be null ever
                            {
                                throw new InvalidOperationException();
                            }
                        }
                    }

					currentNode.nodes.append(currentElem);
					currentNode = currentElem;
				}
			}
			return currentNode as XFAData;
		}
		/// <summary>
		/// Recursively makes sure every bindable child of a parent has data under the parent's
		/// data, and creates or moves data nodes as needed.
		/// </summary>
		private static void Normalize(IBindable pParent, XFAData pDataParent)
		{
			foreach (IBindable _pBindable in pParent.BindableChildren)
			{
				if (_pBindable.DataElement != null)
				{
					// see if we're allowed to rebind.
					if (_pBindable.Match == BindMatch.none && _pBindable.DataElement.parent != pParent.DataElement)
					{
						// reparent it to the correct parent;
						(_pBindable.DataElement.parent as XFATreeNode).nodes.remove(_pBindable.DataElement);
						(pDataParent as XFATreeNode).nodes.append(_pBindable.DataElement);
					}
					// Data values are leaves, so only container nodes are descended into.
					if (!_pBindable.IsDataValue)
						Normalize(_pBindable, _pBindable.DataElement);
				}
				// databings have a reffrence, but we need to create some to bind to.
				else if (_pBindable.Match == BindMatch.dataRef)
				{
					SOMExpression _pRef = new SOMExpression(_pBindable.Ref);
					if (_pRef.IsRelativePath)
					{
						// A relative ref is resolved against the current data parent's own
						// expression.
						_pBindable.DataElement = CreateBinding(pDataParent.SOMExpression.Append(_pRef), pDataParent.XFARoot, _pBindable.IsDataValue);
					}
					else
					{
						_pBindable.DataElement = CreateBinding(_pRef, pDataParent.XFARoot, _pBindable.IsDataValue);
					}
					// if we created a dataValue - set the contents to be the standard text value of what we were creating
					DataValue _pValueDataNode = _pBindable.DataElement as DataValue;
					if (_pValueDataNode != null)
					{
						if (_pBindable.IsDOMValueRT)
							_pValueDataNode.SetRichTextValue(_pBindable.DOMValue, false);
						else
							_pValueDataNode.SetFlatTextValue(_pBindable.DOMValue, false);
					}
					if (!_pBindable.IsDataValue)
						Normalize(_pBindable, _pBindable.DataElement);
				}
				// global bind we need to search the entire data dom to tbind to exising nodes or create new ones
				else if (_pBindable.Match == BindMatch.@global)
				{
					if (!String.IsNullOrEmpty(_pBindable.BindName))
					{
                        // find root node that we could/should bind to.
                        var _pRoot = (pDataParent.RootParent as XFARoot).Form.RootSubform.DataElement;
                        if (_pRoot is DataGroup)
                        {
                            var dg = _pRoot as DataGroup;
                            var node = (dg.nodes as XFATreeList).namedItem(_pBindable.BindName) as XFAData;
                            if (node != null)
                            {
                                _pBindable.DataElement = node;
                            }
                            else if (_pBindable.IsDataValue)
                            {
                            //	build a new dataValue.
                            var dataElement = new DataValue(_pBindable.BindName);
                            if (_pBindable.IsDOMValueRT) // populate the new DataElement with a copy of the current DOMNote.
                                dataElement.SetRichTextValue(_pBindable.DOMValue, false);
                            else
                                dataElement.SetFlatTextValue(_pBindable.DOMValue, false);

                            dg.nodes.append(dataElement);
                            _pBindable.DataElement = dataElement;
                            }
                            else
                            {
                            var dataElement = new Mirilix.Core.XFA.DOMData.DataGroup(_pBindable.BindName);

                            dg.nodes.append(dataElement);
                            _pBindable.DataElement = dataElement;
                            }
                        }
					}
				}
				else
				{
					// if this has no match type for the relative data node, bind to a new data node of the same name, otherwise bind to existing one.
					XFAData _pCurrentData = null;
					foreach (XFANode _pNode in pDataParent.DirectChildren)
					{
						// Takes the first unbound data child with the bind name. This child is
						// used only when the match rule is not none.
						if (!(_pNode as XFAData).IsBound && _pNode.name == _pBindable.BindName)
						{
							_pCurrentData = _pNode as XFAData;
							break;
						}
					}

					if (_pBindable.IsDataValue)
					{
						if (_pBindable.Match != BindMatch.none)
						{
							if (_pCurrentData != null)
							{
								_pBindable.DataElement = (XFAData)_pCurrentData;
							}
							else if (_pBindable.BindName != null)
							{
								DataValue _vD = new DataValue(_pBindable.BindName);
								if (_pBindable.IsDOMValueRT)
								{
									// populate the new DataElement with a copy of the current DOMNote.
									_vD.SetRichTextValue(_pBindable.DOMValue, false);
								}
								else
								{
									_vD.SetFlatTextValue(_pBindable.DOMValue, false);
								}
								pDataParent.nodes.append(_vD);
								_pBindable.DataElement = _vD;
							}
						}
					}
					else
					{
						// Children are normalized against the parent's data unless a data node was
						// found or created for this node. Nodes with match rule none also land
						// here, and they recurse under the parent.
						XFAData _pNormalizer = pDataParent;
						if (_pBindable.Match != BindMatch.none)
						{
							if (_pCurrentData != null)
							{
								_pNormalizer = _pCurrentData;
								_pBindable.DataElement = _pCurrentData;
							}
							else if (_pBindable.BindName != null)
							{
								DataGroup _pDataElement = new DataGroup(_pBindable.BindName);
                                // A group cannot be appended under a data value, so the value is
                                // converted to a group first, as in the binding walk.
                                if (pDataParent is DataValue)
                                {
                                    pDataParent = ConvertToDataGroup(pDataParent as DataValue);

                                    if (pDataParent == null) //shouldn't be null ever
                                    {
                                        throw new System.InvalidOperationException();
                                    }
                                }
                                pDataParent.nodes.append(_pDataElement);
								_pBindable.DataElement = _pDataElement;
								_pNormalizer = _pBindable.DataElement;
							}
						}
						Normalize(_pBindable, _pNormalizer);
					}
				}
			}

		}
		public static void NormalizeSubTree(IBindable pParent)
		{
			if (pParent.DataElement == null)
				throw new ArgumentException();
			Normalize(pParent, pParent.DataElement);
		}

		/// <summary>
		/// Makes sure the datasets/data root and the root subform's data exist, then normalizes the
		/// whole form. It returns false only when there is no root subform.
		/// </summary>
		public static Boolean ReNormalizeData(XFARoot pXFA, DataGroup pData, Form pForm)
		{
			DataGroup _pData = pData;
			IBindable _pRoot = pForm.RootSubform;
			if (_pRoot == null)
				return false;

			// make sure we have a parent for all our items.

			if (_pData == null)
			{
				// When no data is present, a datasets element with a data child is created in the
				// XFA data namespace and set as the form's data root.
				XNamespace xfadata = "http://www.xfa.org/schema/xfa-data/1.0/"; 
				DataModel _pDataModel = new DataModel(new XElement(xfadata + "datasets", new XAttribute(XNamespace.Xmlns + "xfa", xfadata)));
				pXFA.nodes.append(_pDataModel);
				DataGroup _pDataElement = new DataGroup(new XElement(xfadata + "data"));
				_pDataModel.nodes.append(_pDataElement);
				pForm.FormDataRoot = _pDataElement;
				_pData = _pDataElement;
			}

			if (_pRoot.DataElement == null)
			{
				DataGroup _pDataElement = new DataGroup(_pRoot.BindName);
				_pData.nodes.append(_pDataElement);
				_pRoot.DataElement = _pDataElement;
			}
			Normalize(_pRoot, _pRoot.DataElement);
			return true;
		}
		#endregion
		#endregion
	}
}
