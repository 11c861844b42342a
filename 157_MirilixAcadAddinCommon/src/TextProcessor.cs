using System;
using System.IO;

using Mirilix.Utilities.Plugin;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using System.Drawing;
using SelviDex;
using Autodesk.AutoCAD.ApplicationServices;

namespace Mirilix.AcadAddin.Common
{
	class TextProcessor : EntityProcessor<TextData>
	{
		private const String CLASS_NAME = "Mirilix.AcadAddin.Common.TextProcessor.";

		private const string SHX_EXTENSION = ".shx";

		private Database m_oCurrentDatabase;


		///<summary>
		///This method scans the data base for text entities and creates a list of only 
		///those entities that can be converted and returned.
		///</summary>
		///<param name="tr">The transaction that is used to access the database</param>
		///<param name="btrM">The block table record that contains the entities (preferrably a paper space layout)</param>
		///<param name="db">The database that holds the entities</param>
		public override void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db)
		{
			try
			{
				m_oCurrentDatabase = db;
				foreach (ObjectId id in btrM)
				{
					System.Windows.Forms.Application.DoEvents();

					ITextHandler text = null;

					DBObject obj = tr.GetObject(id, OpenMode.ForRead);
					Entity ent = obj as Entity;
					if (IsConvertable(ent, tr, db))
					{
						DBText dbText = obj as DBText;
						MText mText = obj as MText;
						if (dbText != null)
						{
							text = new TextHandler(dbText);
						}
						else
						{
							if (mText != null)
							{
								text = new MTextHandler(mText);
							}
						}

						if (text != null)
						{
							ProcessText(tr, db, text);
						}
						else
						{
							BlockReference br = obj as BlockReference;
							if (br != null)
							{
								ProcessBlockReference(br, tr, db, (t, d, entity) => TextAction(t, d, entity));
							}
						}

					}
				}
			}
			catch (System.Exception ex)
			{
				PushbuttonPub.log.Err((String)null, (String)null, ex);
			}
		}

		private void TextAction(Transaction pTransaction, Database pDatabase, Entity pEntity)
		{
			ITextHandler text = null;

			if (pEntity is DBText)
			{
				text = new TextHandler(pEntity as DBText);
			}
			else
			{
				if (pEntity is MText)
				{
					text = new MTextHandler(pEntity as MText);
				}
			}

			if (text != null)
			{
				ProcessText(pTransaction, pDatabase, text);
			}
		}

		/// <summary>
		/// This routine is used to process text fragments.
		/// </summary>
		/// <param name="textFragment"></param>
		/// <param name="sender"></param>
		/// <returns></returns>
		private MTextFragmentCallbackStatus MTextFragmentEnumerator(MTextFragment textFragment, Object sender)
		{
			TextData data = sender as TextData;
			if (data != null)
			{
				data.IsMText = true;
				CreateTextFragment(textFragment, data);
			}
			return MTextFragmentCallbackStatus.Continue;
		}

		/// <summary>
		/// This routine will create a text fragment for a fragment in Mtext.
		/// </summary>
		/// <param name="textFragment"></param>
		/// <param name="data"></param>
		private void CreateTextFragment(MTextFragment textFragment, TextData data)
		{
			TextFragment fragment = new TextFragment();
			fragment.Text = textFragment.Text;
			String previousFileName = data.FileName;
			data.FileName = String.Empty;
			BuildFontFileLocation(textFragment.ShxFont, data, m_oCurrentDatabase);
			fragment.FontFile = data.FileName;
			if (String.IsNullOrEmpty(data.FileName))
			{
				data.FileName = previousFileName;
			}
			fragment.Height = (Single)textFragment.Extents.Y;
			fragment.IsBold = textFragment.Bold;
			fragment.IsItalics = textFragment.Italic;
			fragment.IsUnderlined = textFragment.Underlined;
			fragment.IsOverline = textFragment.Overlined;
			fragment.Location = new System.Drawing.PointF((Single)textFragment.Location.X, (Single)textFragment.Location.Y);
			fragment.Rotation = data.Rotation;
			fragment.WidthFactor = (Single)textFragment.WidthFactor;
			fragment.BoundingBox = new System.Drawing.RectangleF((Single)textFragment.Location.X, (Single)textFragment.Location.Y, (Single)textFragment.Extents.X, (Single)textFragment.Extents.Y);

			data.Fragments.Add(fragment);
		}

		/// <summary>
		/// This routine will create a single text fragment for DBText.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="data"></param>
		private void CreateTextFragment(DBText text, TextData data)
		{
			TextFragment fragment = new TextFragment();
			fragment.Text = text.TextString;
			fragment.Location = data.LowerLeft;
			fragment.Height = (Single)text.Height;
			fragment.FontFile = data.FileName;
			fragment.Rotation = data.Rotation;
			fragment.WidthFactor = (Single)1;
			fragment.BoundingBox = data.BoundingBox;
			data.IsMText = false;
			data.Fragments.Add(fragment);
		}

