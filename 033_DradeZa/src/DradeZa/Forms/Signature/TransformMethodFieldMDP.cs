/*
 * Checks that selected form fields are unchanged since signing. ParseData reads an Action name and
 * a Fields list from the transform parameters into m_eAction and m_oFields. ValidateDigest uses
 * those two values to pick AcroForm fields. For each picked field it loads the objects reachable
 * from that field in the signed revision and again in the current revision, and compares the two
 * sets.
 */
namespace DradeZa.Forms.Signature
{
    using System;
    using System.Collections.Generic;
    using DradeZa;
    using DradeZa.PDFTypes;
    using DradeZa.Util;

    /// <summary>
    /// Defines the <see cref="TransformMethodFieldMDP" />
    /// </summary>
    internal class TransformMethodFieldMDP : TransformMethod
    {
        /// <summary>
        /// Defines the <see cref="ActionType" />
        /// </summary>
        private enum ActionType
        {
            /// <summary>
            /// Defines the All
            /// </summary>
            All,

            /// <summary>
            /// Defines the Include
            /// </summary>
            Include,

            /// <summary>
            /// Defines the Exclude
            /// </summary>
            Exclude
        }

        /// <summary>
        /// Defines the m_eAction
        /// </summary>
        private ActionType m_eAction;

        /// <summary>
        /// Defines the m_oFields
        /// </summary>
        private List<string> m_oFields;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMethodFieldMDP"/> class.
        /// </summary>
        /// <param name="pDoc">The <see cref="Document"/></param>
        /// <param name="pTransformParams">The <see cref="PDFDictionary"/></param>
        internal TransformMethodFieldMDP(Document pDoc, PDFDictionary pTransformParams) : base(pDoc, pTransformParams)
        {
        }

       /// <summary>
       /// The ParseData
       /// </summary>
        protected override void ParseData()
        {
            if (this.m_oTransformParamsDict != null)
            {
                // The enum default is also All, so a missing dictionary, a missing Action entry or
                // an unrecognised Action name all leave every field selected.
                this.m_eAction = ActionType.All;
                PDFName oActionName = (this.m_oTransformParamsDict[@"Action"] as PDFName);

                if (oActionName != null)
                {
                    switch (oActionName.Value)
                    {
                        case @"All":
                            this.m_eAction = ActionType.All;
                            break;
                        case @"Include":
                            this.m_eAction = ActionType.Include;
                            break;
                        case @"Exclude":
                            this.m_eAction = ActionType.Exclude;
                            break;
                        default:
                            // Any other name keeps the All set just above instead of failing the
                            // parse.
                            break;
                    }
                }

                // If the parameters dictionary is null this list stays null, which only works
                // because ValidateDigest reads it solely under Include or Exclude.
                this.m_oFields = new List<string>();

                // Under All the Fields entry is ignored and the list stays empty.
                if (this.m_eAction != ActionType.All)
                {
                    PDFArray oFieldsArray = (this.m_oTransformParamsDict[@"Fields"] as PDFArray);

                    if (oFieldsArray != null)
                    {
                        foreach (PDFObject oEntry in oFieldsArray)
                        {
                            // Entries that are not strings are skipped without error, so a Fields
                            // array of only non-strings yields an empty list.
                            if (oEntry is PDFString)
                            {
                                this.m_oFields.Add((oEntry as PDFString).Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The BuildData
        /// </summary>
        protected void BuildData()
        {
        }

        /// <summary>
        /// The ValidateDigest
        /// </summary>
        /// <param name="pDigitalSignatureReference">The <see cref="DigestSignatureReference"/></param>
        /// <returns>The <see cref="bool"/></returns>
        internal override bool ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            try
            {
                XRefList oSignedXRefs;
                XRefList oCurrentXRefs;
                Dictionary<PDFXRefPtr, PDFObject> oSignedObjects;
                Dictionary<PDFXRefPtr, PDFObject> oCurrentObjects;
                Dictionary<int, PDFXRefDiffState> oSignedDiff;
                Dictionary<int, PDFXRefDiffState> oCurrentDiff;

                // Only the two xref tables are used below; the object maps are obtained but not
                // compared directly.
                pDigitalSignatureReference.UseSignedRev(out oSignedXRefs, out oCurrentXRefs, out oSignedObjects, out oCurrentObjects);

                {
                    // The catalog reference is shared by both loads so each can add it first and
                    // take it out afterward.
                    PDFXRefPtr oCatalogRef = ((DocObject)this.m_oDoc.DocCatalog).GetXRef();

                    foreach (AcroFormField oField in this.m_oDoc.DocCatalog.AcroForm)
                    {
                        // Matching is on the exact full field name: with Include and Fields
                        // ["a.b"], a field whose NameFull is "a.b" is checked, while one named "a"
                        // is skipped.
                        switch (this.m_eAction)
                        {
                            case ActionType.Exclude:
                                if (this.m_oFields.Contains(oField.NameFull))
                                {
                                    continue;
                                }

                                break;
                            case ActionType.Include:
                                if (!this.m_oFields.Contains(oField.NameFull))
                                {
                                    continue;
                                }

                                break;
                            case ActionType.All:
                                break;
                        }

                        PDFXRefPtr oFieldRef = oField.GetXRef();

                        Dictionary<PDFXRefPtr, PDFObject> oSignedFieldObjects = new Dictionary<PDFXRefPtr, PDFObject>();
                        // Seeding the map with the catalog key before loading and removing it
                        // afterward keeps the catalog object out of the compared set.
                        oSignedFieldObjects.Add(oCatalogRef, null);

                        // Builds the signed view of this field by resolving its reference through
                        // the signed revision's xref table.
                        PDFObject.LoadAllObjects(oSignedXRefs, this.m_oDoc.GetValidator(), oFieldRef, oSignedFieldObjects, false, false, false, null);

                        oSignedFieldObjects.Remove(oCatalogRef);

                        Dictionary<PDFXRefPtr, PDFObject> oCurrentFieldObjects = new Dictionary<PDFXRefPtr, PDFObject>();
                        oCurrentFieldObjects.Add(oCatalogRef, null);

                        // The same field reference is resolved through the current xref table, so
                        // both maps describe one field at two revisions.
                        PDFObject.LoadAllObjects(oCurrentXRefs, this.m_oDoc.GetValidator(), oFieldRef, oCurrentFieldObjects, false, false, false, null);

                        oCurrentFieldObjects.Remove(oCatalogRef);

                        BuildDiffDictionaries(oSignedFieldObjects, oCurrentFieldObjects, out oSignedDiff, out oCurrentDiff);

                        // An entry in either diff means the field's objects differ between the two
                        // revisions.
                        if (oSignedDiff.Count > 0 || oCurrentDiff.Count > 0)
                        {
                            // The first changed field ends the loop, so later fields are never
                            // examined.
                            return false;
                        }
                    }

                    // Also reached when no field matches the selection or the form has no fields.
                    return true;
                }
            }
            catch (Exception eee)
            {
                // Any exception is reported and then falls through to the false return below.
                PDFUtil.Report.Err(eee);
            }

            return false;
        }
    }
}
