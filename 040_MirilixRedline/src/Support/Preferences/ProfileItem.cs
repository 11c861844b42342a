/*
 * Represents one profile file as a list view row. The constructor takes a directory and any file
 * name, swaps the extension for ".bpx", keeps the bare name as the item's identity and shows the
 * text from ReadDisplayName. On international builds that text is the Name attribute of the
 * RevuProfile root, falling back to the bare file name on any error. ChangeDisplayName rewrites
 * that attribute in a file but leaves existing items unchanged. Equality and hashing use only the
 * bare name.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Mirilix.Utilities;
using DradeZa;

namespace Mirilix.Redline.Support.Preferences
{
	public class ProfileItem : ListViewItem
	{
		#region Private Member Variables

		private string mProfileName;
		private string mDisplayName;
		/// <summary>
		/// Only stored and exposed here; nothing in this class reads it.
		/// </summary>
		private bool mMarkToNotSave;

		#endregion Private Member Variables

		#region Constructor

		public ProfileItem(string pProfilePath, string pFileName)
		{
			string oName = Path.GetFileNameWithoutExtension(pFileName);
			// For example, "Draw.old" becomes "Draw" and then the path to "Draw.bpx" in
			// pProfilePath.
			string oFileName = Path.Combine(pProfilePath, oName + ".bpx");

			mProfileName = oName;
			mDisplayName = this.ReadDisplayName(oFileName);
			mMarkToNotSave = false;
			base.Text = mDisplayName;
		}

		#endregion Constructor

		#region Private Member Functions

		private string ReadDisplayName(string pFilePath)
		{
			string oRetVal = Path.GetFileNameWithoutExtension(pFilePath);

			//if an international version (non-english) we want to read out the name.
			if (LocalizationUtil.IsInternational)
			{
				//any exceptions we just revert back to the filename.
				try
				{
					XmlDocument oXmlDoc = new XmlDocument();
					// With no resolver, nothing the file references outside itself is fetched
					// during Load.
					oXmlDoc.XmlResolver = null;
					oXmlDoc.Load(pFilePath);

					// A bare name from the document node matches only the root element, so a
					// RevuProfile nested deeper is not found.
					XmlNode oRevuProfile = oXmlDoc.SelectSingleNode("RevuProfile");

					if (oRevuProfile != null)
					{
						XmlNode oAttribute = oRevuProfile.Attributes.GetNamedItem("Name");

						if (oAttribute != null)
						{
							return oAttribute.Value;
						}
					}
				}
				catch
				{
				}
			}

			return oRetVal;
		}

		#endregion Private Member Functions
    
		#region STATIC MEMBER FUNCTIONS

		public static void ChangeDisplayName(string pPath, string pName)
		{
			//load the xml
			XmlDocument oXmlDoc = new XmlDocument();
			oXmlDoc.XmlResolver = null;
			oXmlDoc.Load(pPath);

			XmlNode oRevuProfile = oXmlDoc.SelectSingleNode("RevuProfile");

			if (oRevuProfile != null)
			{
				XmlNode oAttribute = oRevuProfile.Attributes.GetNamedItem("Name");

				if (oAttribute != null)
				{
					oAttribute.Value = pName;
				}
				else
				{
					// Missing attribute is added with no namespace; if the root is not
					// RevuProfile, the file is still saved with its content unchanged.
					oAttribute = oXmlDoc.CreateNode(XmlNodeType.Attribute, "Name", "");
					oAttribute.Value = pName;
					oRevuProfile.Attributes.SetNamedItem(oAttribute);
				}
			}

			//save ourselves
			oXmlDoc.Save(pPath);
		}
		#endregion Public Static Functions

		#region Public Members

        public string ProfileName
        {
            get
            {
                return mProfileName;
            }
        }

		public string DisplayName
		{
			get
			{
                return mDisplayName;
			}
		}

		public bool MarkToNotSave
		{
			get
			{
				return mMarkToNotSave;
			}

			set
			{
				mMarkToNotSave = value;
			}
		}

		public override string ToString()
		{
			return mDisplayName;
		}
		#endregion Public Members

		#region Operators

		public static bool operator ==(ProfileItem p1, ProfileItem p2)
		{
			if (Object.ReferenceEquals(p1, null))
			{
				return (Object.ReferenceEquals(p2, null));
			}

			if (Object.ReferenceEquals(p2, null))
			{
				return false;
			}

			// Two nulls are equal, one null is not, otherwise only the bare names are compared.
			return (p1.mProfileName == p2.mProfileName);
		}

		public static bool operator !=(ProfileItem p1, ProfileItem p2)
		{
			return !(p1 == p2);
		}

		#endregion Operators

		#region Override Methods

		public override bool Equals(object obj)
		{
			ProfileItem oItem = obj as ProfileItem;
			// Casting to object makes this a plain reference check instead of a call to the custom
			// operator.
			if (oItem == (object)null)
			{
				return false;
			}

            return (mProfileName == oItem.mProfileName);
		}

		public override int GetHashCode()
		{
			// Hashes the same field Equals compares, so equal items share a hash.
			return mProfileName.GetHashCode();
		}

		#endregion Override Methods
	}
}
