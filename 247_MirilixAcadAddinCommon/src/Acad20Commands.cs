/*
 * Collects SHX-font text from an AutoCAD block table record into TextData entries for the shared
 * entity list. CollectEntities walks the record, wraps single-line and multiline text in
 * ITextHandler adapters, and hands block references to the base class with TextAction as the
 * per-entity callback. ProcessText builds each TextData from the entity's geometric extents and
 * adds fragments to it: one for single-line text, or one per formatted run for multiline text. An
 * entry is kept only when a font file path was resolved. The database given to CollectEntities is
 * stored for the fragment callback, so CollectEntities must run before any fragment is built.
 */
namespace Mirilix.AcadAddin.Common
{
    using System;
    using System.IO;
    using System.Diagnostics;

    using SelviDex;
    using Mirilix.Windows.Utilities;
    using Mirilix.Windows.Utilities.Plugin;
    
    using Mirilix.Interop.acad;

    using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using AcAppServices = Autodesk.AutoCAD.ApplicationServices;
    using AcRuntime = Autodesk.AutoCAD.Runtime;
    using AcGeometry = Autodesk.AutoCAD.Geometry;
    using AcColor = Autodesk.AutoCAD.Colors;
    using AcDatabaseServices = Autodesk.AutoCAD.DatabaseServices;
    using AcEditorInput = Autodesk.AutoCAD.EditorInput;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;

    /// <summary>
    /// Adapts a single-line DBText to ITextHandler by reading its style name, string, height and
    /// rotation straight from the wrapped entity, narrowing doubles to float.
    /// </summary>
    internal class TextHandler : ITextHandler
    {
        private Autodesk.AutoCAD.DatabaseServices.DBText m_oText;
        public TextHandler(Autodesk.AutoCAD.DatabaseServices.DBText text)
        {
            m_oText = text;
        }

        #region ITextHandler Members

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
            get { return (float)m_oText.Height; }
        }

        public float Rotation
        {
            get { return (float)m_oText.Rotation; }
        }

