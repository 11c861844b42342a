/*
 * A combo box entry for one page setup, carrying its type, lookup name, localized display text,
 * source file, position and read-only flag. Equality and hashing use Name alone, ToString gives
 * the text shown in the list, and CompareTo orders entries by Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
    //
	//	Page Type ListBox Item 
	//

	/// <summary>
	/// An Item witch gives us some infos and is droppable in a List- or Comboxbox 
	/// </summary>
	public class PageSetupListItem : IComparable
	{
        private pbPageSetupTypeEnu m_ePageSetupType;

        public pbPageSetupTypeEnu PageSetupType
        {
            get { return m_ePageSetupType; }
            set { m_ePageSetupType = value; }
        }

        private string m_sName;

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        private Int32 m_iIndex; 

		/// <summary>
		/// Index in the Liste die wird hier nur durchgeschnouft 
		/// </summary>
        public Int32 Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        private bool m_bReadOnly;

        private string m_sDisplayName; 
        public string DisplayName
        {
            get { return m_sDisplayName; }
            set { m_sDisplayName = value; }
        }

        private string m_sFileName;

        public string FileName
        {
            get { return m_sFileName; }
            set { m_sFileName = value; }
        }

		/// <summary>
		/// Short form used for native, custom and global entries: the display text equals the name
		/// and no file is attached.
		/// </summary>
		public PageSetupListItem(pbPageSetupTypeEnu pPageSetupTypeEnu, string pName, int pIndex, bool pReadOnly) : this(pPageSetupTypeEnu, pName, pName, String.Empty, pIndex, pReadOnly)
		{

		}

        public PageSetupListItem(pbPageSetupTypeEnu pPageSetupTypeEnu, string pName, string pDisplayName, string pFileName, int pIndex, bool pReadOnly)
		{
            m_ePageSetupType = pPageSetupTypeEnu; 
            m_sName = pName;
            m_iIndex = pIndex;
            m_bReadOnly = pReadOnly;

            // Only the display text goes through localization; Name keeps the raw value used for
            // loading.
            m_sDisplayName = Utilities.GetLocalizedKeyword(pDisplayName);
            m_sFileName = pFileName;
		}

		public override bool Equals(object obj)
		{
			// Items with the same Name are equal whatever their type or file, matching
			// GetHashCode; a null argument yields false.
			if (null != obj)
				return (obj is PageSetupListItem && ((PageSetupListItem)obj).m_sName == m_sName);
			else
				return base.Equals(obj);
		}

		public override int GetHashCode()
		{	
			return (null != m_sName) ? m_sName.GetHashCode() : 0;
		}

		public override string ToString()
		{
            String sReadOnly = "";

            // The read-only marker appears only for global entries; a read-only flag on any other
            // type has no visible effect.
            if ((m_bReadOnly && (m_ePageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)))
            {
                sReadOnly = " " + CoreLoc.Translated.PageSetupMsgReadOnly; 
            }

			return m_sDisplayName + sReadOnly; 
		}

		#region IComparable Members

		/// <summary>
		/// Achtung wird zum sortieren von anderen Klassen verwendet !!!, nicht in die Sortierung von der Liste einspeisen !!
		/// </summary>
		public int CompareTo(object obj)
		{
			// Throws on a null or non-PageSetupListItem argument; entries created with Index -1
			// all compare equal.
			return Index.CompareTo(((PageSetupListItem)obj).Index);
		}

		#endregion
	}
}
