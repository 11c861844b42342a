using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Text;

using SysEnv = System.Environment;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Forms.Signature;
using Mirilix.Core.Logger;

using Mirilix.Core.Utilities.UI.Support;

using Mirilix.Types.Core.Enums;
using DigitalSignatureType = Mirilix.Types.Core.Enums.DigitalSignatureType;

namespace DradeZa.Forms {
	/// <summary>
	/// Represents a Signature Field in an AcroForm
	/// </summary>
	public class AcroFormFieldSignature : AcroFormField
	{
		#region Nested Types

		/// <summary>
		/// The action to take affect when a signature is signed
		/// </summary>
		public enum LockActionEnum
		{
			/// <summary>
			/// To not lock any fields out
			/// </summary>
			None,

			/// <summary>
			/// To lock out all fields
			/// </summary>
			All,

			/// <summary>
			/// To lock out only fields listed
			/// </summary>
			Include,

			/// <summary>
			/// To not lock out the fields listed
			/// </summary>
			Exclude
		}
		#endregion

		#region Keys
		//11.7.1 Signature Fields
		internal const string KEY_LOCK = "Lock";
		internal const string KEY_SV = "SV";
		//Table 234 – Entries in a signature field lock dictionary
		private const string KEY_LOCK_TYPE = "Type";
		private const string KEY_LOCK_ACTION = "Action";
		private const string KEY_LOCK_FIELDS = "Fields";
		internal const string ACTION_ALL = "All";
		internal const string ACTION_INCLUDE = "Include";
		internal const string ACTION_EXCLUDE = "Exclude";
		//Table 235 – Entries in a signature field seed value dictionary
		private const string KEY_SV_TYPE = "Type";
		private const string KEY_SV_FILTER = "Filter";
		private const string KEY_SV_SUBFILTER = "SubFilter";
		private const string KEY_SV_V = "V";
		private const string KEY_SV_CERT = "Cert";
		private const string KEY_SV_REASONS = "Reasons";
		private const string KEY_SV_MDP = "MDP";
		private const string KEY_SV_TIMESTAMP = "TimeStamp";
		private const string KEY_SV_LEGALATTESTATION = "LegalAttestation";
		private const string KEY_SV_FF = "Ff";
		//Table 236 – Entries in a digital ID certificate seed value dictionary
		private const string KEY_CERT_TYPE = "Type";
		private const string KEY_CERT_SUBJECT = "Subject";
		private const string KEY_CERT_ISSUER = "Issuer";
		private const string KEY_CERT_OID = "OID";
		private const string KEY_CERT_URL = "URL";
		private const string KEY_CERT_FF = "Ff";
		#endregion

		#region Private Constants

		private DigitalSignature m_oSignature;

		private PDFPlaceHolder m_oPlaceHolderContents;
		private PDFPlaceHolder m_oPlaceHolderByteRange;
		private SignatureAppearance m_oCachedAppearance;
		private bool m_bBuildSignatureAppearance;

		#endregion

		#region Private Members

		private List<string> m_oLockFields;
		private LockActionEnum m_eLockAction;

		#endregion

		#region Construct

		/// <summary>
		/// Constructes an AcroFormFieldSignature based off an existing signature field in an AcroForm
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pAcroForm"></param>
		/// <param name="pDict"></param>
		/// <param name="pParent"></param>
		/// <param name="pFlags"></param>
		internal AcroFormFieldSignature(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
			: base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			m_oPlaceHolderContents = null;
			m_oPlaceHolderByteRange = null;
			m_oCachedAppearance = null;
			m_bBuildSignatureAppearance = false;
		}