        public Autodesk.AutoCAD.DatabaseServices.Entity AcadEntity
        {
            get { return m_oText; }
        }
        #endregion
    }

    internal class TextProcessor : EntityProcessor<TextData> 
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.TextProcessor.";
        private const string SHX_EXTENSION = ".shx";
        private AcDatabaseServices.Database m_oCurrentDatabase;

        public TextProcessor()
        {
        }

        public override void CollectEntities(AcDatabaseServices.Transaction tr, AcDatabaseServices.BlockTableRecord btrM, AcDatabaseServices.Database db)
        {
            try
            {
                // Stored for CreateTextFragment, which runs inside the MText fragment callback and
                // has no other way to reach the database when it resolves fragment fonts.
                m_oCurrentDatabase = db;
                foreach (AcDatabaseServices.ObjectId objId in btrM)
                {
                    // Pumps pending window messages once per entity so the host UI keeps
                    // responding while large spaces are scanned.
                    System.Windows.Forms.Application.DoEvents();
                    ITextHandler textObj = null;                    
                    AcDatabaseServices.Entity entity = tr.GetObject(objId, AcDatabaseServices.OpenMode.ForRead) as AcDatabaseServices.Entity;
                    // Only entities passing IsConvertable are handled; DBText is tested before
                    // MText, and an entity that is neither is then checked for being a block
                    // reference.
                    if (IsConvertable(entity, tr, db))
                    {
                        AcDatabaseServices.DBText dbText = entity as AcDatabaseServices.DBText;
                        if (dbText != null)
                        {
                            textObj = new TextHandler(dbText);
                        }
                        else
                        {
                            AcDatabaseServices.MText mText = entity as AcDatabaseServices.MText;
                            if (mText != null)
                            {
                                textObj = new MTextHandler(mText);
                            }
                        }
                        if (textObj != null)
                        {
                            ProcessText(tr, db, textObj);
                        }
                        else
                        {
                            AcDatabaseServices.BlockReference block = entity as AcDatabaseServices.BlockReference;
                            if (block != null)
                            {
                                // Block contents go to the base class, which calls TextAction for
                                // nested entities, so text inside blocks takes the same
                                // ProcessText path as top-level text.
                                ProcessBlockReference(block, tr, db, (t, d, e) => TextAction(t, d, e));
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole scan; TextData already added to Entities stays, and
                // the rest of the record is skipped.
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        /// <summary>
        /// Uses the same DBText-before-MText wrapping as CollectEntities for entities reached
        /// through block references; other entity types are ignored.
        /// </summary>
        private void TextAction(AcDatabaseServices.Transaction pTransaction, AcDatabaseServices.Database pDatabase, AcDatabaseServices.Entity pEntity)
        {
            ITextHandler textObj = null;
            if (pEntity as AcDatabaseServices.DBText != null)
            {
                textObj = new TextHandler(pEntity as AcDatabaseServices.DBText);
            }
            else if ((pEntity as AcDatabaseServices.MText) != null)
            {
                textObj = new MTextHandler(pEntity as AcDatabaseServices.MText);
            }
            if (textObj != null)
            {
                // Process text
                ProcessText(pTransaction, pDatabase, textObj);
            }
        }

        /// <summary>
        /// Called by MText.ExplodeFragments once per formatted run, with sender being the TextData
        /// passed to ExplodeFragments; returning Continue every time means every fragment is
        /// visited.
        /// </summary>
        private AcDatabaseServices.MTextFragmentCallbackStatus MTextFragmentEnumerator(AcDatabaseServices.MTextFragment textFragment, object sender)
        {
            TextData txtData = sender as TextData;
            if (txtData != null)
            {
                txtData.IsMText = true;
                CreateTextFragment(textFragment, txtData);
            }

            return AcDatabaseServices.MTextFragmentCallbackStatus.Continue;
        }

        /// <summary>
        /// Fragment height and bounding box both come from the fragment extents. Each fragment
        /// resolves its own font; data.FileName keeps the last font that could be resolved.
        /// </summary>
        private void CreateTextFragment(AcDatabaseServices.MTextFragment textFragment, TextData data)
        {
            TextFragment txtFrag = new TextFragment();
            txtFrag.Text = textFragment.Text;
            string previousFileName = data.FileName;
            // BuildFontFileLocation leaves FileName unchanged when the font is not found, so
            // clearing it first keeps a fragment from inheriting the previous fragment's font; the
            // saved name is put back below when this fragment's font cannot be resolved.
            data.FileName = string.Empty;
            BuildFontFileLocation(textFragment.ShxFont, data, m_oCurrentDatabase);
            txtFrag.FontFile = data.FileName;
            if (string.IsNullOrEmpty(data.FileName))
            {
                data.FileName = previousFileName;
            }
            txtFrag.Height = (float)textFragment.Extents.Y;
            txtFrag.IsBold = textFragment.Bold;
            txtFrag.IsItalics = textFragment.Italic;
            txtFrag.IsUnderlined = textFragment.Underlined;
            txtFrag.IsOverline = textFragment.Overlined;
            txtFrag.Location = new PointF((float)textFragment.Location.X, (float)textFragment.Location.Y);
            // The rotation comes from the TextData, which ProcessText sets before calling
            // ExplodeFragments.
            txtFrag.Rotation = data.Rotation;
            txtFrag.WidthFactor = (float)textFragment.WidthFactor;
            txtFrag.BoundingBox = new RectangleF((float)textFragment.Location.X, (float)textFragment.Location.Y,
                (float)textFragment.Extents.X, (float)textFragment.Extents.Y);
            data.Fragments.Add(txtFrag);
        }

        /// <summary>
        /// Builds the single fragment for single-line text from values ProcessSHXText already
        /// placed in data: the extents' lower-left corner, the extents box and the resolved font;
        /// the width factor is fixed at 1.
        /// </summary>
        private void CreateTextFragment(AcDatabaseServices.DBText text, TextData data)
        {
            TextFragment txtFrag = new TextFragment();
            txtFrag.Text = text.TextString;
            txtFrag.Location = data.LowerLeft;
            txtFrag.Height = (float)(text.Height);
            txtFrag.FontFile = data.FileName;
            txtFrag.Rotation = data.Rotation;
            txtFrag.WidthFactor = 1;
            txtFrag.BoundingBox = data.BoundingBox;
            data.IsMText = false;
            data.Fragments.Add(txtFrag);
        }

        private void ProcessText(AcDatabaseServices.Transaction tr, AcDatabaseServices.Database db, ITextHandler text)
        {
            try
            {
                // An entity with an empty style name or an empty string produces no entry.
                if (!string.IsNullOrEmpty(text.TextStyleName) && !string.IsNullOrEmpty(text.Text))
                {
                    AcDatabaseServices.TextStyleTable textStyleTbl = tr.GetObject(db.TextStyleTableId, AcDatabaseServices.OpenMode.ForRead) as AcDatabaseServices.TextStyleTable;
                    AcDatabaseServices.TextStyleTableRecord textStyleRecord = tr.GetObject(textStyleTbl[text.TextStyleName], AcDatabaseServices.OpenMode.ForRead) as AcDatabaseServices.TextStyleTableRecord;

                    TextData txtData = null;
                    if (text.AcadEntity is AcDatabaseServices.MText)
                    {
                        // Multiline text passes no font, so ProcessSHXText skips the lookup and
                        // FileName is filled only by the fragment callback; if no fragment font
                        // resolves, the entry is dropped at the FileName check below.
                        txtData = ProcessSHXText(text.AcadEntity, text.Text, text.TextHeight, string.Empty, db);
                        if (txtData != null)
                        {
                            AcDatabaseServices.MText mText = text.AcadEntity as AcDatabaseServices.MText;
                            txtData.Rotation = text.Rotation;
                            mText.ExplodeFragments(MTextFragmentEnumerator, txtData);
                        }
                    }
                    else if (text.AcadEntity is AcDatabaseServices.DBText)
                    {
                        string fontFile = textStyleRecord.FileName;
                        if (!string.IsNullOrEmpty(text.Text) && text.Text != " ")
                        {
                            // The style font counts as SHX when it has no extension or ends in
                            // .shx, matched without case: "romans" and "ROMANS.SHX" pass,
                            // "arial.ttf" does not. A string of one space is skipped before this
                            // test.
                            if (fontFile.IndexOf(".") == -1 || fontFile.EndsWith(SHX_EXTENSION, StringComparison.OrdinalIgnoreCase))
                            {
                                txtData = ProcessSHXText(text.AcadEntity, text.Text, text.TextHeight, fontFile, db);
                                if (txtData != null)
                                {
                                    AcDatabaseServices.DBText stext = text.AcadEntity as AcDatabaseServices.DBText;
                                    txtData.Rotation = text.Rotation;
                                    CreateTextFragment(stext, txtData);
                                }
                            }
                        }
                    }

                    // Entries without a resolved font are discarded; the style's XScale becomes
                    // the scale factor, and layout details are copied only when the base class has
                    // a Layout.
                    if (txtData != null && !string.IsNullOrEmpty(txtData.FileName))
                    {
                        txtData.ScaleFactor = (float)textStyleRecord.XScale;
                        if (Layout != null)
                        {
                            txtData.Layout = Layout.LayoutName;
                            txtData.IsOnModelSpace = Layout.ModelType;
                        }
                        Entities.Add(txtData);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        /// <summary>
        /// Returns a TextData with the text, height, extents corners and a box whose size is the
        /// absolute difference of the corners, so extents (2,3)-(12,5) give a box at (2,3) sized 10
        /// by 2. Returns null when IsValidEntity rejects the entity or reading the extents throws,
        /// which callers treat as nothing to add.
        /// </summary>
        private TextData ProcessSHXText(AcDatabaseServices.Entity entity, string text, float textHeight, string fontFile, AcDatabaseServices.Database pDatabase)
        {
            try
            {
                if (IsValidEntity(entity))
                {
                    TextData txtData = new TextData();
                    txtData.Text = text;
                    txtData.TextSize = textHeight;
                    var ext = entity.GeometricExtents;
                    txtData.LowerLeft = new PointF((float)ext.MinPoint.X, (float)ext.MinPoint.Y);
                    txtData.UpperRight = new PointF((float)ext.MaxPoint.X, (float)ext.MaxPoint.Y);
                    float width = (float)Math.Abs(txtData.UpperRight.X - txtData.LowerLeft.X);
                    float height = (float)Math.Abs(txtData.UpperRight.Y - txtData.LowerLeft.Y);
                    txtData.BoundingBox = new RectangleF((float)txtData.LowerLeft.X, (float)txtData.LowerLeft.Y, width, height);

                    if (!string.IsNullOrEmpty(fontFile))
                    {
                        BuildFontFileLocation(fontFile, txtData, pDatabase);
                        if (string.IsNullOrEmpty(txtData.FileName))
                        {
                            try
                            {
                                // fall back to the host's alternate font
                                string altShx = AcDatabaseServices.HostApplicationServices.Current.AlternateFontName;
                                // When the style's font is not found, the host's alternate font
                                // name is located with FindFile; if that lookup throws, FileName
                                // ends empty and ProcessText drops the entry.
                                altShx = AcDatabaseServices.HostApplicationServices.Current.FindFile(altShx, pDatabase, AcDatabaseServices.FindFileHint.FontFile);
                                txtData.FileName = altShx;
                            }
                            catch (Exception)
                            {
                                txtData.FileName = string.Empty; 
                            }
                        }
                    }
                    return txtData;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
            return null;
        }

        /// <summary>
        /// Appends .shx when missing, so "txt" becomes "txt.shx", then asks the host to find the
        /// font. FileName is set only when the returned path exists; otherwise it keeps its earlier
        /// value, unless the lookup throws, which clears it and logs the error.
        /// </summary>
        private static void BuildFontFileLocation(string fontFile, TextData data, AcDatabaseServices.Database pDatabase)
        {
            if (string.IsNullOrEmpty(fontFile))
            {
                data.FileName = string.Empty;
                return;
            }

            if (!fontFile.EndsWith(SHX_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                fontFile = fontFile + SHX_EXTENSION;
            }
            try
            {
                string strFontPath = AcDatabaseServices.HostApplicationServices.Current.FindFile(fontFile, pDatabase, AcDatabaseServices.FindFileHint.FontFile);
                if (File.Exists(strFontPath))
                {
                    data.FileName = strFontPath;
                }
            }
            catch (Exception ex)
            {
                data.FileName = string.Empty;
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        /// <summary>
        /// Copies the viewport's scale onto the collected text entry.
        /// </summary>
        public override void UpdateEntity(TextData entity, ViewportData viewData)
        {
            entity.ViewportScale = (float)viewData.Scale;
        }

        public override string Name
        {
            get { return "TextProcessor"; }
        }
    }
}