		/// <summary>
		/// This routine reads the text and if the text is SHX text it will get the settings for the text.  It
		/// will then create a new TextData record and add that to "TextList" if it is SHX text for the AutoCad
		/// text entity.  It will then perform the same procedure and add to the "SearchList", which is the task
		/// list.
		/// </summary>
		/// <param name="tr"></param>
		/// <param name="db"></param>
		private void ProcessText(Transaction tr, Database db, ITextHandler text)
		{
			try
			{
				if (!string.IsNullOrEmpty(text.TextStyleName) && !string.IsNullOrEmpty(text.Text))
				{
					TextStyleTable textStyleTable = tr.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
					TextStyleTableRecord textStyleTableRecord = tr.GetObject(textStyleTable[text.TextStyleName], OpenMode.ForRead) as TextStyleTableRecord;

					TextData data = null;
					if (text.AcadEntity is MText)
					{
						data = this.ProcessSHXText(text.AcadEntity, text.Text, text.TextHeight, string.Empty, db);
						if (data != null)
						{
							MText mText = text.AcadEntity as MText;
							data.Rotation = text.Rotation;
							mText.ExplodeFragments(MTextFragmentEnumerator, data);
						}
					}
					else
					{
						if (text.AcadEntity is DBText)
						{
							string fontFile = textStyleTableRecord.FileName;
							if (!String.IsNullOrEmpty(text.Text) && text.Text != " ")
							{
								if (fontFile.IndexOf(".") == -1 || fontFile.EndsWith(SHX_EXTENSION, StringComparison.OrdinalIgnoreCase))
								{
									data = this.ProcessSHXText(text.AcadEntity, text.Text, text.TextHeight, fontFile, db);
								}
								if (data != null)
								{
									DBText dbText = text.AcadEntity as DBText;
									data.Rotation = text.Rotation;
									CreateTextFragment(dbText, data);
								}
							}
						}

					}


					if (data != null && !String.IsNullOrEmpty(data.FileName))
					{
						data.ScaleFactor = (Single)textStyleTableRecord.XScale;
						if (Layout != null)
						{
							data.Layout = Layout.LayoutName;
							data.IsOnModelSpace = Layout.ModelType;
						}
						this.Entities.Add(data);

					}
				}
			}
			catch (System.Exception ex)
			{
				PushbuttonPub.log.Err((String)null, (String)null, ex);
			}
		}

        /// <summary>
        /// This routine gets the text point and the fileName (font) if needed.  It then creates a new
        /// text data to be added to the entity list and task list for this block reference.
        /// </summary>
        /// <param name="text">The text reference</param>
        /// <param name="fontStyle">The style of the font of the text.</param>
        /// <returns>The TextData corresponding to the text reference.</returns>
        private TextData ProcessSHXText(Entity entity, string text, float textHeight, String fontFile, Database pDatabase)
        {
            try
            {
                if (IsValidEntity(entity))
                {
                    TextData data = new TextData();

                    data.Text = text;
                    data.TextSize = textHeight;
                    Extents3d eT = entity.GeometricExtents;

                    data.LowerLeft = new PointF((float)eT.MinPoint.X, (float)eT.MinPoint.Y);
                    data.UpperRight = new PointF((float)eT.MaxPoint.X, (float)eT.MaxPoint.Y);

                    Single width = (Single)Math.Abs(data.UpperRight.X - data.LowerLeft.X);
                    Single height = (Single)Math.Abs(data.UpperRight.Y - data.LowerLeft.Y);

                    data.BoundingBox = new RectangleF(data.LowerLeft.X, data.LowerLeft.Y, width, height);

                    if (!string.IsNullOrEmpty(fontFile))
                    {
                        BuildFontFileLocation(fontFile, data, pDatabase);
                        if (string.IsNullOrEmpty(data.FileName))
                        {
                            // If the filename is still not set properly we need to set it to a default.
                            try
                            {
                                String defaultFile = HostApplicationServices.Current.AlternateFontName;
                                defaultFile = HostApplicationServices.Current.FindFile(defaultFile, pDatabase, FindFileHint.FontFile);
                                data.FileName = defaultFile;
                            }
                            catch (System.Exception)
                            {
                                data.FileName = string.Empty;
                            }
                        }
                    }
                    return data;
                }
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err((String)null, (String)null, ex);
            }
            return null;
        }

        /// <summary>
        /// This routine builds up the font file location beginning with the host app services finding the proper directory for the fonts.
        /// </summary>
        /// <param name="fontFile"></param>
        /// <param name="data"></param>
        private static void BuildFontFileLocation(String fontFile, TextData data, Database pDatabase)
        {
            if (String.IsNullOrEmpty(fontFile))
            {
                data.FileName = String.Empty;
                return;
            }
            if (!fontFile.EndsWith(SHX_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                fontFile += SHX_EXTENSION;
            }
            try
            {
                String newValue = HostApplicationServices.Current.FindFile(fontFile, pDatabase, FindFileHint.FontFile);
                if (File.Exists(newValue))
                {
                    data.FileName = newValue;
                }
            }
            catch (System.Exception ex)
            {
                data.FileName = String.Empty;
                PushbuttonPub.log.Err((String)null, (String)null, ex);
            }
        }

        /// <summary>
        /// This routine updates the viewport scale that a text item belongs to.
        /// </summary>
        /// <param name="entity">This is the text data.</param>
        /// <param name="viewData">The viewport data containing the scale.</param>
        public override void UpdateEntity(TextData entity, ViewportData viewData)
        {
            entity.ViewportScale = (Single)viewData.Scale;
        }

        public override String Name
        {
            get
            {
                return "TextProcessor";
            }
        }
    }
}