		/// <summary>
		///	Brand new signature field
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pAcroForm"></param>
		/// <param name="pParent"></param>
		internal AcroFormFieldSignature(Document pDoc, AcroForm pAcroForm, AcroFormField pParent)
			: base(pDoc, pAcroForm, pParent)
		{
			m_oPlaceHolderContents = null;
			m_oPlaceHolderByteRange = null;
			m_oCachedAppearance = null;
			m_bBuildSignatureAppearance = true;
			m_sFT = FIELD_SIG;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Get the Signature held in this field
		/// </summary>
		public DigitalSignature Signature
		{
			get
			{
				return m_oSignature;
			}
		}

		/// <summary>
		/// Gets a value indicating whether it should build the signature appearance.
		/// This will only be true if the field has just been signed
		/// </summary>
		public bool BuildSignatureAppearance
		{
			get
			{
				return m_bBuildSignatureAppearance;
			}
		}

		/// <summary>
		/// The action of the field lock dictionary
		/// </summary>
		public LockActionEnum LockAction
		{
			get
			{
				return m_eLockAction;
			}
			set
			{
				m_eLockAction = value;
			}
		}

		/// <summary>
		/// The fields of the lock dictionary
		/// </summary>
		public List<string> LockFields
		{
			get
			{
				return m_oLockFields;
			}
			set
			{
				m_oLockFields = value;
			}
		}

		internal override bool RequireAppearanceStream
		{
			get
			{
				// A signed field with a visible, non-empty widget always needs an appearance
				// stream; in all other cases the base rule applies.
				if (m_oSignature == null || m_oWidget == null || m_oWidget.RectangleF.IsEmpty)
				{
					return base.RequireAppearanceStream;
				}
				return true;
			}
		}

		#endregion

		#region AcroFormField Implementation

		/// <summary>
		/// Remove the field from its parent if it exists, removes parents of the parent until one has a kid left in it.
		/// If all descendents of a field are removed the field is also removed from the field list.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="acroform"></param>
		/// <returns></returns>
		protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
		{
			bool bMoved = false;

			// A top-level field has no parent to leave, so nothing is removed and false is
			// returned.
			if (field.Parent == null)
			{
				return false;
			}

            int iKidCount = field.Parent.Kids.Count;
            for (int i = 0; i < iKidCount; i++)
            {
                if (field.Parent.Kids[i] == field)
                {
                    bMoved = true;
                    field.Parent.DeleteChild(field);
                    break;
                }
            }

            // A parent left with no kids is deleted too, climbing up until an ancestor still has
            // kids or the top-level field is removed from the form.
            if ((field.Parent.Kids == null) || (field.Parent.Kids.Count == 0))
            {
                if (field.Parent.Parent == null)
                {
                    acroform.DeleteField(field.Parent);
                }
                else
                {
                    RemoveFromParent(field.Parent, acroform);
                }
            }

            if (bMoved)
            {
                field.Parent = null;
            }

            return bMoved;
		}
		/// <summary>
		/// Moves a signature field to a new field group.
		/// If a group with the passed in name already exists, the field will be moved to that group
		/// and the type of the original group will be changed. Field can not be moved to group with this name.
		/// If no group with that name exists, that group will be created.
		/// When a signature field is moved to a new group, the field is removed from its old group.
		/// If the old group no longer has any children, it will be removed too.
		/// </summary>
		/// <param name="acroform"></param>
		/// <param name="groupName"></param>
		/// <returns>True if the move was successful, false otherwise.</returns>
		public override bool MoveFieldToGroup( AcroForm acroform, string groupName, out int widgetRebuildCount )
		{
			widgetRebuildCount = 0;

			if( null == acroform )
			{
				return false;
			}

			bool fieldMoved = false;

			AcroFormField groupField = null;
			groupField = GetGroupField( acroform.Fields, groupName );

			// A group of a different field type is refused before anything is changed.
			if( null != groupField && this.GetType() != groupField.GetType() )
			{
				// cannot convert group types.
				return false;
			}

				try
				{
					// if we found a group field with this name
					if( null != groupField )
			{
				// cannot move this to that new type.
							return false;
					}
					else // no group with that name, so create one
					{
						// if we're moving the child field to a group create a new field group if none exists

				// if this sig field already has a parent, remove it.
						if( null != Parent )
						{
							RemoveFromParent( this, acroform );

							// now add the field onto the list of fields
							acroform.AddField( this );

							// there may be more optimal ways of doing this, for now setting the names will
							// cause the apperance streams to be rebuilt (required when a field name changes!)
							NameFull = groupName;
							NamePartial = groupName;
							Rebuild();
						}
						else
						{
							NameFull = groupName;
							NamePartial = groupName;
							Rebuild();
						}
					}
				}
				finally
				{
					fieldMoved = true;
				}

			return fieldMoved;
		}

	   /// <summary>
        /// Gets the PDFXRefPtr to the Signature Dictionary
        /// </summary>
        public PDFXRefPtr SignatureXRef
        {
            get
            {
                return m_oDict[KEY_V] as PDFXRefPtr;
            }

        }


		/// <summary>
		/// Parse Members from Dictionary
		/// </summary>
		protected override void Parse()
		{
			base.Parse();

			if (m_oDict.ContainsKey(KEY_SV))
			{
				PDFUtil.Report.Msg("DigSig", KEY_SV);
			}

			//Local Signature Lock
			m_oLockFields = null;
			m_eLockAction = LockActionEnum.None;
			// A missing or non-dictionary Lock entry leaves the action None and the field list
			// null.
			PDFDictionary oLockDict = m_oDoc.GetXRefItem(m_oDict[KEY_LOCK]) as PDFDictionary;
			if (oLockDict != null)
			{
				// An Action name other than All, Include or Exclude leaves the action None while
				// the field list is still read.
				switch ((m_oDoc.GetXRefItem(oLockDict[KEY_LOCK_ACTION]) as PDFName)?.Value)
				{
					case ACTION_ALL:
						m_eLockAction = LockActionEnum.All;
						break;
					case ACTION_INCLUDE:
						m_eLockAction = LockActionEnum.Include;
						break;
					case ACTION_EXCLUDE:
						m_eLockAction = LockActionEnum.Exclude;
						break;
				}

				m_oLockFields = m_oAcroForm.GenerateFieldList(oLockDict[KEY_LOCK_FIELDS]);
			}

			PDFDictionary oSigDict = m_oDoc.GetXRefItem(m_oDict[KEY_V]) as PDFDictionary;
			if (oSigDict != null)
			{
				// The lock dictionary is handed to the signature, null when the field has none.
				m_oSignature = new DigitalSignature(m_oDoc, oSigDict, oLockDict);
			}
			else
			{
				m_oSignature = null;
			}
		}
		/// <summary>
		/// Writes members to an object
		/// </summary>
		public override void Rebuild()
		{
			//Local signature lock
			if (m_eLockAction != LockActionEnum.None)
			{
				PDFDictionary oLockDict = new PDFDictionary();

				switch (m_eLockAction)
				{
					case LockActionEnum.None:
						//Do nothing
						break;
					case LockActionEnum.All:
						oLockDict[KEY_LOCK_ACTION] = new PDFName(ACTION_ALL, false);
						break;
					case LockActionEnum.Exclude:
						oLockDict[KEY_LOCK_ACTION] = new PDFName(ACTION_EXCLUDE, false);
						break;
					case LockActionEnum.Include:
						oLockDict[KEY_LOCK_ACTION] = new PDFName(ACTION_INCLUDE, false);
						break;
				}

				// All needs no field list, so Fields is written only for Include and Exclude with
				// a non-null list.
				if (m_eLockAction != LockActionEnum.All && m_oLockFields != null)
				{
					PDFArray oFieldsArray = new PDFArray();
					foreach (string oName in m_oLockFields)
					{
						oFieldsArray.Add(new PDFTextString(oName).Encode());
					}
					oLockDict[KEY_LOCK_FIELDS] = oFieldsArray;
				}
				m_oDict[KEY_LOCK] = oLockDict;
			}
			else
			{
				m_oDict.Remove(KEY_LOCK);
			}

			base.Rebuild();
		}

		#endregion

		/// <summary>
		/// Signs the AcroFormField with the signature provided
		/// </summary>
		/// <param name="pSigner">The ISignatureHandler used to verify the signature</param>
		/// <param name="pAppearance">The Appearance to use to sign with, null if none</param>
		/// <param name="pLocation">Location of the signature (i.e. San Francisco, CA, USA</param>
		/// <param name="pReason">The reason for the signature</param>
		/// <param name="pContactInfo">Contact info for the signer</param>
		/// <returns>True on success; False otherwise</returns>
		public virtual bool Sign(ISigner pSigner, DigitalSignatureType pSignatureType, SignatureAppearance pAppearance, string pLocation, string pReason, string pContactInfo, int pProgressID, bool pValidateAfterSigning = true)
		{
			return (m_oDoc.Sign(pSigner, this, (DradeZa.Forms.Signature.DigitalSignatureType)pSignatureType, pAppearance, pLocation, pReason, pContactInfo, pProgressID, pValidateAfterSigning));
		}

		public virtual bool SignAs(ISigner pSigner, DigitalSignatureType pSignatureType, SignatureAppearance pAppearance, String pFileName, string pLocation, string pReason, string pContactInfo, int pProgressID, bool pValidateAfterSigning = true)
		{
			return (m_oDoc.Sign(pSigner, this, (DradeZa.Forms.Signature.DigitalSignatureType)pSignatureType, pAppearance, pFileName, pLocation, pReason, pContactInfo, pProgressID, pValidateAfterSigning));
		}
		internal bool BeginSign(ISigner pSigner, DigitalSignatureType pSignatureType, SignatureAppearance pAppearance, string pLocation, string pReason, string pContactInfo, int pSignatureSize = 0)
		{
			// A field that already holds a signature cannot be signed again; callers get false and
			// nothing changes.
			if (m_oSignature != null)
			{
				return (false);
			}

			//Appearance has to be saved to be used later after the signing is concluded
			m_oCachedAppearance = pAppearance;

			// A failed precompute returns before any signature dictionary or placeholder is
			// created, so the field stays unsigned.
			if (pSigner.PrecomputeSignature() == false)
			{
				return (false);
			}

			//Save some extra space in case text is necessary
			//Documents, particularly very small ones, were failing to build signatures
			//This is a seemingly arbitrary constant to use, but it appears to get things to work.
			//Extra space left over has not caused corruption in any build attempt, but
			//it may be worth making the buffer adaptive should we find that it needs adjusting further.
			int iSignatureLength = pSignatureSize > 0 ? pSignatureSize : ((pSigner.ComputeSignature(new byte[1]).Length) + 10) * 2;

			m_oSignature = new DigitalSignature(m_oDoc);

			//Adds in required keys
			m_oSignature.Filter = "Adobe.PPKLite";
			m_oSignature.SubFilter = "adbe.pkcs7.detached";

			//Adds in passed in keys
			m_oSignature.Name = pSigner.CommonName;
			m_oSignature.Location = pLocation;
			m_oSignature.Reason = pReason;
			m_oSignature.ContactInfo = pContactInfo;

			//ByteRange will be 13 bytes, 40 is the key plus the 13

			//Only set the ByteRangePlaceHolder

			m_oSignature.Build(iSignatureLength, 40, (DradeZa.Forms.Signature.DigitalSignatureType)pSignatureType, LockFields, LockAction, m_oDict[KEY_LOCK] as PDFDictionary, out m_oPlaceHolderContents, out m_oPlaceHolderByteRange);

			if (m_oCachedAppearance != null)
			{
				m_bBuildSignatureAppearance = true;
				m_oCachedAppearance.SetTextValue(SignatureAppearance.SignatureTextItemEnu.ContactInfo, pContactInfo);
				m_oCachedAppearance.SetTextValue(SignatureAppearance.SignatureTextItemEnu.Date, new PDFDate(DateTime.Now).ToDigitalSignatureFormat());
				m_oCachedAppearance.SetTextValue(SignatureAppearance.SignatureTextItemEnu.DistinguishedName, pSigner.DistinguishedName);
				m_oCachedAppearance.SetTextValue(SignatureAppearance.SignatureTextItemEnu.Location, pLocation);
				m_oCachedAppearance.SetTextValue(SignatureAppearance.SignatureTextItemEnu.Name, m_oSignature.Name);
				m_oCachedAppearance.SetTextValue(SignatureAppearance.SignatureTextItemEnu.Reason, pReason);
			}

			//Locks out other signable if LockAction is not None
			bool lockingSelf = false;
			if (m_eLockAction != LockActionEnum.None)
			{
				List<string> oNamePath = new List<string>();
				// Fields that share a full name are handled once; oNamePath records the names
				// already locked.
				foreach (AcroFormField oField in m_oAcroForm)
				{
					string sName = oField.NameFull;
					// A null field list locks every field whatever the action is.
					if (m_oLockFields == null
						|| (m_eLockAction == LockActionEnum.Include && m_oLockFields.Contains(oField.NameFull))
						|| (m_eLockAction == LockActionEnum.Exclude && m_oLockFields.Contains(oField.NameFull) == false))
					{
						if (oNamePath.Contains(sName) == false)
						{
							oNamePath.Add(sName);
							// This field is not locked here; it becomes read-only only after its
							// widget is locked below.
							if (oField == this)
							{
								//This will read only itself while editing, also lock out
								lockingSelf = true;
							}
							else
							{
								oField.Edit();
								oField.ReadOnly = true;
								oField.Rebuild();
							}
						}
					}
				}
			}

			//If AP stream is set to some of these, the field we're about to sign does not show up (Mac Specific)
			//If Null, it shows up as the default Acrobat field signature image (not our build appearance)
			if (m_oWidget != null)
			{
				m_oWidget.Edit();
				m_oWidget.Locked = true;

				//Once it has the signature dictionary, then we lock it out
				if (lockingSelf)
				{
					ReadOnly = true;
				}

				m_oWidget.Rebuild();
			}
			else
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
			}

			//Commit the changes to the AcroFormFieldSignature to the document
			if (m_oSignature.Dict.PDFXRefPtr != null)
			{
				m_oDict[KEY_V] = m_oSignature.Dict.PDFXRefPtr;
			}
			else
			{
				m_oDict[KEY_V] = m_oSignature.Dict;
			}

			return (true);
		}

