/*
 * Keeps the list of redaction code sets. The constructor fills four built-in sets and registers
 * the manager with the preference manager under "Redaction". LoadUserSettings replaces the list
 * with one set per RedactionSet element, and SaveUserSettings writes each set back in list order.
 * CreateCopy and ApplyCopy let a caller edit a list of cloned sets and then swap that whole list
 * in, and GetCode resolves a set and an entry by their indexes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.Redaction
{
	using Redline = Mirilix.Framework.Redline;

	public class RedactionCodeManager : IUserSettings
	{
		#region Keys

		/// <summary>
		/// KEY_REDACTION_SET is the child element name that LoadUserSettings reads.
		/// </summary>
		internal const string KEY_REDACTION_SET = "RedactionSet";
		internal const string KEY_REDACTION_CODE = "RedactionCode";

		internal const string KEY_NAME = "Name";

		#endregion

		#region Sets

		public RedactionCodeManager()
		{
			m_oSets = null;

			// Defaults are built before registration, so Sets holds the four built-in sets until
			// saved settings replace them.
			LoadDefault();
			
			Redline.Core.PreferenceManager.Register( "Redaction", this, false );
		}

		#region Load Default

		private void LoadDefault()
		{
			m_oSets = new List<RedactionCodeSet>();

			m_oSets.Add( new RedactionCodeSet( "U.S. Privacy Act", RedactionCodeSet.CODES_US_PRIVACY_ACT ) );

			m_oSets.Add( new RedactionCodeSet( "U.S. FOIA", RedactionCodeSet.CODES_US_FOIA ) );
			m_oSets.Add( new RedactionCodeSet( "Discovery Case", RedactionCodeSet.CODES_DISCOVERY_CASE ) );
			m_oSets.Add( new RedactionCodeSet( "Executive Order", RedactionCodeSet.CODES_EXECUTIVE_ORDER ) );
		}

		#endregion

		private List<RedactionCodeSet> m_oSets;
		public List<RedactionCodeSet> Sets
		{
			get
			{
				return m_oSets;
			}
		}

		public List<RedactionCodeSet> CreateCopy()
		{
			List<RedactionCodeSet> lSets = Sets;

			List<RedactionCodeSet> lOut = new List<RedactionCodeSet>();

			foreach( RedactionCodeSet oRCS in lSets )
			{
				lOut.Add( oRCS.Clone() );
			}

			return lOut;
		}

		/// <summary>
		/// Replaces the list reference itself, so any caller still holding the old Sets list keeps
		/// the previous sets.
		/// </summary>
		public void ApplyCopy( List<RedactionCodeSet> pCopy )
		{
			m_oSets = pCopy;
		}

		/// <summary>
		/// Both indexes are zero-based and range-checked; on any miss both outs are null and false
		/// is returned. For example, with the four default sets a pSetCode of 4 or -1 fails.
		/// </summary>
		public bool GetCode( int pSetCode, int pEntryCode, out RedactionCodeSet pSet, out RedactionCodeEntry pEntry )
		{
			List<RedactionCodeSet> lSets = Sets;

			if( pSetCode >= 0 && pSetCode < lSets.Count )
			{
				RedactionCodeSet oSet = lSets[ pSetCode ];

				List<RedactionCodeEntry> lEntries = oSet.Entries;

				if( pEntryCode >= 0 && pEntryCode < lEntries.Count )
				{
					pSet = oSet;
					pEntry = lEntries[ pEntryCode ];

					return true;
				}
			}

			pSet = null;
			pEntry = null;

			return false;
		}

		#endregion

		#region IUserSettings Members

		/// <summary>
		/// Starts from an empty list, so the defaults are discarded, and an element with no
		/// RedactionSet children leaves no sets at all.
		/// </summary>
		public void LoadUserSettings( XElement pXel )
		{
			m_oSets = new List<RedactionCodeSet>();

			IEnumerable<XElement> oXEs = pXel.Elements( KEY_REDACTION_SET );

			if( oXEs != null )
			{
				foreach( XElement pSet in oXEs )
				{
					m_oSets.Add( new RedactionCodeSet( pSet ) );
				}
			}
		}

		public void SaveUserSettings( XmlWriter pXmlTextWriter )
		{
			foreach( RedactionCodeSet oSet in m_oSets )
			{
				oSet.Save( pXmlTextWriter );
			}
		}

		#endregion
	}
}
