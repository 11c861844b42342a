using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Class to represent an Optional Content Order Dictionary.
	/// See PDF Spec 8.11.4.3.
	/// </summary>
	public class OCOrder : IComparable<OCOrder>
	{
		OCConfiguration _pConfig;
		List<OCOrder> _pChildren;
		OCOrder _pParent;
		OrderTypeEnum _pOrderType;
		OCGroup _pGroup;
		string _pTitle;

		internal static void FromPDFArray( OCProperties pOCProperties, OCConfiguration pConfig, OCOrder pParent, PDFArray pOArray )
		{
			FromPDFArray( pOCProperties, pConfig, pParent, pOArray, new List<PDFArray>() );
		}

		static void FromPDFArray( OCProperties pOCProperties, OCConfiguration pConfig, OCOrder pParent, PDFArray pOArray, List<PDFArray> pPath )
		{
			// pPath holds only the arrays on the current recursion path and each is popped on
			// exit. An array may repeat in sibling branches, but an array nested inside itself is
			// skipped, which prevents endless recursion.
			if ( pPath.Exists( pA => ReferenceEquals( pA, pOArray ) ) )
				return;
			pPath.Add( pOArray );

			OCOrder pLastAdded = pParent;
			var pDoc = pOCProperties.Document;
			// In a titled array the leading string becomes a group node, and the remaining entries
			// become its children.
			if ( HasTitle( pOArray ) )
			{
				var pTitleStr = pOArray[ 0 ] as PDFString;
				var sTitle = new PDFTextString(pTitleStr).Value;

				var pTempParent = new OCOrder( pConfig, pParent, sTitle );
				pParent.Add( pTempParent );
				pLastAdded = pTempParent;

				for ( var i = 1; i < pOArray.Length; ++i )
				{
					var pEntry = pOArray[ i ];
					if ( pEntry is PDFXRefPtr)
					{
						// Only references that resolve to arrays are replaced. Other references
						// stay as they are and are looked up as layers.
						var pResEntry = pDoc.Resolve( pEntry );
						if ( pResEntry is PDFArray)
							pEntry = pResEntry;
					}

					if ( pEntry is PDFArray pOrder)
					{
						// A titled sub-array nests under this title node.
						if ( HasTitle( pOrder ) )
						{
							FromPDFArray( pOCProperties, pConfig, pTempParent, pOrder, pPath );
						}
						else
						{
							// An untitled sub-array hangs under the layer added just before it, so
							// [A [B C]] makes B and C children of A. Before any layer is added, it
							// goes under the title node.
							FromPDFArray( pOCProperties, pConfig, pLastAdded, pOrder, pPath );
						}
					}
					else if ( pEntry is PDFXRefPtr pxr)
					{
						var pGroup = pOCProperties.GetObjectFromXRef( pxr ) as OCGroup;
						if ( pGroup != null )
						{
							pLastAdded = new OCOrder( pConfig, pTempParent, pGroup );
							pTempParent.Add( pLastAdded );
						}
					}
				}
				// The array is popped before the early return so that the path stays balanced.
				pPath.RemoveAt( pPath.Count - 1 );
				return;
			}

			for ( var i = 0; i < pOArray.Length; ++i )
			{
				var pEntry = pOArray[ i ];
				if ( pEntry is PDFXRefPtr)
				{
					var pResEntry = pDoc.Resolve( pEntry );
					if ( pResEntry is PDFArray)
						pEntry = pResEntry;
				}

				if ( pEntry is PDFArray pOrder)
				{
					if ( HasTitle( pOrder ) )
					{
						// A titled sub-array at this level becomes a sibling under pParent, not a
						// child of the last layer.
						FromPDFArray( pOCProperties, pConfig, pParent, pOrder, pPath );
					}
					else
					{
						// An untitled sub-array nests under the previous layer, or under pParent
						// if none was added yet.
						FromPDFArray( pOCProperties, pConfig, pLastAdded, pOrder, pPath );
					}
				}
				else if ( pEntry is PDFXRefPtr pxr)
				{
					var pGroup = pOCProperties.GetObjectFromXRef( pxr ) as OCGroup;

					if ( pGroup != null )
					{
						pLastAdded = new OCOrder( pConfig, pParent, pGroup );
						pParent.Add( pLastAdded );
					}
				}
			}
			pPath.RemoveAt( pPath.Count - 1 );
		}

		static bool HasTitle( PDFArray pOArray )
		{
			// An empty array has no title and yields no nodes.
			if ( pOArray.Length == 0 )
				return false;

			return pOArray[ 0 ] is PDFString;
		}

		internal OCOrder( OCConfiguration pOCConfiguration, OCOrder pParent, OCGroup pGroup )
		{
			_pConfig = pOCConfiguration;
			_pParent = pParent;
			_pGroup = pGroup;
			_pTitle = null;
			_pChildren = null;
			_pOrderType = OrderTypeEnum.Normal;
		}

		/// <summary>
		/// Constructs a category for the document
		/// </summary>
		public OCOrder( OCConfiguration pOCConfiguration, OCOrder pParent, string pGroupName )
		{
			_pConfig = pOCConfiguration;
			_pParent = pParent;
			_pGroup = null;
			_pChildren = null;
			_pTitle = pGroupName;
			_pOrderType = OrderTypeEnum.Group;
		}

		internal void Add( OCOrder pOO )
		{
			if ( _pChildren == null )
				_pChildren = new List<OCOrder>();
			_pChildren.Add( pOO );
		}

		/// <summary>
		/// Returns the OCConfiguration instance this OCGroup belongs to.
		/// </summary>
		public OCConfiguration OCConfiguration => _pConfig;

		/// <summary>
		/// Returns the child OCOrder of this OCOrder if any, otherwise null.
		/// </summary>
		public List<OCOrder> Children => _pChildren;


		/// <summary>
		/// Returns the parent OCOrder of this OCOrder if any, otherwise null.
		/// </summary>
		public OCOrder Parent => _pParent;

		/// <summary>
		/// Returns the first child OCOrder of this OCOrder if any, otherwise null.
		/// </summary>
		public OCOrder First => ( _pChildren != null && _pChildren.Count > 0 ) ? _pChildren[0] : null;

		/// <summary>
		/// Returns the last child OCOrder of this OCOrder if any, otherwise null.
		/// </summary>
		public OCOrder Last => ( _pChildren != null && _pChildren.Count > 0 ) ? _pChildren[_pChildren.Count - 1] : null;

		/// <summary>
		/// Tells the type of this OCOrder
		/// Normal: default for OCGroups etc.
		/// Group: groups together other OCGroups and OCOrders
		/// </summary>
		public OrderTypeEnum OrderType => _pOrderType;

		/// <summary>
		/// Gets the OCGroup at the order
		/// </summary>
		public OCGroup OCGroup => _pGroup;

		/// <summary>
		/// Gets the title of this order.
		/// If OrderType == Group, gets the title.
		/// If OrderType == Normal, gets the name of the OCGroup.
		/// </summary>
		public string Title => _pGroup != null ? _pGroup.Name : _pTitle ;

		/// <summary>
		/// Enum to check if a OCOrder is a normal group or has children.
		/// </summary>
		public enum OrderTypeEnum
		{
			/// <summary>
			/// Default type.
			/// </summary>
			Normal = 0,

			/// <summary>
			/// Type if you have a title.
			/// </summary>
			Group = 1,
		}

		/// <summary>
		/// Returns the order that matches the OCGroup given, otherwise null.
		/// </summary>
		public OCOrder GetOCOrderFromGroup( OCGroup pOCGroup )
		{
			OCOrder pOO;
			// A null group never matches here, so a search for null finds nothing.
			if ( pOCGroup != null && _pGroup == pOCGroup )
			{
				return this;
			}
			if ( _pChildren != null )
			{
				foreach ( var pOrder in _pChildren )
				{
					if ( ( pOO = pOrder.GetOCOrderFromGroup( pOCGroup) ) != null )
						return pOO;
				}
			}
			return null;
		}

		/// <summary>
		/// Iterator to return the children oc orders of the order.
		/// </summary>
		public IEnumerable<OCOrder> GetOCOrders()
		{
			// The walk is pre-order and includes this node first.
			yield return this;
			if ( _pChildren != null )
				foreach ( var pOrder in _pChildren )
					foreach ( var pOO in pOrder.GetOCOrders() )
						yield return pOO;
		}

		/// <summary>
		/// Iterator that recusivley gets all the ocgroups in the layer order.
		/// </summary>
		public IEnumerable<OCGroup> GetOCGroups()
		{
			if ( _pGroup != null )
				yield return _pGroup;
			if ( _pChildren != null )
				foreach ( var pOrder in _pChildren )
					foreach ( var pOO in pOrder.GetOCGroups() )
						yield return pOO;
		}

		/// <summary>
		/// Recusivley gets all the ocgroups and returns as list. Used for return listed ocgs for web service call.
		/// Does not include OCOrder Titles.
		/// </summary>
		public List<OCGroup> GetOCGroupsList()
		{
			var pOutList = new List<OCGroup>();
			if ( _pGroup != null )
				pOutList.Add( _pGroup );

			if ( _pChildren != null)
			{
				foreach ( var pChild in _pChildren)
					pOutList.AddRange( pChild.GetOCGroupsList() );
			}
			return pOutList;
		}

		internal void RemoveOCGroups( HashSet<OCGroup> pGroups )
		{
			if ( pGroups != null && _pChildren != null )
			{
				// Iterating backwards keeps the remaining indexes valid while items are removed. A
				// removed child takes its whole subtree with it.
				for ( var i = _pChildren.Count - 1; i >= 0; i-- )
				{
					if ( pGroups.Contains(_pChildren[i].OCGroup ) )
					{
						_pChildren.RemoveAt( i );
					}
					else
					{
						_pChildren[i].RemoveOCGroups( pGroups );
					}
				}
			}
		}

		internal void RemoveOCOrder(HashSet<OCOrder> pOrders )
		{
			if ( pOrders != null && _pChildren != null )
			{
				for ( var i = _pChildren.Count - 1; i >= 0; i-- )
				{
					if ( pOrders.Contains( _pChildren[i] ) )
					{
						// A removed order is not descended into, so its children go with it.
						_pChildren.RemoveAt( i );
					}
					else
					{
						_pChildren[i].RemoveOCOrder( pOrders );
					}
				}
			}
		}

		internal bool RemoveOCOrder( OCOrder pOCOrder)
		{
			var bFound = false;
			if ( pOCOrder != null && _pChildren != null )
			{
				for (var i = _pChildren.Count - 1; i >= 0; i --)
				{
					// The loop stops at the first direct child that matches. Children checked
					// before the match were already searched recursively.
					if ( _pChildren[i] == pOCOrder )
					{
						_pChildren.RemoveAt( i );
						bFound = true;
						break;
					}
					bFound |= _pChildren[i].RemoveOCOrder( pOCOrder );
				}
			}
			return bFound;
		}

		internal int CountOfOCGroup( OCGroup pOCGroup )
		{
			// The count covers this node and every descendant, so a layer listed twice in the
			// order counts as 2.
			var cnt = pOCGroup == null || pOCGroup != _pGroup ? 0 : 1;
			if ( pOCGroup != null && _pChildren != null )
			{
				foreach ( var pChild in _pChildren )
					cnt += pChild.CountOfOCGroup( pOCGroup );
			}
			return cnt;
		}

		internal void InsertOCOrder( int index, OCOrder pO )
		{
			if ( pO == null )
				return;
			if ( _pChildren == null )
				_pChildren = new List<OCOrder>();
			_pChildren.Insert( index, pO );
			// The inserted order is re-parented to this node. Its old parent's child list is not
			// changed.
			pO._pParent = this;
		}

		internal void SetGroupName(string pName)
		{
			// Null or empty names leave the title as it was.
			if ( !String.IsNullOrEmpty(pName) )
				_pTitle = pName;
		}

		/// <inheritdoc />
		public int CompareTo(OCOrder other) => Title.CompareTo(other.Title);

		internal OCOrder FromGroupName( string pGroupTitle)
		{
			// Title of a layer node is the layer's name, so a layer can match here as well as a
			// group title.
			if ( Title == pGroupTitle )
				return this;
			if ( _pChildren != null )
			{
				OCOrder pOO;
				foreach ( var pChild in _pChildren )
					if ( ( pOO = pChild.FromGroupName( pGroupTitle) ) != null )
						return pOO;
			}
			return null;
		}

		internal OCOrder FromGroup(OCGroup pOCGroup )
		{
			// A null argument matches the first node that has no layer, which means any title
			// node.
			if ( OCGroup == pOCGroup )
				return this;

			if ( _pChildren != null )
			{
				OCOrder pOO;
				foreach ( var pChild in _pChildren )
					if ( ( pOO = pChild.FromGroup( pOCGroup ) ) != null )
						return pOO;
			}
			return null;
		}
	}
}