		internal void EndSign(ISigner pSigner, Stream pStream)
		{
			var oByteRange = new PDFArray();

			//[0, Signature, After Signature, End of File]
			oByteRange.Add(0);
			oByteRange.Add(m_oPlaceHolderContents.Position);
			int iAfterSignatureStart = m_oPlaceHolderContents.Position + m_oPlaceHolderContents.Length;
			oByteRange.Add(iAfterSignatureStart);
			// ByteRange is [0, start of Contents, end of Contents, length of the tail], so the two
			// ranges together cover the file minus the placeholder. Example: 800 and 4000 in a
			// 10000-byte file give [0 800 4800 5200].
			oByteRange.Add((float)(pStream.Length - iAfterSignatureStart));
			// The ByteRange array is written over its placeholder before hashing, because those
			// bytes fall inside the signed ranges and must already hold their final values.
			pStream.Position = m_oPlaceHolderByteRange.Position;
			oByteRange.ToPDFStream(m_oDoc, pStream);

			pStream.Position = 0;
			byte[] arrByte = new byte[pStream.Length - m_oPlaceHolderContents.Length];

			int pos = m_oPlaceHolderContents.Position;
			int offset = 0;
			int bytesRead;

			// Stream.Read may return fewer bytes than asked, so the loop keeps reading until the
			// whole leading range is in the buffer.
			while (pos > 0)
			{
				bytesRead = pStream.Read(arrByte, offset, pos);
				if (bytesRead < 0)
				{
					throw (new Exception("Signature Exception"));
				}
				offset += bytesRead;
				pos -= bytesRead;
			}

			// The tail is read into the same buffer straight after the leading range, skipping the
			// Contents bytes.
			int BytesLeft = (int)pStream.Length - (iAfterSignatureStart);
			pStream.Position = iAfterSignatureStart;

			bytesRead = 0;
			while (BytesLeft > 0)
			{
				bytesRead = pStream.Read(arrByte, offset, BytesLeft);
				if (bytesRead < 0)
				{
					throw (new Exception("Signature Exception"));
				}
				offset += bytesRead;
				BytesLeft -= bytesRead;
			}

			string signature = new PDFBlockStream(pSigner.ComputeSignature(arrByte)).ToString();

			// Each signature character takes two hex digits in the placeholder, which also holds
			// the enclosing delimiters, so a signature that fills it would overwrite the bytes
			// that follow.
			if (signature.Length * 2 >= m_oPlaceHolderContents.Length)
			{
				throw (new Exception("Signature Exception"));
			}

			// Padding to half the placeholder length minus one keeps the hex string exactly the
			// size of the reserved slot, so no byte offset in the file moves and the ByteRange
			// stays valid.
			var sigValue = new PDFString(signature.PadRight((m_oPlaceHolderContents.Length / 2) - 1, '\0'));
			sigValue.EncodeEnum = PDFStringEncodeEnum.HEX;

			pStream.Position = m_oPlaceHolderContents.Position;
			sigValue.ToPDFStream(m_oDoc, pStream);

			m_oSignature.EndSign(oByteRange, sigValue);
		}

