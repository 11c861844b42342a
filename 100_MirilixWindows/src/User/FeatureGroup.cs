/*
 * Builds a menu entry whose drop-down is filled from other registered features, looked up by key
 * through the application's FeatureManager. BuildMenuItem builds the parent through the base
 * class, then appends one child item per shown feature, with optional separators between them.
 * Free walks the same key list to release those child items before clearing them. Enabling the
 * group also sets CanEnable on every child feature.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Mirilix.Windows.User
{
	using Redline = Mirilix.Framework.Redline;

	// <summary>
	// A collection of Features that can be built into their own group in the menu
	// or just as a list.
	// </summary>
	public class FeatureGroup : AFeature
	{
		#region << Members >>

		/// <summary>
		/// Keys of the child features, in menu order; each must name a registered Feature, not a
		/// group, because the manager's indexer yields null for anything else and the loops below
		/// use the result directly. Null means the group has no children.
		/// </summary>
		readonly string[] m_oFeatures;
		/// <summary>
		/// Feature indexes (not drop-down positions) before which a separator goes; null means
		/// none.
		/// </summary>
		int[] m_oSeparatorLocations;
		private bool _isVisibleWhenLocked;
		private static readonly Func<bool> _defaultCanExecute = () => true;

		#endregion

		#region << Construction & Destruction >>

		/// <summary>
		/// The group hands the base false and a canExecute that always returns true, instead of the
		/// entitlement check that Register supplies to features by default.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1068", Justification = "<Pending>" ),
		SuppressMessage( "Microsoft.Maintainability", "CA1502", Justification = "<Pending>" ),
		SuppressMessage( "Microsoft.Design", "CA1031", Justification = "<Pending>" ), 
		SuppressMessage( "Microsoft.Design", "CA2210", Justification = "<Pending>" )]
		internal FeatureGroup( string pID, string pDisplayString, string pImageName, bool isVisibleWhenLocked, string[] features ) :
			base( pID, pDisplayString, false, _defaultCanExecute, pImageName)
		{
			_isVisibleWhenLocked = isVisibleWhenLocked;
			m_oFeatures = features;
			m_oSeparatorLocations = null;
		}

		#endregion

		#region << Methods >>

		public override ToolStripMenuItem BuildMenuItem( string pDisplayString, object pParameter, bool pAllowInvisible )
		{
			ToolStripMenuItem oParent = base.BuildMenuItem( pDisplayString, pParameter, pAllowInvisible );

			// Means we have child features that need built
			if( m_oFeatures != null )
			{
				FeatureManager oManager = Redline.Core.FeatureManager;
				List<ToolStripItem> oItems = new List<ToolStripItem>();
				for( int i = 0; i < m_oFeatures.Length; ++i )
				{
					// A separator goes before feature i even if that feature is then skipped as
					// locked; e.g. locations {2} with children A, B, C, D gives A, B, separator,
					// C, D.
					if( m_oSeparatorLocations != null && Array.IndexOf( m_oSeparatorLocations, i ) >= 0 )
						oItems.Add( new ToolStripSeparator() );

					string key = m_oFeatures[i];
					Feature oFeature = oManager[key];

					// Locked children are left out unless the group was registered as visible when
					// locked.
					if( _isVisibleWhenLocked || !oFeature.IsLocked )
					{
						ToolStripMenuItem oItem = pAllowInvisible ? oFeature.BuildMenuItemAllowInvisible( pParameter ) : oFeature.BuildMenuItem( pParameter );
						oItems.Add( oItem );
					}
				}

				oParent.DropDownItems.AddRange( oItems.ToArray() );
			}

			return oParent;
		}

		public void SetSeparatorLocations( params int[] pLocations )
		{
			m_oSeparatorLocations = pLocations;
		}

		public override bool Free( ToolStripItem pItem )
		{
			if( base.Free( pItem ) )
			{
				ToolStripMenuItem oItem = pItem as ToolStripMenuItem;
				if( oItem != null && m_oFeatures != null )
				{
					FeatureManager oManager = Redline.Core.FeatureManager;
					int j = 0;
					for( int i = 0; i < m_oFeatures.Length; ++i )
					{
						// Separators are skipped, and j advances only when a child's Free accepts
						// the item at j, so a child whose item was never built leaves that item
						// for the next child.
						while( j < oItem.DropDownItems.Count && oItem.DropDownItems[j] is ToolStripSeparator )
							++j;
						if( j < oItem.DropDownItems.Count && oManager[m_oFeatures[i]].Free( oItem.DropDownItems[j] ) )
							++j;
					}

					oItem.DropDownItems.Clear(); // And for good measure
				}

				return true;
			}

			return false;
		}

		protected internal override void SetEnabled( bool pEnabled )
		{
			base.SetEnabled( pEnabled );

			// Also set its children to the same
			if( m_oFeatures != null )
			{
				FeatureManager oManager = Redline.Core.FeatureManager;
				foreach( string strFeature in m_oFeatures )
					oManager[strFeature].CanEnable = pEnabled;
			}
		}

		protected override void SetChecked( bool pChecked )
		{
			base.SetChecked( pChecked );
		}

		protected override void SetCheckState( CheckState pCheckState )
		{
			base.SetCheckState( pCheckState );
		}
		#endregion
	}
}
