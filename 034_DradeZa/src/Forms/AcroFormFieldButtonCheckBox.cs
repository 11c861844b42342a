using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Forms
{
	/// <summary>
	/// A check box.
	/// </summary>
	public class AcroFormFieldButtonCheckBox : AcroFormFieldButton
	{
		/// <summary>
		/// The key for Opt.
		/// </summary>
		internal static string KEY_OPT = "Opt";

		/// <summary>
		/// The check character.
		/// </summary>
		protected const string CHAR_CHECK = "4";
		/// <summary>
		/// The cross character.
		/// </summary>
		protected const string CHAR_CROSS = "8";
		/// <summary>
		/// The diamond character.
		/// </summary>
		protected const string CHAR_DIAMOND = "u";
		/// <summary>
		/// The circle character.
		/// </summary>
		protected const string CHAR_CIRCLE = "l";
		/// <summary>
		/// The star character.
		/// </summary>
		protected const string CHAR_STAR = "H";
		/// <summary>
		/// The square character.
		/// </summary>
		protected const string CHAR_SQUARE = "n";

		/// <summary>
		/// The value of this field.
		/// </summary>
		protected string m_sValue;

		/// <summary>
		/// Whether or not the user can remove this check if its checked.
		/// </summary>
		protected bool m_bNoToggleToOff;

		/// <summary>
		/// Whether or not this field's radios should be in a union.
		/// </summary>
		protected bool m_bRadiosInUnison;

		/// <summary>
		/// Whether or not this field is a radio button group.
		/// </summary>
		protected bool m_bRadio;

		/// <summary>
		/// A list of options for this radio button field.
		/// </summary>
		private List<string> m_oOptions;

		/// <summary>
		/// Initializes a new instance of the <see cref="DradeZa.Forms.AcroFormFieldButtonCheckBox"/> class.
		/// </summary>
		/// <param name="pDoc">The document wrapper being referenced.</param>
		/// <param name="pAcroForm">The AcroForm object to work with.</param>
		/// <param name="pDict">The PDF dictionary that represents the field dictionary.</param>
		/// <param name="pParent">The parent field for this field.</param>
		/// <param name="pFlags">The flags for this field.</param>
		internal AcroFormFieldButtonCheckBox(Document pDoc, AcroForm pAcroForm, PDFTypes.PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags)
			: base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			m_sFT = FIELD_BTN;
			m_oOptions = new List<string>();
			m_bRadio = (m_eFlags & FormFieldFlagsEnum.Radio) == FormFieldFlagsEnum.Radio;
			m_bNoToggleToOff = (m_eFlags & FormFieldFlagsEnum.NoToggleToOff) == FormFieldFlagsEnum.NoToggleToOff;
			m_bRadiosInUnison = (m_eFlags & FormFieldFlagsEnum.RadiosInUnison) == FormFieldFlagsEnum.RadiosInUnison;
			m_oKids = new List<AcroFormField>();
		}

		internal override void GetData(PDFTypes.PDFDictionary pDict)
		{
			base.GetData(pDict);
			this.GetDataItem(pDict, KEY_OPT);
		}

		internal override void SetData(PDFTypes.PDFDictionary pDict)
		{
			base.SetData(pDict);
			this.SetDataItem(pDict, KEY_OPT);
		}

		/// <summary>
		/// Updates the export value of this field.
		/// </summary>
		/// <param name="exportValue">The new export value.</param>
		public void UpdateExportValue(string exportValue)
		{
			Widget.ExportValue = exportValue;
		}

		/// <summary>
		/// Whether or not this field is a neutral check.
		/// Does not override the value set by the user.
		/// </summary>
		protected virtual bool IsNeutral
		{
			get
			{
				return false;
			}
		}

		internal override void AttachWidget(Annotations.AnnotationWidget pWidget)
		{
			base.AttachWidget(pWidget);
			if (!IsNeutral)
			{
				// Neutral subclasses keep their value. Otherwise the value is taken from the
				// widget's /AS key when none is stored yet, or when the stored value disagrees
				// with the key in either direction.
				if (m_sValue == null ||
					(Checked && m_oWidget.AppearanceStreamManager.ASKey == "Off") ||
					(!Checked && m_oWidget.AppearanceStreamManager.ASKey == m_oWidget.GetASONValue()))
				{
					SetValueManual(m_oWidget.AppearanceStreamManager.ASKey);
				}
			}
		}

		/// <summary>
		/// Remove all indexes from Options where the corrisponding child's Export value is no longer used.
		/// The intended use of this method is to be used after a widget is removed from a parent.
		/// </summary>
		public void RebuildOptions()
		{
			if (Kids == null) return;

			if (Options == null || Options.Count == 0) return;

			// Each slot starts at -1 and is set to 0 when some kid's numeric ON value points at
			// it; any slot still at -1 is unused. For example, Options [A,B,C] with kids whose ON
			// values are "0" and "2" gives [0,-1,0], so B is removed.
			int[] removedIndex = new int[Options.Count];
			int count = Options.Count;
			for (int i = 0; i < count; i++)
			{
				removedIndex[i] = -1;
			}
			foreach (AcroFormField kid in Kids)
			{
				string asOnValue = ((AcroFormFieldButtonCheckBox)kid).Widget.GetASONValue();
				int asOnValueInt = 0;
				// Only numeric ON values count as indexes into Options. A kid with a named export
				// value reserves no slot.
				if (int.TryParse(asOnValue, out asOnValueInt))
				{
					if (asOnValueInt < count)
					{
						removedIndex[asOnValueInt] = 0;
					}
				}
			}
			for (int i = 0; i < count; i++)
			{
				if (removedIndex[i] != 0)
				{
					// At most one option is removed per call, because the loop breaks straight
					// after. Removing an entry shifts every later index, so the removedIndex table
					// no longer lines up with Options and is not reused.
					Options.RemoveAt(i);
					Rebuild();
					foreach (AcroFormFieldButtonCheckBox kid in Kids)
					{
						kid.Options = Options;
						kid.Rebuild();
						string asOnValue = kid.Widget.GetASONValue();
						int asOnValueInt = 0;
						if (int.TryParse(asOnValue, out asOnValueInt))
						{
							// ON values at or above the removed index move down one so they still
							// point at the same export name. In the example above, the kid with
							// "2" becomes "1".
							if (asOnValueInt >= i)
							{
								AnnotationWidget.UpdateASOnValue(m_oDoc, kid.Dict, (asOnValueInt - 1).ToString());
								kid.Widget.ReloadAppearances();
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Removes the field from its parent, and if there's no parent left, removes the parent as well.
		/// </summary>
		/// <param name="field">Field.</param>
		/// <param name="acroform">Acroform.</param>
		/// <returns>The used export value, if the field is removed..</returns>
		protected string RemoveFromParent(AcroFormField field, AcroForm acroform)
		{
			bool removedFromParent = false;
			string usedExportValue = null;
			if (field.Parent != null)
			{
				AcroFormField parent = field.Parent;
				// remove field from parent
				for (int i = 0, iCount = parent.Kids.Count; i < iCount; i++)
				{
					// find self in parents kids list
					if (field == parent.Kids[i])
					{
						removedFromParent = true;
						// delete self from parent
						AcroFormFieldButtonCheckBox asCheckBox = field as AcroFormFieldButtonCheckBox;
						if (asCheckBox != null)
						{
							usedExportValue = asCheckBox.ValueX;
						}
						// The export value is read before the child is deleted, because ValueX
						// needs the parent link.
						parent.DeleteChild(field);

						// rebuild options
						AcroFormFieldButtonCheckBox asCheckBoxParent = parent as AcroFormFieldButtonCheckBox;
						if (asCheckBoxParent != null)
						{
							asCheckBoxParent.RebuildOptions();
						}
						break;
					}
				}
				// An emptied parent is deleted, and emptiness is checked up the tree recursively.
				if (parent.Kids == null || parent.Kids.Count == 0)
				{
					// no kids left, so remove parent
					if (parent.Parent == null)
					{
						// no parent now, so just delete
						acroform.DeleteField(parent);
					}
					else
					{
						// still has a parent, so tell him we're removed
						RemoveFromParent(parent, acroform);
					}
				}
			}

			if (removedFromParent)
			{
				field.Parent = null;
			}

			// A field that has no option entry falls back to its widget's export value.
			if (string.IsNullOrEmpty(usedExportValue) && field.Widget != null)
			{
				usedExportValue = field.Widget.ExportValue;
			}

			return usedExportValue;
		}

		/// <summary>
		/// Sets the value of this field without effecting the widget.
		/// </summary>
		/// <param name="val">The new value to set.</param>
		public void SetValueManual(string val)
		{
			m_sValue = val;
		}

		/// <summary>
		/// Resets the value of this field so that it won't be used anymore.
		/// </summary>
		public void ResetValue()
		{
			m_sValue = null;
		}

		/// <summary>
		/// Moves the field to group with the given nameFull. If a group with the given nameFull is found, the field is move to the group (or parent). Otherwise, a new group (or parent) is created with the given nameFull and the field is added to that.
		/// </summary>
		/// <returns><c>true</c>, if the field was moved to the group <c>false</c> otherwise.</returns>
		/// <param name="acroform">The AcroForm object to work with.</param>
		/// <param name="groupName">The name of the group to move this field into. If the group doesn't exist, a group is created with the given name.</param>
		/// <param name="widgetRebuildCount">Number of appearance streams rebuilt in operation.</param>
		/// <remarks>If this field is different from the group type, the field won't be moved. For example, if a text field is passed into this method, and the group found is not an text field group, nothing will be done.</remarks>
		public override bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
		{
			widgetRebuildCount = 0;

			if (acroform == null) return false;

			string fieldUsedExportValue = null; // the export value this field is to use

			AcroFormField parentField = null;
			parentField = GetGroupField(acroform.Fields, groupName);

			// A field joins only a group of exactly the same runtime type, and it cannot join
			// itself.
			if (parentField != null && GetType() != parentField.GetType())
			{
				return false;
			}
			if (this == parentField) return false;

			// breaking away from immediate change of name, since name is required to set value
			m_sNameFull = groupName;

			if (parentField == null)
			{
				// no group was found, so we have to make one
				if (Parent == null)
				{
					Edit();
					// this field is a top level field, just rename it, no need to create parent
					NameFull = groupName;
					NamePartial = groupName;
					Rebuild();
					if (Kids != null)
					{
						foreach (AcroFormField kid in Kids)
						{
							((AcroFormFieldButtonCheckBox)kid).NameFull = groupName;
						}
					}
					return true;
				}
				else
				{
					// remove this field from the old parent
					fieldUsedExportValue = RemoveFromParent(this, acroform);
					// delete ourselves if our parent was fully deleted and we have kids
					if (Kids != null && Kids.Count != 0 && Widget == null)
					{
						Edit();
						acroform.AddField(this);
						NameFull = groupName;
						NamePartial = groupName;
						Rebuild();
						if (Kids != null)
						{
							foreach (AcroFormField kid in Kids)
							{
								((AcroFormFieldButtonCheckBox)kid).NameFull = groupName;
							}
						}
						return true;
					}
					else
					{
						// make new parent field
						Edit();
						NamePartial = null;
						// A new group created for a radio gets Radio and NoToggleToOff. A group
						// created for a check box gets no flags.
						int flags = (int)(FormFieldFlagsEnum.Radio | FormFieldFlagsEnum.NoToggleToOff);
						if (Radio == false)
						{
							flags = 0;
						}
						parentField = acroform.AddGroupField(Widget.Page, groupName, flags);
						// make new parent of this field
						parentField.AddChild(this);
						m_oDict[KEY_PARENT] = parentField.Dict.PDFXRefPtr;
						// A kid inherits /Ff, /Opt, /V and /FT from its new parent, so its own
						// copies are dropped.
						m_oDict.Remove(KEY_FF);
						Flags = parentField.Flags;
						m_oDict.Remove(KEY_OPT);
						m_oDict.Remove(KEY_V);
						m_oDict.Remove(KEY_FT);
						Parent = parentField;
						// update the ON values
						AnnotationWidget.UpdateASOnValue(m_oDoc, this.Dict, fieldUsedExportValue);
						Widget.SetExportValue(fieldUsedExportValue);
						// remake any edited things
						Rebuild();
						Widget.ReloadAppearances();
						return true;
					}
				}
			}
			else
			{
				// other field is a leaf, or a branch with kids. either way, we just add this field to the end of the branch
				fieldUsedExportValue = RemoveFromParent(this, acroform);
				acroform.DeleteField(this);
				// A leaf with its own widget cannot hold kids, so it is wrapped in a new group
				// that takes over its flags, name, value and unison setting.
				if (parentField.Widget != null)
				{
					// is a leaf
					// radio groups must always be a branch
					RemoveFromParent(parentField, acroform);
					acroform.DeleteField(parentField);
					Page parentPage = null;
					if (Widget != null)
					{
						parentPage = Widget.Page;
					}
					else if (Kids != null && Kids.Count > 0)
					{
						parentPage = Kids[0].Widget.Page;
					}
					AcroFormField newParentField = acroform.AddGroupField(parentPage, groupName, (int)parentField.Flags);
					newParentField.AddChild(parentField);
					newParentField.NameAlternate = parentField.NameAlternate;
					((AcroFormFieldButtonCheckBox)newParentField).Value = ((AcroFormFieldButtonCheckBox)parentField).Value;
					((AcroFormFieldButtonCheckBox)newParentField).SetRadioInUnison(((AcroFormFieldButtonCheckBox)parentField).RadiosInUnison);
					parentField.Edit();
					parentField.Dict[KEY_PARENT] = newParentField.Dict.PDFXRefPtr;
					parentField.Dict.Remove(KEY_FF);
					parentField.Flags = newParentField.Flags;
					parentField.Dict.Remove(KEY_FT);
					m_oDoc.Edit(newParentField.Dict.PDFXRefPtr);
					parentField.Dict.Remove(AcroForm.KEY_DA);
					parentField.NamePartial = null;
					parentField.Parent = newParentField; //new parent will own this field
					parentField.Rebuild();
					parentField = newParentField;
				}
			}

			// remove ourselves from the doc (even though we may not have been in the doc)
			acroform.DeleteField(this);

			// step 2. if we have kids, move them up
			if (Parent == null && Kids != null && Kids.Count > 1)
			{
				foreach (AcroFormField child in Kids)
				{
					parentField.AddChild(child);
					child.Parent = parentField;
				}
			}
			else
			{
				parentField.AddChild(this);
			}

			// step 3. with a real parent, and not kids, reset our settings to fit with the new parent.
			Edit();
			m_oDict[KEY_PARENT] = parentField.Dict.PDFXRefPtr;
			m_oDict.Remove(KEY_FF);
			Flags = parentField.Flags;
			m_oDict.Remove(KEY_FT);
			NamePartial = null;
			NameAlternate = parentField.NameAlternate;
			Parent = parentField;

			if (((AcroFormFieldButtonCheckBox)parentField).Radio)
			{
				bool combine = ((AcroFormFieldButtonCheckBox)parentField).RadiosInUnison;
				this.SetRadioInUnison(combine);
			}
			else
			{
				Widget.Edit();
				Widget.Rebuild();
				widgetRebuildCount++;
				// In a check-box group, a new member copies the first kid's default and the
				// group's current value.
				DefaultChecked = ((AcroFormFieldButtonCheckBox)parentField.Kids[0]).DefaultChecked;
				Value = ((AcroFormFieldButtonCheckBox)parentField).Value;
			}


			// remake any edited things
			Rebuild();

			// A widget without an ON name is rebuilt here so that it gets one before its
			// appearances are remade.
			if (this.Widget != null && this.Widget.GetASONValue() == null)
			{
				// ourselves has no export value, so we need to set one here and now (especially with new appearance streams)
				Widget.Edit();
				Widget.Rebuild();
				widgetRebuildCount++;
			}


			// need to make the /Opt array now, and need to fix up our value, depending on how many options there are
			if (((AcroFormFieldButtonCheckBox)parentField).m_oOptions.Count > 0)
			{
				int lastOption = ((AcroFormFieldButtonCheckBox)parentField).m_oOptions.Count;
				// our export value is appended at the end of the option list
				int index = lastOption;
				((AcroFormFieldButtonCheckBox)parentField).m_oOptions.Add(fieldUsedExportValue);
				foreach (AcroFormFieldButtonCheckBox eachKid in ((AcroFormFieldButtonCheckBox)parentField).Kids)
				{
					eachKid.Options = ((AcroFormFieldButtonCheckBox)parentField).m_oOptions;
				}

				{
					// create the /Opt array and store it
					Edit();
					Options = ((AcroFormFieldButtonCheckBox)parentField).Options;
					string value = ((AcroFormFieldButtonCheckBox)parentField).m_oOptions[index];
					if (AnnotationWidget.GetASOnValue(m_oDoc, Dict) != index.ToString())
					{
						AnnotationWidget.UpdateASOnValue(m_oDoc, Dict, index.ToString());
					}
					if (Widget != null)
					{
						Widget.SetExportValue(value);
					}
					Rebuild();
					if (Widget != null)
					{
						Widget.ReloadAppearances();
					}

				}
			}
			else
			{
				// joining a field with a export value: keep an /On export value and the /Opt array should go

				string asOnValue = AnnotationWidget.GetASOnValue(m_oDoc, Dict);
				// Without /Opt, the field keeps its export name directly as its ON value.
				Options = new List<string>();
				if (fieldUsedExportValue != null && asOnValue != fieldUsedExportValue)
				{
					AnnotationWidget.UpdateASOnValue(m_oDoc, Dict, fieldUsedExportValue);
				}
			}

			// rebuild (and fix AP streams, etc.)
			parentField.Rebuild();
			foreach (AcroFormField kid in parentField.Kids)
			{
				kid.Rebuild();
			}
			return true;
		}
		/// <summary>
		/// Sets the value of field and updates the /Opt as well.
		/// </summary>
		/// <param name="newName">The new export value (not the index number).</param>
		public void SetASOnValue(string newName)
		{
			if (m_oOptions.Count == 0)
			{
				AnnotationWidget.UpdateASOnValue(m_oDoc, m_oDict, newName);
				Widget.SetExportValue(newName);
			}
			else
			{
				string asOnValue = Widget.GetASONValue();
				// update the /Opt
				int index = -1;
				int.TryParse(asOnValue, out index);
				// The widget's current ON value is taken as the index into Options, and this
				// assumes it is numeric and in range.
				m_oOptions[index] = newName;
				// if there's a parent... yeah there should be as we should only have kids with export values if there's a grouping!
				if (Parent != null && Parent is AcroFormFieldButtonCheckBox)
				{
					((AcroFormFieldButtonCheckBox)Parent).m_oOptions[index] = newName;
					// update our view (tell the parent to do it, since maybe we are one of the hidden (default) fields...)
					((AcroFormFieldButtonCheckBox)Parent).Rebuild();
				}
				Widget.SetExportValue(newName);
			}
			// After its ON name changes, no widget matches the old value, so both the value and
			// the default reset to "Off".
			if (Value != "Off")
			{
				// have to turn this off: we've changed what we are, and theres no widget to match the value!
				Value = "Off";
				DefaultValue = "Off";
			}
		}


		/// <summary>
		/// Gets or sets whether or not this field is a radio button.
		/// </summary>
		/// <value><c>true</c> if this instance is a radio; otherwise, <c>false</c>.</value>
		public bool Radio
		{
			get
			{
				return m_bRadio;
			}
			set
			{
				m_bRadio = value;
			}
		}
		/// <summary>
		/// Sets whether or not this field has its radios in unison.
		/// </summary>
		/// <param name="newValue">If set to <c>true</c> new value.</param>
		public void SetRadioInUnison(bool newValue)
		{
			m_bRadiosInUnison = newValue;
		}

		/// <summary>
		/// Builds the option list from export value names.
		/// </summary>
		/// <param name="field">Field.</param>
		/// <param name="newValue">New value.</param>
		public void BuildOptionList(AcroFormFieldButtonCheckBox field, string newValue)
		{
			bool oldValue = m_sValue != null ? true : false;
			m_oOptions.Clear();
			int kidsCount = m_oKids.Count;
			// Each kid's ON value is renumbered to its position and its old export name goes into
			// Options. For example, kids "Yes","No" become ON values "0","1" with Options
			// ["Yes","No"].
			for (int i = 0; i < kidsCount; i++)
			{
				AcroFormFieldButtonCheckBox kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
				string exportName = String.Empty;
				if (field == kid)
				{
					exportName = newValue;
				}
				else
				{
					exportName = kid.Widget.GetASONValue();
				}
				m_oOptions.Add(exportName);
				string name = i.ToString();
				kid.Edit();
				AnnotationWidget.UpdateASOnValue(m_oDoc, kid.Dict, name);
				kid.m_sValue = null;
				string state;
				// If the group held any value, only the first kid stays checked, with its
				// appearances rebuilt. Every other kid is switched off.
				if (i == 0 & oldValue)
				{
					kid.Widget.AppearanceStreamManager.RemoveAll();
					kid.Widget.TrySetAS(true, name, out state);
					m_sValue = name;
				}
				else
				{
					kid.Widget.TrySetAS(false, null, out state);
				}
				kid.Rebuild();
			}
			// All kids share the parent's single list instance, so one change to Options is seen
			// by every kid.
			for (int i = 0; i < kidsCount; i++)
			{
				AcroFormFieldButtonCheckBox kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
				kid.Options = m_oOptions;
			}
			Rebuild();
		}
		/// <summary>
		/// Gets or sets whether or not this field is a group that responds to state change in unison. Can't fix up the field after a file save (no page numbers)
		/// </summary>
		/// <value><c>true</c> if this instance is combination; otherwise, <c>false</c>.</value>
		public bool RadiosInUnison
		{
			get
			{
				return m_bRadiosInUnison;
			}
			set
			{
				if (m_bRadiosInUnison != value)
				{
					m_bRadiosInUnison = value;

					// to combine: we make every option X, where X is unique, make every kid have a new AS, (and update the /Opt array in the checkboxes)
					//  then reset any appearance streams
					if (m_bRadiosInUnison)
					{
						m_eFlags = m_eFlags | FormFieldFlagsEnum.RadiosInUnison;
						int optionsCount = m_oOptions.Count;
						// Export names can be moved back onto the kids only when there is one
						// option per kid. Otherwise only the flag changes.
						if (optionsCount == m_oKids.Count)
						{
							// each radiobutton in the group has a different export value, so it's possible to have more than one in the union state at the same time
							for (int i = 0; i < optionsCount; i++)
							{
								// get and save the export value for each radiobutton in the group
								AcroFormFieldButtonCheckBox kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
								kid.Edit();
								kid.m_eFlags = kid.m_eFlags | FormFieldFlagsEnum.RadiosInUnison;
								// Each kid's ON name becomes its real export name, so kids sharing
								// a name turn on together.
								AnnotationWidget.UpdateASOnValue(m_oDoc, kid.Dict, (string)m_oOptions[i]);
								kid.Widget.SetExportValue((string)m_oOptions[i]);
								string state;
								kid.Widget.TrySetAS(false, null, out state);
								kid.SetRadioInUnison(value);
								kid.Rebuild();
								kid.Widget.ReloadAppearances();
							}
							// This clears the kids' copies before the parent's own list is cleared
							// below, since they may be the same list instance.
							for (int i = 0; i < optionsCount; i++)
							{
								(m_oKids[i] as AcroFormFieldButtonCheckBox).Options.Clear();
							}
						}
						else
						{
							for (int i = 0; i < m_oKids.Count; i++)
							{
								(m_oKids[i] as AcroFormFieldButtonCheckBox).SetRadioInUnison(value);
							}
						}
						// Unison groups keep no /Opt and no group value, and every kid starts off.
						m_oOptions.Clear();
						m_sValue = null;
						Rebuild();
					}
					else
					{
						// to separate: 1. first one is = to old value, rest are /Off. 2. AS streams must be unique now as well.
						m_eFlags = m_eFlags & ~FormFieldFlagsEnum.RadiosInUnison;
						// need to capture which was checked (selected), and each kid's AP stream
						bool oldValue = m_sValue != null ? true : false;
						m_oOptions.Clear();
						int kidsCount = m_oKids.Count;
						// Separating gives each kid a unique index ON name, as in BuildOptionList,
						// so only one kid can be on at a time.
						for (int i = 0; i < kidsCount; i++)
						{
							AcroFormFieldButtonCheckBox kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
							string exportName = kid.Widget.GetASONValue();
							m_oOptions.Add(exportName);
							string name = i.ToString();
							kid.Edit();
							kid.m_eFlags = kid.m_eFlags & ~FormFieldFlagsEnum.RadiosInUnison;
							AnnotationWidget.UpdateASOnValue(m_oDoc, kid.Dict, name);
							kid.m_sValue = null;
							string state;
							if (i == 0 & oldValue)
							{
								kid.Widget.AppearanceStreamManager.RemoveAll();
								kid.Widget.TrySetAS(true, name, out state);
								m_sValue = name;
							}
							else
							{
								kid.Widget.TrySetAS(false, null, out state);
							}
							kid.SetRadioInUnison(value);
							kid.Rebuild();
							kid.Widget.ReloadAppearances();
						}
						for (int i = 0; i < kidsCount; i++)
						{
							AcroFormFieldButtonCheckBox kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
							kid.Options = m_oOptions;
						}
						Rebuild();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the options for this field.
		/// A list of strings that are the options to be used (can't rely on indexes since this is used in the AcroForm dictionary).
		/// </summary>
		/// <value>The options.</value>
		public List<string> Options
		{
			get
			{
				return m_oOptions;
			}
			set
			{
				m_oOptions = value;
			}
		}

		/// <summary>
		/// The style of the check.
		/// </summary>
		public CheckStyleEnum Style
		{
			get
			{
				if (m_oWidget == null)
				{
					if (m_bRadio)
					{
						return CheckStyleEnum.Circle;
					}
					else
					{
						return CheckStyleEnum.Check;
					}
				}
				string caption = m_oWidget.CaptionNormal;
				if (caption == null)
				{
					if (m_bRadio)
						return CheckStyleEnum.Circle;
					else
						return CheckStyleEnum.Check;
				}
				switch (caption)
				{
					case CHAR_CHECK:
						return CheckStyleEnum.Check;
					case CHAR_CROSS:
						return CheckStyleEnum.Cross;
					case CHAR_DIAMOND:
						return CheckStyleEnum.Diamond;
					case CHAR_CIRCLE:
						return CheckStyleEnum.Circle;
					case CHAR_STAR:
						return CheckStyleEnum.Star;
					case CHAR_SQUARE:
						return CheckStyleEnum.Square;
					default:
						return CheckStyleEnum.Check;
				}
			}
			set
			{
				if (m_oWidget != null)
				{
					switch (value)
					{
						case CheckStyleEnum.Check:
							// For a check box, the Check style clears the caption and for a radio
							// the Circle style does, so the default glyph from Style's getter is
							// used.
							if (m_bRadio)
								m_oWidget.CaptionNormal = CHAR_CHECK;
							else
								m_oWidget.CaptionNormal = null;
							break;
						case CheckStyleEnum.Cross:
							m_oWidget.CaptionNormal = CHAR_CROSS;
							break;
						case CheckStyleEnum.Diamond:
							m_oWidget.CaptionNormal = CHAR_DIAMOND;
							break;
						case CheckStyleEnum.Circle:
							if (m_bRadio)
								m_oWidget.CaptionNormal = null;
							else
								m_oWidget.CaptionNormal = CHAR_CIRCLE;
							break;
						case CheckStyleEnum.Star:
							m_oWidget.CaptionNormal = CHAR_STAR;
							break;
						case CheckStyleEnum.Square:
							m_oWidget.CaptionNormal = CHAR_SQUARE;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Parse this instance.
		/// </summary>
		protected override void Parse()
		{
			base.Parse();
			m_bNoToggleToOff = (m_eFlags & FormFieldFlagsEnum.NoToggleToOff) == FormFieldFlagsEnum.NoToggleToOff;
			m_bRadiosInUnison = (m_eFlags & FormFieldFlagsEnum.RadiosInUnison) == FormFieldFlagsEnum.RadiosInUnison;
			m_bRadio = (m_eFlags & FormFieldFlagsEnum.Radio) == FormFieldFlagsEnum.Radio;

			// V
			PDFTypes.PDFName oV = m_oDoc.GetXRefItem(AcroFormField.GetItemInheritance(m_oDoc, m_oDict, KEY_V, false, m_bRadiosInUnison)) as PDFTypes.PDFName;
			if (oV != null)
			{
				m_sValue = oV.Value;
			}
			else
			{
				m_sValue = null;
			}
			// DV
			PDFTypes.PDFName oDV = m_oDoc.GetXRefItem(AcroFormField.GetItemInheritance(m_oDoc, m_oDict, KEY_DV)) as PDFTypes.PDFName;
			if (oDV != null)
			{
				m_sDefaultValue = oDV.Value;
			}
			else
			{
				m_sDefaultValue = null;
			}

			// OPT
			m_oOptions = new List<string>();
			PDFTypes.PDFArray oOpt = m_oDoc.GetXRefItem(AcroFormField.GetItemInheritance(m_oDoc, m_oDict, KEY_OPT)) as PDFTypes.PDFArray;
			if (oOpt != null)
			{
				foreach (PDFTypes.PDFObject eachOpt in oOpt)
				{
					// Entries in /Opt that are not strings are skipped, so the list indexes follow
					// only the string entries.
					PDFTypes.PDFString eachOptString = m_oDoc.GetXRefItem(eachOpt) as PDFTypes.PDFString;
					if (eachOptString != null)
					{
						m_oOptions.Add(new PDFTextString(eachOptString).Value);
					}
				}
			}
		}

		/// <summary>
		/// Rebuild this instance.
		/// </summary>
		public override void Rebuild()
		{
			// if radiosinunison, then we may not be the correct list owner! accessing resources of a kid (that have been rebuilt in the parent) which no longer have a proper AS dictionary
			if (m_sValue != null && (m_bRadiosInUnison == false || m_oParent == null))
			{
				// A kid in a unison group does not write /V itself, because its parent owns the
				// value.
				AcroFormField.SetItemInheritance(m_oDoc, m_oDict, KEY_V, new PDFTypes.PDFName(m_sValue));
			}
			else
			{
				m_oDict.Remove(KEY_V);
			}

			if (m_sDefaultValue != null)
				m_oDict[KEY_DV] = new PDFTypes.PDFName(m_sDefaultValue);
			else
				m_oDict.Remove(KEY_DV);

			// An empty options list removes /Opt entirely, rather than writing an empty array.
			if (m_oOptions.Count > 0)
			{
				PDFTypes.PDFArray parentArray = new PDFTypes.PDFArray();
				foreach (string eachExport in m_oOptions)
				{
					// Options are written as PDF text strings and read back through PDFTextString
					// in Parse, so the encoding round-trips.
					parentArray.Add(new PDFTextString(eachExport).Encode());
				}
				AcroFormField.SetItemInheritance(m_oDoc, m_oDict, KEY_OPT, parentArray);
			}
			else
			{
				m_oDict.Remove(KEY_OPT);
			}
			base.Rebuild();
		}

		/// <summary>
		/// Called when a user releases the left mouse button on this field.
		/// </summary>
		internal override void OnMouseUp()
		{
			ToggleChecked();
		}
		/// <summary>
		/// Called when a user hits the spacebar.  Used for accessibility purposes.
		/// </summary>
		public override void OnSpaceBarKey()
		{
			ToggleChecked();
		}
		/// <summary>
		/// Called when a user hits the enter key, or return key.  Used for accessibility purposes.
		/// </summary>
		public override void OnEnterKey()
		{
			ToggleChecked();
		}

		/// <summary>
		/// Set the value in the parent for radio buttons only.
		/// </summary>
		/// <param name="pValue">Value.</param>
		private void SetValueParent(string pValue)
		{
			Edit();
			m_sValue = pValue;
			Rebuild();
		}

		/// <summary>
		/// Sets (or adjusts) all the export values of the kids in this kid group to match the export values in the passed in array.
		/// </summary>
		/// <param name="pValues">An array of strings representing the export values in the same order they appear in the PDF.</param>
		internal void SetExportValues(string[] pValues)
		{
			if (pValues == null) return;

			// if radio in unison in a child, then we should set all our values (in our Opt array)
			// can't set each one, (unless we have a separate array per kid: Kid Opt arrays!) so we have to fake it:
			// always change all values this way, instead of value-by-value
			if (m_oParent != null && m_oParent is AcroFormFieldButtonCheckBox && string.IsNullOrEmpty(m_sNamePartial))
			{
				// fix our parent's values
				(m_oParent as AcroFormFieldButtonCheckBox).SetExportValues(pValues);
				return;
			}

			// OK, we're not in unison... fix our values here
			m_oOptions.Clear();
			if (m_oKids.Count == 0)
			{
				// we are a one value group
				if (m_oWidget != null && pValues.Length > 0)
				{
					Edit();
					AnnotationWidget.UpdateASOnValue(m_oDoc, m_oDict, pValues[0]);
					Rebuild();
					m_oWidget.ReloadAppearances(); // needed for ON / OFF states
				}
				return;
			}
			// we have a group
			int count = Math.Min(pValues.Length, m_oKids.Count);
			for (int i = 0; i < count; i++)
			{
				AcroFormFieldButtonCheckBox _kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
				string newExportValue = pValues[i];
				string oldExportValue = AnnotationWidget.GetASOnValue(m_oDoc, _kid.Dict);
				// Attempting to set export value which was already there.
				if (newExportValue != oldExportValue)
				{
					_kid.Edit();
					AnnotationWidget.UpdateASOnValue(m_oDoc, _kid.Dict, newExportValue);
					string state;
					// The changed kid is switched off, because its old ON state no longer matches.
					_kid.Widget.TrySetAS(false, null, out state);
					_kid.Rebuild();
					_kid.Widget.ReloadAppearances(); // needed for ON / OFF states
				}
			}
		}
		/// <summary>
		/// Gets the export values of this kid group.
		/// </summary>
		/// <returns>An array of all the used export values in a group. The values are in the order they are stored in the group. The returned array will have the count as the group has, so for example, a radiobutton with 1 kid, will return an array with a count of 1.</returns>
		internal string[] GetExportValues()
		{
			// if we're in a unison group, return the parent's values
			if (m_oParent != null && m_oParent is AcroFormFieldButtonCheckBox && string.IsNullOrEmpty(m_sNamePartial))
			{
				return (m_oParent as AcroFormFieldButtonCheckBox).GetExportValues();
			}
			// A parent that has /Opt reports the option names, not the index ON values stored on
			// the kids.
			if (m_oOptions.Count > 0)
			{
				// we're the parent, so return our own values
				return m_oOptions.ToArray();
			}
			if (m_oKids.Count == 0)
			{
				// we are a one value group
				return new string[] { AnnotationWidget.GetASOnValue(m_oDoc, m_oDict) };
			}
			int count = m_oKids.Count;
			string[] exportValues = new string[count];
			for (int i = 0; i < count; i++)
			{
				AcroFormFieldButtonCheckBox _kid = m_oKids[i] as AcroFormFieldButtonCheckBox;
				exportValues[i] = AnnotationWidget.GetASOnValue(m_oDoc, _kid.Dict);
			}
			return exportValues;
		}
		/// <summary>
		/// Gets the X value if radioInUnison is false.  If true, this does not return the proper value.
		/// </summary>
		/// <value>The X value at m_oParent.Kids.Index[this].</value>
		public string ValueX
		{
			get
			{
				int optionsCount = m_oOptions.Count;
				if (Parent == null || Parent.Kids == null)
				{
					return string.Empty;
				}
				// The search covers only the first Options.Count kids. A kid beyond that index, or
				// a field with no options, yields an empty string.
				for (int i = 0; i < optionsCount; i++)
				{
					if (Parent.Kids[i] == this)
					{
						return m_oOptions[i];
					}
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// Gets or sets the value.  This is the current item that is selected.  If no item is selected, this will contain "Off".
		/// </summary>
		/// <value>The string value or the export name.</value>
		public virtual string Value
		{
			get
			{
				int optionsCount = m_oOptions.Count;
				int index;
				if (m_sValue != null)
				{
					// When there are options, a stored value that parses as an in-range index is
					// read as a position in Options. For example, Options ["Red","Blue"] with a
					// stored "1" yields "Blue". A number out of range, or any other text, is
					// returned as it stands.
					if (optionsCount > 0 && int.TryParse(m_sValue, out index) && index < optionsCount)
					{
						return m_oOptions[index];
					}
					else
					{
						// Both a null and an empty stored value read as "Off", so callers never
						// get an empty string from this property.
						if (string.IsNullOrEmpty(m_sValue))
						{
							return "Off";
						}
						else
						{
							return m_sValue;
						}
					}
				}
				return "Off";
			}
			set
			{
				string newValue = value;
				int optionsCount = m_oOptions.Count;
				// checks if value is a string name (not a number)
				if (newValue != null && optionsCount > 0)
				{
					// An export name that is found in Options is stored as its index string, which
					// mirrors the getter. A name that is absent, or any value when there are no
					// options, is passed on unchanged.
					int index = m_oOptions.IndexOf(newValue);
					if (index >= 0)
					{
						newValue = index.ToString();
					}
				}
				// if not, it is a number (or an index)
				SetValue(newValue, false);
			}
		}
		/// <summary>
		/// Sets the value without changing the user flag.
		/// </summary>
		/// <param name="pValue">Value.</param>
		/// <param name="pCascaded">If set to <c>true</c> p cascaded.</param>
		private void SetValue(string pValue, bool pCascaded)
		{
			try
			{
				// Returning here skips the validate trigger, the calculate step and the document
				// update, but the finally block still runs. That means DoFormFieldUpdate fires
				// even when nothing changed.
				if (pValue == m_sValue)
				{
					return;
				}

				// While this flag is set, CanReuseAppearanceStreams returns true, so the rebuilds
				// below reuse existing appearance streams. The finally block clears it on every
				// exit path, including a failed validation.
				SettingChecked = true;

				bool setAS = false;

				if (!pCascaded)
				{
					TriggerFormField actionFormField = m_oTrigger;
					// A kid with no partial name is a widget of its parent's field, so the
					// parent's trigger validates the change.
					if (string.IsNullOrEmpty(m_sNamePartial) && m_oParent != null) // if parent is HTML parent (null) this will have no effect
					{
						actionFormField = m_oParent.Trigger;
					}
					if (actionFormField != null)
					{
						if (actionFormField.ProcessValidate(CommitKeyEnu.CommittedMouse, pValue) == false)
						{
							return;
						}
					}
					if (pValue != null)
					{
						m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, string.Format(Properties.Resources.StrFieldTransaction, NameFull, pValue), false);
					}
					else
					{
						m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, string.Format(Properties.Resources.StrFieldTransaction, NameFull, "Uncheck"), false);
					}
				}

				if (m_oWidget == null)
				{
					// parent field doesn't need /AS set... or widget AppearanceStreams for that matter
					SetValueParent(pValue);
				}
				else
				{
					// widget must be set
					setAS = true;
					if (RequireAppearanceStream)
					{
						m_oWidget.Edit();
					}
					else
					{
						Edit();
					}
					m_sValue = pValue;
					// The widget shows "on" only when the new value equals this widget's own ON
					// name. Any other value, such as a sibling radio's export name, draws this
					// widget as off.
					bool value = (pValue == "Off") ? false : true;
					if (value && m_oWidget.GetASONValue() != m_sValue)
					{
						value = false;
					}
					string state;
					m_oWidget.TrySetAS(value, null, out state);
					// The state chosen by TrySetAS becomes the /AS key, so the stored appearance
					// matches what is drawn.
					m_oWidget.AppearanceStreamManager.SetASKeyName(new PDFTypes.PDFName(state));
				}

				// cascade it to the kids
				if (m_oKids != null && m_oKids.Count > 0)
				{
					foreach (AcroFormField kid in m_oKids)
					{
						AcroFormFieldButtonCheckBox checkBoxKid = kid as AcroFormFieldButtonCheckBox;
						// Only nameless kids share this field's value. Named kids are separate
						// fields, and the kid excludes itself so the cascade cannot loop.
						if (checkBoxKid != null && checkBoxKid != this && string.IsNullOrEmpty(kid.NamePartial))
						{
							// is a checkbox, attempt cascade (won't happen for kids without export value)
							(checkBoxKid).SetValue(pValue, true);
						}
					}
				}

				if (setAS)
				{
					if (RequireAppearanceStream)
					{
						m_oWidget.Rebuild();
					}
					else
					{
						Rebuild();
						m_oWidget.ReloadAppearances();
					}
				}
				if (!pCascaded)
				{
					m_oAcroForm.ProcessCalculate(this);
				}
			}
			finally
			{
				SettingChecked = false;
				if (!pCascaded)
				{
					m_oDoc.Documents.DoFormFieldUpdate(m_oDoc);
				}
			}
		}
		/// <summary>
		/// Called when the widget is pressed.
		/// </summary>
		protected virtual void ToggleChecked()
		{
			// Read-only or unfillable fields ignore clicks and keys.
			if (!CanFill)
			{
				return;
			}
			// are we able to turn off?
			if (this.Checked && m_bNoToggleToOff)
			{
				return;
			}
			this.Checked = !this.Checked;
		}
		/// <summary>
		/// Gets or sets whether or not this instance is checked.
		/// </summary>
		/// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
		public virtual bool Checked
		{
			get
			{
				if (m_sValue == null)
				{
					// can't see value (maybe)
					return false;
				}
				// This reads m_oWidget directly, so it needs a widget whenever a value is set.
				string oneExportValue = m_oWidget.GetASONValue();
				if (oneExportValue == null)
				{
					// export value may be index into list
					int index;
					// With no ON name, a numeric value is compared with this kid's position among
					// its parent's kids.
					if (m_oOptions.Count > 0 && int.TryParse(m_sValue, out index) && m_oParent != null)
					{
						// index in array of values found: compare with radio index (parent index)
						return m_oParent.Kids.IndexOf(this) == index;
					}
					return (m_sValue == "Off" ? false : true);
				}
				// always a /Export value: compare with our own (in array or otherwise)
				return m_sValue == oneExportValue;
			}
			set
			{
				if (Checked != value)
				{
					SetChecked(value, false);
				}
			}
		}
		/// <summary>
		/// Gets or sets whether or not this field is checked by default.
		/// </summary>
		/// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
		public bool DefaultChecked
		{
			get
			{
				if (string.IsNullOrEmpty(m_sDefaultValue))
				{
					// can't see value (maybe)
					return false;
				}
				string oneExportValue = m_oWidget.GetASONValue();
				if (oneExportValue == null)
				{
					// export value may be index into list
					int index;
					// This follows the same index rule as Checked, but a default with no parent or
					// no options counts as not checked.
					if (m_oOptions.Count > 0 && int.TryParse(m_sDefaultValue, out index))
					{
						// index in array of values found: compare with radio index (parent index)
						return (m_oParent != null && m_oParent.Kids.IndexOf(this) == index);
					}
					return false;
				}
				// always a /Export value: compare with our own (in array or otherwise)
				return m_sDefaultValue == oneExportValue;
			}
			set
			{
				SetDefaultChecked(value);
			}
		}

		/// <summary>
		/// Sets whether or not this instance is checked by default.
		/// </summary>
		/// <param name="pValue">Value.</param>
		private void SetDefaultChecked(bool pValue)
		{
			string defaultValue = null;
			if (pValue)
			{
				// need to set DV to our export value
				string oneExportValue = m_oWidget.GetASONValue();
				if (oneExportValue != null)
				{
					defaultValue = oneExportValue;
				}
				else
				{
					if (m_oParent != null && m_oOptions.Count > 0)
					{
						defaultValue = m_oParent.Kids.IndexOf(this).ToString();
					}
				}
			}
			// A default value is group-wide, so it is written to the parent and to every sibling.
			// Unchecking writes null, which removes /DV.
			if (m_oParent != null)
			{
				m_oParent.Edit();
				m_oParent.DefaultValue = defaultValue;
				m_oParent.Rebuild();
				foreach (AcroFormField kid in m_oParent.Kids)
				{
					kid.Edit();
					kid.DefaultValue = defaultValue;
					kid.Rebuild();
				}
			}
			else
			{
				// nope, we're alone..
				Edit();
				DefaultValue = defaultValue;
				Rebuild();
			}
		}

		/// <summary>
		/// Sets whether or not this instance is checked.
		/// </summary>
		/// <param name="pValue">Value.</param>
		/// <param name="pCascaded">If set to <c>true</c> p cascaded.</param>
		internal void SetChecked(bool pValue, bool pCascaded)
		{
			try
			{
				SettingChecked = true;
				// export value... or number in /Opt... - don't trigger this, trigger the Parent's, if in parent branch
				string startValue;
				// Inside a parent that has /Opt, the ON state is this kid's index among its
				// siblings. Otherwise the state falls back to "Yes", which is used only when the
				// widget has no ON name.
				if (m_oParent != null && m_oOptions.Count > 0)
				{
					// value: the index in the Kids list
					startValue = m_oParent.Kids.IndexOf(this).ToString();
				}
				else
				{
					startValue = "Yes"; // default value !!
				}
				// if we are cascaded, we don't want to trigger the notification
				if (!pCascaded)
				{
					// Validation sees an empty string for unchecking, and otherwise the widget's
					// ON name, falling back to startValue.
					string newValue = (pValue == false) ? string.Empty : m_oWidget.GetASONValue() ?? startValue;
					TriggerFormField actionFormField = m_oTrigger;
					if (string.IsNullOrEmpty(m_sNamePartial) && m_oParent != null) // if parent is HTML parent (null) this will have no effect
					{
						actionFormField = m_oParent.Trigger;
					}
					if (actionFormField != null)
					{
						if (actionFormField.ProcessValidate(CommitKeyEnu.CommittedMouse, newValue) == false)
						{
							// don't update the text unless it is validated!
							return;
						}
					}
				}
				if (!pCascaded)
				{
					m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, string.Empty, false);
				}
				if (this.RequireAppearanceStream)
				{
					m_oWidget.Edit();
				}
				else
				{
					Edit();
				}
				// do the behind the scenes changes, without notifying triggers
				string state;
				m_oWidget.TrySetAS(pValue, startValue, out state);
				m_oWidget.AppearanceStreamManager.SetASKeyName(new PDFTypes.PDFName(state));
				// The stored value is the resulting /AS state, so it may be "Off" or an index
				// string rather than an export name.
				m_sValue = state;
				// Cascaded calls and named fields stop here, so siblings do not recursively
				// re-toggle each other.
				if (pCascaded || string.IsNullOrEmpty(m_sNamePartial) == false)
				{
					// cascaded, don't update children or parents
				}
				else
				{
					// fix up the parent's value (different from ours, since we are a kid and all...)
					if (m_oParent != null)
					{
						AcroFormFieldButtonCheckBox parentCheckbox = m_oParent as AcroFormFieldButtonCheckBox;
						if (parentCheckbox != null)
						{
							// The parent records the same state string, so the group's /V follows
							// the kid that was just set.
							parentCheckbox.SetValueParent(m_sValue);
						}
						foreach (AcroFormField kid in m_oParent.Kids)
						{
							// only kids with AP streams are cascade-able
							AcroFormFieldButtonCheckBox kidCheckbox = kid as AcroFormFieldButtonCheckBox;
							if (kidCheckbox != null && kidCheckbox != this && kidCheckbox.Widget != null && string.IsNullOrEmpty(kid.NamePartial))
							{
								// this is a radio button
								string kidValue = kidCheckbox.Widget.GetASONValue();
								if (kidValue != null)
								{
									// Turning a kid on turns off every sibling whose ON name
									// differs. Siblings that share the same ON name are switched
									// on together.
									if (pValue == true && kidValue != state)
									{
										// we are turning on, and the export value was not this one
										// if our export value doesn't match their export value, turn them off
										kidCheckbox.SetChecked(false, true);
									}
									else
									{
										// must be explicitly on or off
										kidCheckbox.SetChecked(pValue, true);
									}
								}
								else
								{
									// Siblings without an ON name are plain check boxes; when this
									// kid turns on, they are turned off.
									if (pValue == true && state != "Off")
									{
										// this is a checkbox
										// turn off the other check fields
										kidCheckbox.SetChecked(false, true);
									}
									else
									{
										// must be explicitly on or off
										kidCheckbox.SetChecked(pValue, true);
									}
								}
							}
						}
					}
				}
				if (RequireAppearanceStream)
				{
					m_oWidget.Rebuild();
				}
				else
				{
					Rebuild();
					m_oWidget.ReloadAppearances();
				}
				if (!pCascaded)
				{
					m_oAcroForm.ProcessCalculate(this);
				}
			}
			finally
			{
				SettingChecked = false;
				if (!pCascaded)
				{
					// The transaction label uses the resulting state when there is one, and
					// otherwise a Check or Uncheck word.
					if (m_sValue != null)
					{
						m_oDoc.Documents.DoFormFieldUpdate(m_oDoc, string.Format(Properties.Resources.StrFieldTransaction, NameFull, m_sValue));
					}
					else
					{
						m_oDoc.Documents.DoFormFieldUpdate(m_oDoc, string.Format(Properties.Resources.StrFieldTransaction, NameFull, pValue ? "Check" : "Uncheck"));
					}
				}

			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not the field is currently setting its own value.
		/// </summary>
		/// <value><c>true</c> Setting checked; otherwise, <c>false</c>.</value>
		private bool SettingChecked { get; set; }

		/// <summary>
		/// Whether or not the field requires an appearance stream.
		/// </summary>
		internal override bool RequireAppearanceStream
		{
			get
			{
				if (m_oWidget != null)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Whether or not the field requires an appearance stream for down.
		/// </summary>
		internal override bool RequireAppearanceStreamDown
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Whether or not the field requires an appearance stream for off.
		/// </summary>
		internal override bool RequireAppearanceStreamOff
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Whether or not we can reuse appearance streams.
		/// </summary>
		internal override bool CanReuseAppearanceStreams
		{
			get
			{
				return SettingChecked;
			}
		}

		/// <summary>
		/// Gets the background color of this widget.
		/// </summary>
		/// <returns>The background color.</returns>
		/// <param name="pAppearance">The appearance for this annotation.</param>
		internal override BBColor GetBackgroundColor(AnnotationWidget.AppearanceStreamEnu pAppearance)
		{
			BBColor backgroundColor = base.GetBackgroundColor(pAppearance);

			switch (pAppearance)
			{
				case AnnotationWidget.AppearanceStreamEnu.Down:
					// The pressed look darkens each channel by a quarter of full scale and clamps
					// at zero. For example, a channel of 200 gives 200/255 - 0.25 ≈ 0.534, which
					// is drawn as 136, while a channel below 64 becomes 0.
					float r = (backgroundColor.R / 255f) - 0.25f;
					float g = (backgroundColor.G / 255f) - 0.25f;
					float b = (backgroundColor.B / 255f) - 0.25f;
					if (r < 0)
					{
						r = 0;
					}
					if (g < 0)
					{
						g = 0;
					}
					if (b < 0)
					{
						b = 0;
					}
					return BBColor.FromArgb((int)(r * 255), (int)(g * 255), (int)(b * 255));
				case AnnotationWidget.AppearanceStreamEnu.Normal:
				case AnnotationWidget.AppearanceStreamEnu.Rollover:
				default:
					return backgroundColor;
			}
		}

		/// <summary>
		/// Draw the widget.
		/// </summary>
		/// <returns>bool.</returns>
		/// <param name="g">The graphics context to draw the widget on.</param>
		/// <param name="pRectangle">The boundary where the widget resides on.</param>
		/// <param name="pRotation">The rotation the widget is supposed to be drawn in.</param>
		/// <param name="pScale">The scale the widget is to draw.</param>
		/// <param name="pBaseScale">The page scale the form object was unscaled with.</param>
		/// <param name="pDim">Whether or not we should dim this widget.</param>
		internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
		{
			// radio buttons drawn as circles are custom drawn
			// the rest of the states will use the default rendering
			string caption = m_oWidget.CaptionNormal;
			// Radios whose caption is empty or the circle character are drawn as circles here and
			// skip the base drawing.
			bool customDraw = ((caption == null || caption == CHAR_CIRCLE) && m_bRadio);
			bool draw = true;
			if (!customDraw)
			{
				draw = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);
			}
			if (draw)
			{
				if (m_oDoc.DocCatalog.AcroForm.NeedAppearances || IsHighlight(g))
				{
					BBMatrix originalTransform = (BBMatrix)(g.Transform);

					// each unit in PDF is a pixel, and each page has another transformation applied to it, 
					//	so we need to reset the transformation to be by unit (and accept haloing if we skip pixels when we render)
					BBRectangleF rect = m_oWidget.Rect;
					BBPointF center = GraphicUtil.FindCenter(m_oWidget.Rect);
					float width = rect.Width;
					float height = rect.Height;
					// At 90 or 270 degrees the width and height swap, so the unrotated box is
					// centred on the same point.
					int rotate = m_oWidget.Page.Rotate % 360;
					if ((rotate == 90) || (rotate == 270))
					{
						float temp2 = width;
						width = height;
						height = temp2;
					}
					BBRectangleF transformedRect = new BBRectangleF(center.X - (width / 2), center.Y - (height / 2), width, height);

					// transform back into page coordinates
					BBMatrix matrix = BBMatrix.Identity;
					matrix.RotateAt(m_oWidget.Page.Rotate, center);
					// This flips the y axis about the centre, mapping the page's upward y onto
					// screen coordinates.
					matrix.MultiplyPrepend(new BBMatrix(1, 0, 0, -1, 0, (2.0f * center.Y)));
					g.MultiplyTransform(matrix);
					float borderWidth = m_oWidget.BorderWidth;
					if (customDraw)
					{
						bool highlight = IsHighlight(g);
						bool highlightRequired = false;
						if (highlight && Required)
						{
							highlightRequired = true;
						}
						BBColor borderColor = highlightRequired ? BBColor.Red : m_oWidget.BorderColor;
						BBColor backgroundColor = highlight ? GetHighlightColor() : m_oWidget.BackgroundColor;
						borderWidth = highlightRequired ? 2 : borderWidth;
						Annotations.Annotation.BorderStyleEnu borderStyle = highlightRequired ? Annotations.Annotation.BorderStyleEnu.Solid : m_oWidget.BorderStyle;
						// The smaller side is used so the border stays a circle even in a
						// non-square widget.
						float size = Math.Min(transformedRect.Width, transformedRect.Height);
						BBRectangleF circleRect = new BBRectangleF(center.X - (size / 2), center.Y - (size / 2), size, size);
						IPDFBrush backgroundBrush = g.CreateBrush(backgroundColor);
						// take the minimum, to get a circle like shape, always
						g.FillEllipse(backgroundBrush, circleRect);
						backgroundBrush.Dispose();
						circleRect.TryInflate(-(borderWidth / 2), -(borderWidth / 2));
						IPDFPen borderPen = g.CreatePen(borderColor, borderWidth);
						float[] pattern;
						switch (borderStyle)
						{
							case Annotations.Annotation.BorderStyleEnu.Solid:
							case Annotations.Annotation.BorderStyleEnu.Underline:
								g.DrawEllipse(borderPen, circleRect);
								break;
							case Annotations.Annotation.BorderStyleEnu.Inset:
								g.DrawEllipse(borderPen, circleRect);
								circleRect.TryInflate(-borderWidth, -borderWidth);
								IPDFPen insetPen = g.CreatePen(BBColor.FromArgb(128, 128, 128), borderWidth);
								g.DrawArc(insetPen, circleRect, 135, 180);
								insetPen.Color = BBColor.FromArgb(192, 192, 192);
								g.DrawArc(insetPen, circleRect, 315, 180);
								insetPen.Dispose();
								circleRect.TryInflate(borderWidth, borderWidth);
								break;
							case Annotations.Annotation.BorderStyleEnu.Beveled:
								g.DrawEllipse(borderPen, circleRect);
								circleRect.TryInflate(-borderWidth, -borderWidth);
								// The bevel shade is the background less 64 per channel, clamped
								// at zero. For example, (200,200,200) gives (136,136,136).
								int r = m_oWidget.BackgroundColor.R - 64;
								int gg = m_oWidget.BackgroundColor.G - 64;
								int b = m_oWidget.BackgroundColor.B - 64;
								r = (r < 0) ? 0 : r;
								gg = (gg < 0) ? 0 : gg;
								b = (b < 0) ? 0 : b;
								IPDFPen otherPen = g.CreatePen(BBColor.FromArgb(r, gg, b), borderWidth);
								g.DrawArc(otherPen, circleRect, 315, 180);
								otherPen.Dispose();
								circleRect.TryInflate(borderWidth, borderWidth);
								break;
							case Annotations.Annotation.BorderStyleEnu.Dashed:
								pattern = m_oWidget.BorderPattern;
								// A one-value dash pattern means equal dash and gap, so it is
								// expanded to two entries. For example, [3] becomes [3,3].
								if (pattern != null && pattern.Length == 1)
								{
									float a = pattern[0];
									pattern = new float[2] { a, a };
								}
								borderPen.SetDashPattern(pattern);
								g.DrawEllipse(borderPen, circleRect);
								break;
						}
						borderPen.Dispose();
						if (m_bMouseOver)
						{
							IPDFPen mouseOverPen = g.CreatePen(GetMouseOverColor(), 2);
							g.DrawEllipse(mouseOverPen, circleRect);
							mouseOverPen.Dispose();
						}
						// add the checkmark, as well...
						if (Checked)
						{
							BBRectangleF checkRect = circleRect; // not using line
							// The dot is inset by Width/3.3 on each side. For example, a 20-unit
							// circle gives a dot of about 7.9 units.
							checkRect.TryInflate(-(checkRect.Width / 3.3f), -(checkRect.Width / 3.3f)); // hardcoded value, what looks good
							IPDFBrush check = g.CreateBrush(m_oWidget.TextColor);
							g.FillEllipse(check, checkRect);
							check.Dispose();
						}
					}
					else if (Checked)
					{
						if (caption == null)
						{
							if (m_bRadio)
							{
								caption = CHAR_CIRCLE;
							}
							else
							{
								caption = CHAR_CHECK;
							}
						}
						Fonts.Cache.FontItem.AFontItem fontItem = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName("Zapf");

						// convert from em spaces to unit spaces
						float height2 = (fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY);
						// The font's bounding box is in 1000-unit em space, so dividing by 1000
						// gives the glyph height per unit of font size.
						float heightFactor = (height2 / 1000f);
						float descentFactor = -fontItem.Descent / height2;

						// get the width of this string in unit spaces
						float width2 = 0f;
						foreach (char eachCharacter in caption)
						{
							width2 += fontItem.Font.GetWidthFromWindows(eachCharacter);
						}

						// scale the text down to fit inside the widget (in em - because font drawing doesn't match unit space for tested fonts)
						float factor = Math.Min((transformedRect.Width - (borderWidth * 2)) / width2, (transformedRect.Height - (borderWidth * 2)) / heightFactor);
						// apply translations and scaling
						float x = ((transformedRect.Width - (borderWidth * 2)) - (width2 * factor)) / 2.0f + borderWidth;
						float y = ((transformedRect.Height - (borderWidth * 2)) - (heightFactor * factor)) / 2.0f + (descentFactor * factor) + borderWidth;
						g.TranslateTransform(transformedRect.X + x, transformedRect.Y + transformedRect.Height - y);
						g.ScaleTransform(factor, factor);
						// draw the caption
						IPDFBrush foregroundBrush = g.CreateBrush(m_oWidget.TextColor);
						FontRenderer.DrawString(g, fontItem.Font, foregroundBrush, caption, (int)factor);
						foregroundBrush.Dispose();
					}
					g.Transform = originalTransform;
				}
			}
			return draw;
		}
		/// <summary>
		/// Builds apperance stream with the speicif appearance stream passed in.
		/// </summary>
		/// <returns>The apperance stream.</returns>
		/// <param name="pAppearance">The appearance stream for the widget annotation.</param>
		/// <param name="pOff">The off state apperance stream for this widget.</param>
		/// <param name="pFormObject">The form object.</param>
		/// <param name="pPCB">A PCB value.</param>
		internal override BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
		{
			BBRectangleF rct = BBRectangleF.Empty;
			// A Zapfdingbats font item is attached when missing, because the caption characters
			// are drawn in that font.
			if (m_oWidget.FontItem == null)
			{
				// getting a reference / no copy of what we want to do... (it will reset the font and change it every time... but allows the AP to draw correctly if it's valid)
				m_oWidget.GetPDFFontItem(pFormObject, Fonts.Type1.Standard14.Standard14.Standard14Enu.Zapfdingbats, null);
			}
			string caption = m_oWidget.CaptionNormal;
			float borderWidth = m_oWidget.BorderWidth;
			if (caption == null || caption == CHAR_CIRCLE)
			{
				if (m_bRadio)
				{
					rct = m_oWidget.RotateRectangle(new BBRectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
					float size = Math.Min(rct.Width, rct.Height);
					BBPointF center = GraphicUtil.FindCenter(rct);
					BBRectangleF clipRect = new BBRectangleF(center.X - (size / 2), center.Y - (size / 2), size, size);
					clipRect.Inflate(-(borderWidth / 2), -(borderWidth / 2));
					// draw the circle with the background color
					BBColor backgroundColor = GetBackgroundColor(pAppearance);
					if (!Annotations.Annotation.IsColorTransparent(backgroundColor))
					{
						pPCB.SetFillRGB(backgroundColor);
						pPCB.Ellipse(clipRect);
						pPCB.Fill();
					}
					// draw the border (on top of the circle)
					BBColor borderColor = m_oWidget.BorderColor;
					if (!Annotations.Annotation.IsColorTransparent(borderColor) || m_oWidget.BorderStyle == Annotations.Annotation.BorderStyleEnu.Inset)
					{
						pPCB.SetStrokeRGB(borderColor);
						pPCB.SetLineWidth(borderWidth);
						// we need to create a shape now!
						switch (m_oWidget.BorderStyle)
						{
							case Annotations.Annotation.BorderStyleEnu.Solid:
							case Annotations.Annotation.BorderStyleEnu.Underline:
								pPCB.Ellipse(clipRect);
								pPCB.Stroke();
								break;
							case Annotations.Annotation.BorderStyleEnu.Inset:
								pPCB.Ellipse(clipRect);
								pPCB.Stroke();
								// overwrite the left lower half
								pPCB.SetStrokeGray(0.5f);
								pPCB.Arc(center, ((clipRect.Width - (2 * borderWidth)) / 2), 45, 180, false);
								pPCB.Stroke();
								// overwrite the right upper half circle
								pPCB.SetStrokeGray(0.75f);
								pPCB.Arc(center, ((clipRect.Width - (2 * borderWidth)) / 2), 225, 180, false);
								pPCB.Stroke();
								break;
							case Annotations.Annotation.BorderStyleEnu.Beveled:
								pPCB.Ellipse(clipRect);
								pPCB.Stroke();
								// overwrite the top upper half circle
								float r = m_oWidget.BackgroundColor.R / 255f - 0.25f;
								float g = m_oWidget.BackgroundColor.G / 255f - 0.25f;
								float b = m_oWidget.BackgroundColor.B / 255f - 0.25f;
								r = (r < 0) ? 0 : r;
								g = (g < 0) ? 0 : g;
								b = (b < 0) ? 0 : b;
								pPCB.SetStrokeRGB(r, g, b);
								pPCB.Arc(center, ((clipRect.Width - (2 * borderWidth)) / 2), 225, 180, false);
								pPCB.Stroke();
								break;
							case Annotations.Annotation.BorderStyleEnu.Dashed:
								pPCB.SetDashPattern(m_oWidget.BorderPattern, 0);
								pPCB.Ellipse(clipRect);
								pPCB.Stroke();
								break;
						}
					}
					// The off appearance draws the circle and border but not the inner dot.
					if (!pOff)
					{
						// add the checkmark, as well...
						BBRectangleF checkRect = clipRect;
						checkRect.Inflate(-(checkRect.Width / 3.3f), -(checkRect.Width / 3.3f)); // hardcoded value, what looks good
						pPCB.SetFillRGB(m_oWidget.TextColor);
						pPCB.Ellipse(checkRect);
						pPCB.Fill();
					}
					return rct;
				}
			}
			rct = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);

			// Off appearances keep only what the base class drew, and no glyph is added.
			if (!pOff)
			{
				// in off mode, the background and border don't draw
				if (rct.IsEmpty)
				{
					// When the base drew nothing, the rotated widget box is used for placement.
					rct = m_oWidget.RotateRectangle(new BBRectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
				}
				if (caption == null)
				{
					if (m_bRadio)
					{
						caption = CHAR_CIRCLE;
					}
					else
					{
						caption = CHAR_CHECK;
					}
				}
				Fonts.Cache.FontItem.PDFFontItem pdffi = m_oWidget.GetPDFFontItem(pFormObject, Fonts.Type1.Standard14.Standard14.Standard14Enu.Zapfdingbats, null);
				string fontName = m_oWidget.FontResource;

				pPCB.BeginText();
				pFormObject.AddProcsetItem("Text");

				// convert from em spaces to unit spaces
				float height = (pdffi.BBoxUpperRightY - pdffi.BBoxLowerLeftY);
				float heightFactor = (height / 1000);
				float descentFactor = -pdffi.Descent / height;

				// get the width of this string in unit spaces
				float width = 0.0f;
				foreach (char eachCharacter in caption)
				{
					width += pdffi.Font.GetWidthFromWindows(eachCharacter);
				}

				// scale the text down to fit inside the widget (in em - because pdfview doesn't match unit space for tested fonts)
				float factor = Math.Min((rct.Width - (borderWidth * 2)) / width, (rct.Height - (borderWidth * 2)) / heightFactor);
				pPCB.SetTextFont(fontName, factor);

				pPCB.SetFillRGB(m_oWidget.TextColor);

				// apply translations and scaling
				float x = ((rct.Width - (borderWidth * 2)) - (width * factor)) / 2.0f + borderWidth;
				// The descent term lifts the baseline so the glyph's bounding box is centred
				// vertically inside the border.
				float y = ((rct.Height - (borderWidth * 2)) - (heightFactor * factor)) / 2.0f + (descentFactor * factor) + borderWidth;

				pPCB.TextStartLine(x, y);

				pPCB.TextShow(caption);
				pPCB.EndText();
			}
			return rct;
		}
		/// <summary>
		/// Sets the FDF data.
		/// </summary>
		/// <param name="pFDFDocument">FDF document.</param>
		/// <param name="pField">Field.</param>
		/// <param name="pEdit">If set to <c>true</c> p edit.</param>
		/// <param name="pRebuildWidget">If set to <c>true</c> p rebuild widget.</param>
		internal override void SetFDFData(FDF.FDFDocument pFDFDocument, PDFTypes.PDFDictionary pField, bool pEdit, bool pRebuildWidget)
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
			if (pField.ContainsKey(KEY_V))
			{
				PDFTypes.PDFObject value = pFDFDocument.GetXRefItem(pField[KEY_V]);
				string v = null;
				if (value is PDFTypes.PDFName)
				{
					v = (value as PDFTypes.PDFName).Value;
				}
				else if (value is PDFTypes.PDFString)
				{
					v = (value as PDFTypes.PDFString).Value;
				}
				// An incoming export name is converted to its /Opt index before it is stored, so
				// it matches the kids' numeric ON values.
				if (v != null && v != m_sValue)
				{
					if (m_oKids.Count > 0)
					{
						if (m_oOptions.Count > 0)
						{
							int index = m_oOptions.IndexOf(v);
							if (index >= 0)
							{
								v = index.ToString();
							}
						}
						SetValueParent(v);
						foreach (AcroFormFieldButtonCheckBox kid in m_oKids)
						{
							if (kid.m_oWidget != null) // only if it has a widget do we update it: won't be empty, since we have value!
							{
								bool newValue = false;
								string kidExport = kid.m_oWidget.GetASONValue();
								if (kidExport == null)
								{
									// A kid without an ON name is checked for any value other than
									// "Off".
									newValue = (v == "Off" ? false : true);
								}
								else
								{
									newValue = (v == kidExport);
								}
								kid.SetChecked(newValue, true);
							}
						}
					}
					else if (m_oWidget != null)
					{
						SetChecked((v == "Off" ? false : true), true);
					}
				}
			}
			// Editing and rebuilding are not requested from the base call, because the values were
			// already applied above.
			base.SetFDFData(pFDFDocument, pField, false, false);
		}

		/// <summary>
		/// Gets the FDF data.
		/// </summary>
		/// <returns><c>true</c>, if FDF data was gotten, <c>false</c> otherwise.</returns>
		/// <param name="pFDFDocument">FDF document.</param>
		/// <param name="pField">Field.</param>
		/// <param name="pAddKids">If set to <c>true</c> p add kids.</param>
		internal override bool GetFDFData(FDF.FDFDocument pFDFDocument, PDFTypes.PDFDictionary pField, bool pAddKids)
		{
			if ((m_eFlags & FormFieldFlagsEnum.NoExport) == FormFieldFlagsEnum.NoExport)
			{
				return false;
			}
			string value = Value;
			// Only named fields export a value. Nameless kids are covered by their parent.
			if (m_sNamePartial != null && value != null)
			{
				pField[KEY_V] = new PDFTypes.PDFName(value);
				return base.GetFDFData(pFDFDocument, pField, pAddKids);
			}
			return false;
		}

		/// <summary>
		/// Gets the FDF value.
		/// </summary>
		/// <returns>The FDF value.</returns>
		internal override string GetFDFValue()
		{
			if ((m_eFlags & FormFieldFlagsEnum.NoExport) == FormFieldFlagsEnum.NoExport)
			{
				return null;
			}
			return Value;
		}
		/// <summary>
		/// Resets the data to its default value.
		/// </summary>
		internal override void ResetData()
		{
			if (m_oKids.Count > 0)
			{
				string newValue;
				if (m_sDefaultValue != null)
				{
					newValue = m_sDefaultValue;
				}
				else
				{
					newValue = "Off";
				}
				// The group value is set first, and then each kid is checked only when the default
				// matches its ON name. With no default, every named kid ends up off.
				SetValueParent(newValue);
				foreach (AcroFormFieldButtonCheckBox kid in m_oKids)
				{
					if (kid.m_oWidget == null) continue; // only kids with a widget are updated
					bool value = false;
					string kidExport = kid.m_oWidget.GetASONValue();
					if (string.IsNullOrEmpty(kidExport))
					{
						value = (newValue == "Off" ? false : true);
					}
					else
					{
						value = (newValue == kidExport);
					}
					kid.SetChecked(value, true);
				}
			}
			else if (m_sDefaultValue != null)
			{
				// A single field is touched only when its default differs from its current value.
				if (m_sDefaultValue != m_sValue)
				{
					bool value = false;
					string kidExport = m_oWidget.GetASONValue();
					if (string.IsNullOrEmpty(kidExport))
					{
						value = (m_sDefaultValue == "Off" ? false : true);
					}
					else
					{
						value = (m_sDefaultValue == kidExport);
					}
					SetChecked(value, true);
				}
			}
			else
			{
				// With no default at all, the field is cleared without firing triggers.
				SetChecked(false, true);
			}
		}
		/// <summary>
		/// The check box style enumeration.
		/// </summary>
		public enum CheckStyleEnum : int
		{
			/// <summary>
			/// A check mark style, or in the case of radio buttons, a filled circle.
			/// </summary>
			Check = 0,
			/// <summary>
			/// Cross style.
			/// </summary>
			Cross = 1,
			/// <summary>
			/// Diamond style.
			/// </summary>
			Diamond = 2,
			/// <summary>
			/// Circle style.
			/// </summary>
			Circle = 3,
			/// <summary>
			/// Star style.
			/// </summary>
			Star = 4,
			/// <summary>
			/// Square style.
			/// </summary>
			Square = 5
		}
	}
}