		//This attempts to revert everything to it's pre-signed state in the event that the signing failed for some reason (like invalid user choosing)
		internal void AbortSign()
		{
			m_oPlaceHolderContents = null;
			m_oPlaceHolderByteRange = null;
			m_oSignature = null;

			m_oDict.Remove(KEY_V);
		}

		public void CanceledSign()
		{
			if (m_oWidget != null)
			{
				m_oWidget.ReloadAppearances();
			}
		}

		internal void Clear()
		{
			if (m_oSignature != null)
			{
				// The lock pass below uses the same selection rules as BeginSign, so clearing
				// undoes exactly the read-only state signing applied.
				m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
				m_oDict.Remove(KEY_V);

				//Lock out other signable if LockAction is not None
				bool lockingSelf = false;
				if (m_eLockAction != LockActionEnum.None)
				{
					List<string> oNamePath = new List<string>();
					foreach (AcroFormField oField in m_oAcroForm)
					{
						string sName = oField.NameFull;
						if (m_oLockFields == null
							|| (m_eLockAction == LockActionEnum.Include && m_oLockFields.Contains(oField.NameFull))
							|| (m_eLockAction == LockActionEnum.Exclude && m_oLockFields.Contains(oField.NameFull) == false))
						{
							if (oNamePath.Contains(sName) == false)
							{
								oNamePath.Add(sName);
								if (oField == this)
								{
									//This will read only itself while editing, also lock out
									lockingSelf = true;
								}
								else
								{
									oField.Edit();
									oField.ReadOnly = false;
									oField.Rebuild();
								}
							}
						}
					}
				}

				// The signature is dropped before this field is rebuilt, so AllowEditing and the
				// appearance code see it as unsigned.
				m_oSignature = null;

				if (lockingSelf)
				{
					Edit();
					ReadOnly = false;
					Rebuild();
				}

				if (m_oWidget != null)
				{
					m_oWidget.ProcessClearSignature();
				}
				else
				{
					Edit();
					m_oDict.Remove(Annotation.KEY_AP);

					PDFNumber oFlagsNum = m_oDoc.GetXRefItem(m_oDict[Annotation.KEY_F]) as PDFNumber;
					if (oFlagsNum != null)
					{
						uint iFlags = (uint)oFlagsNum.ValueInt;
						//Turn off the locked flag
						iFlags &= ~0x80u;
						m_oDict[Annotation.KEY_F] = new PDFNumberInt((int)iFlags);
					}
				}
			}
		}
		public void ValidateSignature()
		{
			base.Validate(null);
			if (m_oSignature != null)
			{
				m_oSignature.Validate();
			}
			m_oDoc.Documents.DoAcroFormValidate(m_oDoc);
		}

