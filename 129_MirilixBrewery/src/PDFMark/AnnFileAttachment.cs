/*
 * Builds a PDF file-attachment annotation that is written out as pdfmark PostScript. The
 * constructor calls SetFileName to copy the source file to a temporary path and then sets the
 * position, border rectangle and defaults. PutPDFMark later writes the annotation, a Filespec
 * dictionary and an embedded-file stream, in that order. When no icon is wanted, it draws a label
 * and a system icon into the appearance stream. The finalizer deletes the temporary copy if one
 * was made.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Brewery.PDFMark
{
	public class AnnFileAttachment : Annotation
	{
		private string m_sIconName;
		private bool m_bUseIcon;
		private bool m_bUsedTempFile;

		private string m_sShortFileName;
		private string m_sLongFileName;

		private string m_sFileSpec;
		private string m_sEmbedStrm;
		private double m_dXPos;
		private double m_dYPos;

		/// <summary>
		/// One cache shared by every instance. The Iconinator property creates it lazily on first
		/// use, without locking.
		/// </summary>
		private static Iconinator? ICONINATOR = null;

		private Iconinator Iconinator
		{
			get
			{
				if (ICONINATOR == null)
				{
					ICONINATOR = new Iconinator();
				}
				return ICONINATOR;
			}
		}

		internal AnnFileAttachment(PsDoc pPsDoc, IFileSourceFactory pFileSourceFactory, IFileSource pFileSource, double pX, double pY, int pPage) : base(pPsDoc)
		{
			SetSubType("/FileAttachment");
			SetAuthorKey("/T");
			m_bUsedTempFile = false;
			// SetFileName must run before SetPosition, because CalcBorderRect measures
			// m_sShortFileName, which is null until SetFileName sets it.
			SetFileName(pFileSourceFactory, pFileSource);
			SetPosition(pX, pY);
			SetBackColorRGB(new RGBColor(0.0, 0.0, 0.0));
			SetIcon(pdfIconName.Paperclip, false);
			SetPage(pPage);
			m_sFileSpec = "fSpec" + Index;
			m_sEmbedStrm = "eStrm" + Index;
			m_oPsDoc.GetFontDict("Helvetica");
			SetFlags(false, false, true, false, false, false, false, true);
		}

		/// <summary>
		/// Deletes the file only when SetFileName made a temporary copy, never the caller's
		/// original. Exceptions are swallowed because an exception escaping a finalizer would end
		/// the process.
		/// </summary>
		~AnnFileAttachment()
		{
			try
			{
				if (m_bUsedTempFile)
				{
					File.Delete(m_sLongFileName);
				}
			}
			catch (Exception)
			{

				//do nothing... leave this unlogged
			}
		}

		public void SetIcon(pdfIconName IconName, bool UseIcon)
		{
			// Any value without a case falls back to Paperclip. The result is stored as a PDF
			// name, for example Tag becomes "/Tag".
			switch (IconName)
			{
				case pdfIconName.Graph:
					m_sIconName = "Graph";
					break;

				case pdfIconName.Paperclip:
					m_sIconName = "Paperclip";
					break;

				case pdfIconName.PushPin:
					m_sIconName = "PushPin";
					break;

				case pdfIconName.Tag:
					m_sIconName = "Tag";
					break;

				default:
					m_sIconName = "Paperclip";
					break;
			}
			// When this is false, PutPDFMark builds its own appearance stream with a label and an
			// icon.
			m_bUseIcon = UseIcon;
			this[KEY_NAME] = "/" + m_sIconName;
		}

		public void SetPosition(double x, double y)
		{
			m_dXPos = x;
			m_dYPos = y;
			// The border rectangle is computed from the short file name set in Helvetica 12 at the
			// given point.
			CalcBorderRect(m_sShortFileName, 1, "Helvetica", 12, m_dXPos, m_dYPos, 0, 40);
		}

		/// <summary>
		/// Sets file name to embed and displayed for file attachment
		/// </summary>
		/// <param name="pFileSourceFactory">A factory to create an IFileSource</param>
		/// <param name="pFileSource">File to embed</param>
		public void SetFileName(IFileSourceFactory pFileSourceFactory, IFileSource pFileSource)
		{
			// The temporary path keeps the source extension, for example ".xlsx", so the icon
			// lookup by extension in PutPDFMark still matches.
			var filepath = Utilities.GetTempFile() + Path.GetExtension(pFileSource.FilePath);
			var tempPDFSrc = pFileSourceFactory.Create(filepath, false);

			try
			{
				pFileSource.CopyFile(tempPDFSrc, false);
				m_sLongFileName = filepath;
				m_bUsedTempFile = true;
			}
			catch (Exception)
			{
				// If the copy fails, the original path is embedded and the temp flag stays false,
				// so the finalizer will not delete it.
				m_sLongFileName = pFileSource.FilePath;
				m_bUsedTempFile = false;
			}

			m_sShortFileName = Path.GetFileName(pFileSource.FilePath);
			this["/Contents"] = Mark.ToPDFTextString(m_sShortFileName);
			this.CommentHearder = "% Start FileAttachment Annotation: " + Mark.ToPDFTextString(m_sShortFileName);
		}

		/// <summary>
		/// Writes out to file
		/// </summary>
		/// <param name="sw">PDF file</param>
		public override void PutPDFMark(StreamWriter sw)
		{
			try
			{
				MarkDict oFileSpec;
				MarkStream oEmbedStrm;
				// New Filespec and stream objects are created on every call.
				oFileSpec = new MarkDict(m_oPsDoc, "fSpec");
				this["/FS"] = oFileSpec.MarkName;
				this[KEY_SUBJECT] = Mark.ToPDFTextString("File Attachment");
				this["/CreationDate"] = Mark.ToPDFString("D:" + System.DateTime.Now.ToString("yyyyMMddHHmmss"));

				//Create a dictionary for referencing the embeded file stream
				oEmbedStrm = new MarkStream(m_oPsDoc);
				var ef = new Hashtable();
				ef[KEY_FLAGS] = oEmbedStrm.MarkName;

				//Define the File Specification Dictionary that specifies the source path of the attached file and the
				//file attachment expansion area (optional)
				oFileSpec.CommentHearder = "% Create Filespec Dictionary for the File Attachement: " + Mark.ToPDFString(m_sShortFileName);
				oFileSpec.Data["/Type"] = "/Filespec";
				oFileSpec.Data[KEY_FLAGS] = Mark.ToPDFString(m_sShortFileName);
				oFileSpec.Data["/EF"] = ef;

				//Define the embedded data stream dictionary for the file attachment
				oEmbedStrm.CommentHearder = "% Embed the file as a data stream for file: " + Mark.ToPDFString(m_sShortFileName);
				oEmbedStrm.Data["/Type"] = "/EmbeddedFile";
				oEmbedStrm.Data["/Subtype"] = "(application/octet-stream) cvn";
				// The stream body is PostScript that opens the path for reading, so the file bytes
				// are pulled in when the PostScript is interpreted, not here.
				oEmbedStrm.Write(Mark.ToPDFString(m_sLongFileName) + "(r) file");
				oEmbedStrm.StreamEncode = PDFStreamEncodeEnu.None;

				if (!m_bUseIcon)
				{
					// The same appearance stream serves the normal, down and rollover states.
					AppearanceStream oBorderAPS = GetAppearanceStream("/N", 0, 0, Width, Height, 0);
					SetAppearanceStream("/D", oBorderAPS);
					SetAppearanceStream("/R", oBorderAPS);
					oBorderAPS.CommentHearder = "% File Attachment Annotation Appearance Stream";
					oBorderAPS.StreamEncode = PDFStreamEncodeEnu.Hex;
					if (Rotate)
					{
						// This matrix rotates the appearance by 90 degrees.
						oBorderAPS.SetAPMatrix(0, 1, -1, 0, 0, 0);
					}

					// The label and icon are drawn only if the file still exists when this runs.
					if (File.Exists(m_sLongFileName))
					{
						//Add a simple text label for the icon anchor
						var Iconinator = this.Iconinator;
						var iconidx = Iconinator.GetIconIndex(false, System.IO.Path.GetExtension(m_sLongFileName));
						var ico = Iconinator.IconImageListLarge.Images[iconidx.LargeIcon] as Bitmap;
						oBorderAPS.SetColorStroke(new RGBColor(0, 0, 0));
						oBorderAPS.SetColorFill(new RGBColor(0, 0, 0));
						oBorderAPS.TextBegin(0, 6, "Helvetica", 12);
						oBorderAPS.TextWrite(m_sShortFileName, 20);
						oBorderAPS.TextEnd();

						//Add an icon image
						oBorderAPS.SetCM(32, 0, 0, 32, Width / 2 - 16, 26);
						oBorderAPS.PutImage(ico);
						ico.Dispose();
					}
				}

				//Write out everything else
				base.PutPDFMark(sw);
				oFileSpec.PutPDFMark(sw);
				oEmbedStrm.PutPDFMark(sw);
			}
			catch (Exception Ex)
			{
				// Failures are logged and not rethrown, so output written before the exception
				// stays in the stream.
				PsDoc.Log.Err("AnnFileAttachment.PutPDFMark", null, Ex);
			}
		}
	}
}
