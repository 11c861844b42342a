/*
 * Collects text entities from a block table record, including those reached through block
 * references. Each one becomes a TextData record holding its extents, resolved SHX font path and
 * fragments, and the record is added to the inherited Entities list. DBText is wrapped in
 * TextHandler and MText in MTextHandler, so ProcessText sees one ITextHandler shape for both.
 * ProcessSHXText builds the shared record, and CreateTextFragment then adds one fragment for
 * DBText, or one per MText fragment through the ExplodeFragments callback. CollectEntities stores
 * the database in a field that the fragment callback needs for font lookup, so it must run first.
 * Records whose font file stays unresolved are dropped.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.Core.Logger;
using SelviDex;


namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// Exposes a DBText through ITextHandler without copying it. Each property reads the entity at
    /// the moment it is called.
    /// </summary>
    class TextHandler : ITextHandler
    {
        DBText m_oText;

        public TextHandler(DBText text)
        {
            m_oText = text;
        }
        #region ITextHandler

        public string TextStyleName
        {
            get { return m_oText.TextStyleName; }
        }

        public string Text
        {
            get { return m_oText.TextString; }
        }

        public float TextHeight
        {
            // The stored height is a double and is narrowed to float here.
            get { return (float)m_oText.Height; }
        }

        public float Rotation
        {
            // Gives the DBText rotation in radians, narrowed to float.
            get {return (float)m_oText.Rotation; }
        }

        public Entity AcadEntity 
        { 
            get { return m_oText;} 
        }

        #endregion
    }

    class TextProcessor : EntityProcessor<TextData>
    {

        #region Constants

		private const string CLASS_NAME = "Mirilix.AcadAddin.Common.TextProcessor.";
        /// <summary>
        /// Used both to test file names, ignoring case, and to append the extension to names that
        /// lack it.
        /// </summary>
        private const string SHX_EXTENSION = ".shx";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Set by CollectEntities and read by the MText fragment callback. That callback's
        /// signature carries only the fragment and the TextData, so it cannot receive the database
        /// any other way.
        /// </summary>
        private Database m_oCurrentDatabase;

        #endregion Fields

        #region Ctors

        public TextProcessor()
            : base()
        {
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Visits every object in btrM. DBText is tried first, then MText, then BlockReference,
        /// whose nested entities go through TextAction. Any exception ends the loop for the
        /// remaining objects and is logged.
        /// </summary>
        public override void CollectEntities(Transaction tr, BlockTableRecord btrM, Database db)
        {
            try
            {
                m_oCurrentDatabase = db;
                foreach (ObjectId objectId in btrM)
                {
                    // Pending window messages are processed for each object, so UI events can run
                    // partway through collection.
                    Application.DoEvents();
					ITextHandler text = null;

                    // Objects that are not entities become a null entity here, and IsConvertable
                    // decides on them.
                    var aObject = tr.GetObject(objectId, OpenMode.ForRead);
                    var entity = aObject as Entity;
                    if(IsConvertable(entity, tr, db))
                    {
                        var textObj = aObject as DBText;
                        if (textObj != null)
                        {
                            text = new TextHandler(textObj);
                        }
                        else
                        {
                            var mTextObj = aObject as MText;
                            if (mTextObj != null)
                            {
                                text = new MTextHandler(mTextObj);
                            }
                        }

                        if (text != null)
                        {
                            ProcessText(tr, db, text);
                        }
                        else
                        {
                            var block = aObject as BlockReference;
                            if (block != null)
                            {
                                // Nested entities of the block are passed back one by one to
                                // TextAction, which handles only DBText and MText.
                                ProcessBlockReference(block, tr, db, (t, d, entityBase) => TextAction(t, d, entityBase));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }
        /// <summary>
        /// Applies the same DBText-then-MText dispatch to entities found inside block references.
        /// Other entity types are ignored.
        /// </summary>
        private void TextAction(Transaction pTransaction, Database pDatabase, Entity pEntity)
        {
            //If the entity is a text object, then process
            ITextHandler text = null;

            if (pEntity is DBText)
            {
                text = new TextHandler(pEntity as DBText);
            }
            else
                if (pEntity is MText)
                {
                    text = new MTextHandler(pEntity as MText);
                }

            if (text != null)
            {
                ProcessText(pTransaction, pDatabase, text);
            }

        }

        /// <summary>
        /// ExplodeFragments passes the TextData given by ProcessText as sender. It always returns
        /// Continue, so every fragment is visited.
        /// </summary>
        MTextFragmentCallbackStatus MTextFragmentEnumerator(MTextFragment textFragment, object sender)
        {
            var textData = sender as TextData;
            if (textData != null)
            {
                textData.IsMText = true;
                CreateTextFragment(textFragment, textData);
            }
            return MTextFragmentCallbackStatus.Continue;
        }


        /// <summary>
        /// The font file is cleared before each lookup so the fragment records only its own font.
        /// For example, if data.FileName was "a.shx" and this fragment's font cannot be found, the
        /// fragment's FontFile is empty and data.FileName returns to "a.shx".
        /// </summary>
        private void CreateTextFragment(MTextFragment textFragment, TextData data)
        {
            var tFragment = new TextFragment();
            tFragment.Text = textFragment.Text;
            // Each fragment resolves its own font file; the entry keeps the last font file that
            // could be resolved.
            var previousFileName = data.FileName;
            data.FileName = String.Empty;
            BuildFontFileLocation(textFragment.ShxFont, data, m_oCurrentDatabase);

            tFragment.FontFile = data.FileName;
            if (String.IsNullOrEmpty(data.FileName))
            {
                data.FileName = previousFileName;
            }
            // The fragment's height and box come from its extents. A fragment at (1, 2) with
            // extents (4, 0.5) gives height 0.5 and a box of (1, 2, 4, 0.5).
            tFragment.Height = (float)textFragment.Extents.Y;
            tFragment.IsBold = textFragment.Bold;
            tFragment.IsItalics = textFragment.Italic;
            tFragment.IsUnderlined = textFragment.Underlined;
            tFragment.IsOverline = textFragment.Overlined;
            tFragment.Location = new PointF((float)textFragment.Location.X,
                                            (float)textFragment.Location.Y);

            // Rotation was set on data by ProcessText before the fragments were exploded.
            tFragment.Rotation = data.Rotation;
            tFragment.WidthFactor = (float)textFragment.WidthFactor;
            tFragment.BoundingBox = new RectangleF((float)textFragment.Location.X,
                                                    (float)textFragment.Location.Y,
                                                    (float)textFragment.Extents.X,
                                                    (float)textFragment.Extents.Y);

            data.Fragments.Add(tFragment);
        }

        /// <summary>
        /// A DBText yields one fragment that reuses the whole entity's box, lower-left corner and
        /// already-resolved font file, with the width factor fixed at 1.
        /// </summary>
        private void CreateTextFragment(DBText text, TextData data)
        {
            var tFragment = new TextFragment();
            tFragment.Text = text.TextString;
            tFragment.Location = data.LowerLeft;
            tFragment.Height = (float)text.Height;
            tFragment.FontFile = data.FileName;
            tFragment.Rotation = data.Rotation;
            tFragment.WidthFactor = 1;
            tFragment.BoundingBox = data.BoundingBox;

            data.IsMText = false;

            data.Fragments.Add(tFragment);
        }

        /// <summary>
        /// Skips text with an empty style name or empty string. The style record is looked up by
        /// name, and an unknown style throws and is logged. For MText an empty font file is passed,
        /// so the record's FileName comes only from its fragments.
        /// </summary>
        private void ProcessText(Transaction tr, Database db, ITextHandler text)
        {

            try
            {
                if (!String.IsNullOrEmpty(text.TextStyleName) && !String.IsNullOrEmpty(text.Text))
                {
                    var textStyleTable = tr.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    var textStyleTableRecord = tr.GetObject(textStyleTable[text.TextStyleName], OpenMode.ForRead) as TextStyleTableRecord;

                    TextData data = null;
                    if (text.AcadEntity is MText)
                    {
                        data = ProcessSHXText(text.AcadEntity, text.Text, text.TextHeight, String.Empty, db);
                        if (data != null)
                        {
                            var mtext = text.AcadEntity as MText;
                            data.Rotation = text.Rotation;
                            mtext.ExplodeFragments(MTextFragmentEnumerator, data);
                        }
                    }
                    else
                        if (text.AcadEntity is DBText)
                        {
                            var filename = textStyleTableRecord.FileName;
                            // A string made of a single space is skipped.
                            if (!String.IsNullOrEmpty(text.Text) && text.Text != " ")
                            {
                                // Only style files with no extension or ending in .shx, in any
                                // letter case, are handled, so other font files are skipped.
                                if (filename.IndexOf(".") == -1 || filename.EndsWith(SHX_EXTENSION, StringComparison.OrdinalIgnoreCase))
                                {
                                    data = ProcessSHXText(text.AcadEntity, text.Text, text.TextHeight, filename, db);

                                    if (data != null)
                                    {
                                        var dbText = text.AcadEntity as DBText;
                                        data.Rotation = text.Rotation;
                                        CreateTextFragment(dbText, data);
                                    }
                                }
                            }
                        }

                    // Only records whose font file was resolved are kept. They take their scale
                    // factor from the style's XScale, plus the layout name and model-space flag
                    // when a Layout is set.
                    if (data != null && !String.IsNullOrEmpty(data.FileName))
                    {
                        data.ScaleFactor = (float)textStyleTableRecord.XScale;

                        if (Layout != null)
                        {
                            data.Layout = Layout.LayoutName;
                            data.IsOnModelSpace = Layout.ModelType;
                        }

                        Entities.Add(data);
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Returns null when IsValidEntity rejects the entity or when reading its extents throws.
        /// With an empty fontFile, no font lookup happens and FileName is left as the new record
        /// has it.
        /// </summary>
        private TextData ProcessSHXText(Entity entity, string text, float textHeight, string fontFile, Database pDatabase)
        {
			
            try
            {
                if (IsValidEntity(entity))
                {
                    var data = new TextData();
                    data.Text = text;
                    data.TextSize = textHeight;

                    var box = entity.GeometricExtents;

                    data.LowerLeft = new PointF((float)box.MinPoint.X, (float)box.MinPoint.Y);
                    data.UpperRight = new PointF((float)box.MaxPoint.X, (float)box.MaxPoint.Y);
                    // Width and height are absolute extent differences. Extents from (2, 3) to
                    // (10, 5) give a box at (2, 3) that is 8 wide and 2 high.
                    var ncols = (float)Math.Abs(data.UpperRight.X - data.LowerLeft.X);
                    var nrows = (float)Math.Abs(data.UpperRight.Y - data.LowerLeft.Y);
                    data.BoundingBox = new RectangleF((float)data.LowerLeft.X,
                                                      (float)data.LowerLeft.Y,
                                                      ncols,
                                                      nrows);

                    if (!String.IsNullOrEmpty(fontFile))
                    {
                        BuildFontFileLocation(fontFile, data, pDatabase);
                        if (String.IsNullOrEmpty(data.FileName))
                        {
                            try
                            {
                                // If the style's font cannot be found, the host's alternate font
                                // is located through FindFile instead. A failure there leaves
                                // FileName empty.
                                var bigfont_file = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current.AlternateFontName;
								bigfont_file = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current.FindFile(bigfont_file, pDatabase, FindFileHint.FontFile);
								data.FileName = bigfont_file;
                            }
                            catch (Exception)
                            {
                                data.FileName = String.Empty;
                            }
                        }
                    }
                    return data;
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            return null;
        }

		/// <summary>
		/// An empty name clears FileName. A found file sets FileName only when File.Exists confirms
		/// it, and File.Exists returns false for null or empty paths. When a name is given but not
		/// found, FileName keeps its previous value, which is why CreateTextFragment clears it
		/// before calling.
		/// </summary>
		private static void BuildFontFileLocation(string fontFile, TextData data, Database pDatabase)
        {
            if (String.IsNullOrEmpty(fontFile))
            {
                data.FileName = String.Empty;
                return;
            }

            // ".shx" is added when missing, so "txt" is looked up as "txt.shx". The check ignores
            // letter case.
            if (!fontFile.EndsWith(SHX_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                fontFile += SHX_EXTENSION;
            }

            try
            {
				var file = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current.FindFile(fontFile, pDatabase, FindFileHint.FontFile);
				if (System.IO.File.Exists(file))
                {
                    data.FileName = file;
                }
            }
            catch (Exception e)
            {
                data.FileName = String.Empty;
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Only the viewport scale is copied onto the record; the other viewport data is not used
        /// here.
        /// </summary>
        public override void UpdateEntity(TextData entity, ViewportData viewData)
        {
            entity.ViewportScale = (float)viewData.Scale;
        }

        #endregion Overrides
		#region IProcessor Members

		public override string Name
		{
			get { return "TextProcessor"; }
		}

		#endregion

	}
}