		internal override void Validate(List<DigitalSignature> signaturesList, System.Threading.CancellationToken pCancellationToken = default)
		{
			DigitalSignature oDocMDP = m_oDoc.DocCatalog.PermsDocMDP;
			base.Validate(signaturesList, pCancellationToken);
			// The DocMDP signature is skipped here and so is not validated or compared through
			// this field.
			if (m_oSignature != null && m_oSignature != oDocMDP)
			{
				m_oSignature.Validate(pCancellationToken);
				if (signaturesList != null)
				{
					m_oSignature.ComputeAndStoreChanges(signaturesList);
				}
			}
		}

		internal override void OnInvalidate()
		{
			base.OnInvalidate();
			// Signatures in XFA forms are not marked unverified when the field changes.
			if (m_oSignature != null && !m_oDoc.DocCatalog.AcroForm.IsXFAForm)
			{
				m_oSignature.SetUnverified();
			}
		}

		#region Editing
		/// <summary> True, if we should do special drawing for a transient incomplete object </summary>
		public override bool EditMode
		{
			get
			{
				return EDIT_MODE;
			}
		}

		public override bool AllowEditing
		{
			get
			{
				//Signature field only editable if it doesn't have a valid signature
				return m_oSignature == null;
			}
		}
		public override string ToolTipText
		{
			get
			{
				if (m_oSignature == null)
				{
					string sName = m_sNameAlternate ?? Properties.Resources.StrUnsignedSignatureField;
					StringBuilder oBuilder = new StringBuilder();
					oBuilder.Append(sName);
					oBuilder.Append(' ');
					oBuilder.Append("(");
					oBuilder.Append(Properties.Resources.StrClickToSign);
					oBuilder.Append(")");
					return oBuilder.ToString();
				}
				StringBuilder oTipBuilder = new StringBuilder();
				if (!string.IsNullOrEmpty(m_sNameAlternate))
				{
					oTipBuilder.AppendLine(m_sNameAlternate);
				}
				oTipBuilder.Append(m_oSignature.ValidationToolTip);
				return oTipBuilder.ToString();
			}
		}

