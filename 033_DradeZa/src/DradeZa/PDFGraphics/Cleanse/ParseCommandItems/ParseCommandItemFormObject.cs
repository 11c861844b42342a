using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	/** this command item represents one instruction for processing a Form Object
	 *
	 */
	internal class ParseCommandItemFormObject : ParseCommandItem
	{
		/// <summary>
		/// define a way to keep track of how many Occurences are made of a form object. 
		/// We don't want to remove a resource that is found in more than one place in a document.
		/// </summary>
		static Dictionary<string, int> fRefCount = null;

		PDFName m_oResName;

		PDFContentCleanseBase m_oCleanser;

		Boolean m_bDelaySave;

		RectangleF m_oFormBBox;

		/// <summary>
		/// Object initializer. It allows to count the number of times a form object is added to 
		/// the Parsing of a Page.
		/// </summary>
		internal static void SetRefKeepingObject( bool pRefKeeping)
		{
			if (pRefKeeping)
				fRefCount = new Dictionary<string, int>();
			else
				fRefCount = null;
		}

		public ParseCommandItemFormObject(PDFBlock pResName, Matrix pMatrix, PDFContentCleanseBase pCleanser, Boolean pDelayedSave)
			: base(Constants.ID_Do, 1, 1, pResName)
		{
			// The clip rectangle is mapped through the current matrix so the form's box is in page
			// units, the same units the redaction rectangles use.
			m_oFormBBox = PDFRectangle.TransformRectangle(pMatrix.Clone(), pCleanser.ClipRect);

			m_bDelaySave = pDelayedSave;
			m_oResName = new PDFName(this.m_oParams[0].ToString(), true);
			m_oCleanser = pCleanser;

			if (fRefCount != null)
			{
				string key = m_oResName.Value;
				if (fRefCount.ContainsKey(key))
					fRefCount[key]++;
				else
					fRefCount[key] = 1;
			}
		}

		internal void RemoveRefCount()
		{
			if (m_oResName != null)
			{
				if (fRefCount != null)
				{
					string key = m_oResName.Value;
					// Only the last remaining use of a name drops the resource; the table is keyed
					// by name only and shared by every form object.
					if (--fRefCount[key] <= 0)
						this.FormObject.DropResource( m_oResName);
				}
				else
					this.FormObject.DropResource(m_oResName);
			}
		}


		public FormObject FormObject
		{
			get	{ return m_oCleanser.DocObject as FormObject; }
		}

		public void CleanseData()
		{
			m_oCleanser.CleanseData();
		}

		/// <summary>
		/// Writes the command and in case of delay save writes it to the file.
		/// </summary>
		internal override void WriteData(Stream pOutStream)
		{
			// Once Redact has nulled m_oCleanser, nothing is written, so the Do command is removed
			// from the content.
			if (m_oCleanser != null)
			{
				base.WriteData(pOutStream); //write the Do command in page content data

				if (m_bDelaySave)
					m_oCleanser.SaveData();
			}
		}

		internal void Redact(RedactionOptions renderOptions, List<RedactItem> m_pRectangleList, RectangleF pClipRectangle)
		{
            bool lRedactCommand = false;
            bool lClipCommand = false;
			if (m_pRectangleList != null)
			{
				foreach (RedactItem rect in m_pRectangleList)
				{
                    // A form is dropped whole only when one area covers all of it and text, images
                    // and vectors are all being redacted; otherwise an intersection is only
                    // recorded.
                    if (rect.Contains(m_oFormBBox) && renderOptions.RedactText && renderOptions.RedactImage && renderOptions.RedactVector)
					{
						this.m_bDroppable = true;

						// RemoveRefCount reads FormObject through m_oCleanser, so it must run
						// before the cleanser is cleared. The null check stops a second call from
						// counting the same use twice.
						if (m_oCleanser != null)
							RemoveRefCount();

						m_oCleanser = null;

						return;
					}
                    else if (!lRedactCommand)
                        lRedactCommand = rect.IntersectsWith(m_oFormBBox);
				}

			}
			// An empty clip rectangle means no clipping; a form entirely outside the clip is
			// dropped.
			if (!pClipRectangle.IsEmpty)
            {
                lClipCommand = pClipRectangle.IntersectsWith(m_oFormBBox);
                if (!lClipCommand)
                {
					m_bDroppable = true;

					if (m_oCleanser != null)
						RemoveRefCount();

					m_oCleanser = null;
				}
            }


		}
	}
}