		#endregion

		#region Accessors

		internal override int SupplementatRotation
		{
			get
			{
				return 0;
			}
		}

		#endregion

		internal override bool ForceNewAppearanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, string pKey, string pASKey)
		{
			return true;
		}

		protected internal override bool SetNameIfMissing
		{
			get
			{
				return false;
			}
		}

		internal override BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
		{
			if (m_oWidget != null)
			{
				var oRectDict = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);
				// An empty base rectangle is replaced by the widget size rotated to its
				// orientation, so the appearance always gets a box to draw in.
				if (oRectDict.IsEmpty)
				{
					oRectDict = m_oWidget.RotateRectangle(new BBRectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
				}
				if (m_oCachedAppearance != null)
				{
					BBRectangleF oRect;
					try
					{
						oRect = m_oCachedAppearance.BuildAppearanceStream(m_oDoc, m_oWidget, pFormObject, pPCB, oRectDict, m_oWidget.Page.Rotate, false, -1);
					}
					finally
					{
						m_oCachedAppearance.ClearTextValues();
						m_oCachedAppearance = null;
						m_bBuildSignatureAppearance = false;
					}
					return oRect;
				}
				else
				{
					return oRectDict;
				}
			}
			else
				return base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);
		}

		internal override bool IsHighlight(APDFGraphics pGraphics)
		{
			// Signed signature fields should never show highlight.
			if (this.m_oSignature != null) //If we have a signature, don't evern show high light. otherwise do default logic...
				return false;

			return base.IsHighlight(pGraphics);
		}

		#region Rendering

		internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
		{

			if (m_oWidget == null)
				return false;

			//always draw signature fields to the screen
			if (this.m_oSignature == null)
				base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);


			// The marker is drawn only on screen, never when printing or building thumbnails.
			if (!g.IsPrinting && !g.IsThumbnail)
			{
				try
				{
					g.InitializeGS(pScale);

					BBRectangleF oRect = m_oWidget.Rect;

					BBRectangleF oVisRect = BBRectangleF.Empty;

					if (!pRectangle.IsEmpty)
					{
						oVisRect = BBRectangleF.Intersect(oRect, pRectangle);
					}
					else
					{
						oVisRect = oRect;
					}

					g.IntersectClip(oVisRect);
					g.TranslateTransform(oRect.X, oRect.Y);

					// Unsigned fields are scaled against the base scale, signed ones against the
					// full scale.
					var fAdjScale = (m_oSignature == null ? pBaseScale : 1f);
					var fCurrScale = pScale / fAdjScale;

					var flipScale = 1 / fCurrScale;

					// Each case moves the origin to a different corner of the widget and flips an
					// axis so the form's top-left drawing lands upright for that rotation.
					switch ((m_oWidget.Page.Rotate + pRotation) % 360)
					{
						case 0:
							//target is pdf bottom left, source is form top left
							g.TranslateTransform(0, oRect.Height);
							g.ScaleTransform(flipScale, -flipScale);
							break;
						case 90:
							//target is pdf top left, source is form top left
							g.ScaleTransform(-flipScale, flipScale);
							break;
						case 180:
							//target is pdf top right, source is form top left
							g.TranslateTransform(oRect.Width, 0);
							g.ScaleTransform(flipScale, -flipScale);
							break;
						case 270:
							//target is pdf bottom right, source is form top left
							g.TranslateTransform(oRect.Width, oRect.Height);
							g.ScaleTransform(-flipScale, flipScale);
							break;
					}
					g.RotateTransform(m_oWidget.Page.Rotate + pRotation);

					//draw the little 'x' triangle
					if (this.m_oSignature == null)
					{
						#region Pointed X draw
						// The marker is a red arrow 15 scaled units long and 6 high, with a black
						// cross centred on its 10-unit base.
						float fWidth = FormsUtil.ScaleUIHiRes(6);
						float fXHeight = fWidth / 2;
						float fXTotal = FormsUtil.ScaleUIHiRes(15);
						float fBaseWidth = FormsUtil.ScaleUIHiRes(10);
						float fBaseHeight = fBaseWidth / 2;

						IPDFGraphicsPath oTriangle = g.CreateGraphicsPath();
						oTriangle.AddLine(0, 0, fBaseWidth, 0);
						oTriangle.AddLine(fBaseWidth, 0, fXTotal, fXHeight);
						oTriangle.AddLine(fXTotal, fXHeight, fBaseWidth, fWidth);
						oTriangle.AddLine(fBaseWidth, fWidth, 0, fWidth);
						oTriangle.CloseFigure();

						IPDFBrush oTriangleBrush = g.CreateBrush(PDFColors.Red);

						g.FillPath(oTriangleBrush, oTriangle);

						oTriangleBrush.Dispose();
						oTriangle.Dispose();

						// The cross arms reach 40% of half the base width from the centre, 2 units
						// for a base of 10.
						var fXRadius = .4f * fBaseWidth / 2;
						BBPointF oMidpoint = new BBPointF(fBaseHeight, fXHeight);
						IPDFPen oPen = g.CreatePen(PDFColors.Black);
						g.DrawLine(oPen, oMidpoint.X - fXRadius, oMidpoint.Y - fXRadius, oMidpoint.X + fXRadius,
							oMidpoint.Y + fXRadius);
						g.DrawLine(oPen, oMidpoint.X + fXRadius, oMidpoint.Y - fXRadius, oMidpoint.X - fXRadius,
							oMidpoint.Y + fXRadius);
						oPen.Dispose();

						#endregion
					}
				}
				finally
				{
					g.FinalizeGS();
				}
			}
			return true;
		}

		#endregion
	}

}
