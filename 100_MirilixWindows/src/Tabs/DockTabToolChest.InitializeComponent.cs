/*
 * Builds the tool chest tab's controls (two context menus, a tool strip, a scroll bar and a size
 * slider panel) and wires their events to handlers in the class.
 */
namespace Mirilix.Windows.Tabs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Mirilix.ComponentLibrary;
    using Mirilix.Core;
    using Mirilix.Core.Editing;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Analytics;
    using Mirilix.Revu.ViewModel.Editing;
    using Mirilix.Windows.Dock;
    using Mirilix.Windows.Editing;
    using Mirilix.Windows.Editing.ViewModels;
    using Mirilix.Windows.UI;
    using Mirilix.Windows.UI.WinForms;
    using Mirilix.Windows.UI.WinForms.Controls;
    using Mirilix.Windows.UI.WinForms.Documents;
    using Mirilix.Windows.UI.WinForms.Layout;

    public partial class DockTabToolChest : DockTab
    {
        /// <summary>
        /// Layout stays suspended until every control is configured and added, so each container
        /// lays out once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabToolChest));
            this._contextMenuStrip = new Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip();
            this._duplicateNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._changeColorsNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._paintFormatNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMenuItemSeparator3 = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this._sequenceNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._defineSequenceNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._resetSequenceNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._enabledSequenceNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMenuItemSeparator2 = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this._rebuildSequencesInDocumentNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._actionNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._defineActionNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._enabledActionNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._setLayerNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMenuItemSeparator4 = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this._deleteNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMenuItemSeparator = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this._propertiesOnlyNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._drawingModeNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripSeparator1 = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this._addToNorraReltripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._createCountStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMyTools = new Mirilix.Windows.Tabs.NorraReltripWithSpring();
            this._mainToolChestDropDownButton = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripDropDownButton(CoreLoc.Regional.StrTabToolChest) { UseBoldFont = true };
            this.vScrollBar = new System.Windows.Forms.VScrollBar();

            this._contextMenuStripHeader = new Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip();
            this._toolStripMenuItemLockToolSet = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMenuItemSaveToolSet = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._toolStripMenuItemCancelToolSetChanges = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._bbPanelSlider = new Mirilix.Windows.UI.WinForms.Controls.BBPanel();
            this._bbSliderSize = new Mirilix.Windows.UI.WinForms.Controls.BBSlider();
            this._pictureBoxIncrSize = new Mirilix.Windows.UI.WinForms.Controls.BBPictureBox();
            this._pictureBoxDecrSize = new Mirilix.Windows.UI.WinForms.Controls.BBPictureBox();
            this._contextMenuStrip.SuspendLayout();
            this._toolStripMyTools.SuspendLayout();
            this._contextMenuStripHeader.SuspendLayout();
            this._bbPanelSlider.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bbSliderSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxIncrSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxDecrSize)).BeginInit();
            this.SuspendLayout();

            //
            // _contextMenuStrip
            //
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this._duplicateNorraReltripMenuItem,
                this._changeColorsNorraReltripMenuItem,
                this._paintFormatNorraReltripMenuItem,
                this._toolStripMenuItemSeparator3,
                this._sequenceNorraReltripMenuItem,
                this._actionNorraReltripMenuItem,
                this._setLayerNorraReltripMenuItem,
                this._toolStripMenuItemSeparator4,
                this._deleteNorraReltripMenuItem,
                this._toolStripMenuItemSeparator,
                this._propertiesOnlyNorraReltripMenuItem,
                this._drawingModeNorraReltripMenuItem,
                this._toolStripSeparator1,
                this._addToNorraReltripMenuItem,
                this._createCountStripMenuItem});
            this._contextMenuStrip.Name = "BBContextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            this._contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.BBContextMenuStrip_Closed);
            // 
            // _duplicateNorraReltripMenuItem
            // 
            this._duplicateNorraReltripMenuItem.Command = null;
            this._duplicateNorraReltripMenuItem.CommandParameter = null;
            this._duplicateNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._duplicateNorraReltripMenuItem.ImageName = null;
            this._duplicateNorraReltripMenuItem.Text = CoreLoc.Translated.StrDuplicate;
            resources.ApplyResources(this._duplicateNorraReltripMenuItem, "_duplicateNorraReltripMenuItem");
            this._duplicateNorraReltripMenuItem.IsActive = true;
            this._duplicateNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._duplicateNorraReltripMenuItem.Key = null;
            this._duplicateNorraReltripMenuItem.Name = "_duplicateNorraReltripMenuItem";
            this._duplicateNorraReltripMenuItem.Click += new System.EventHandler(this.duplicateNorraReltripMenuItem_Click);
            // 
            // _changeColorsNorraReltripMenuItem
            // 
            this._changeColorsNorraReltripMenuItem.Command = null;
            this._changeColorsNorraReltripMenuItem.CommandParameter = null;
            this._changeColorsNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._changeColorsNorraReltripMenuItem.ImageName = null;
            this._changeColorsNorraReltripMenuItem.Text = CoreLoc.Translated.StrChangeColorsEllipsis;
            resources.ApplyResources(this._changeColorsNorraReltripMenuItem, "_changeColorsNorraReltripMenuItem");
            this._changeColorsNorraReltripMenuItem.IsActive = true;
            this._changeColorsNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._changeColorsNorraReltripMenuItem.Key = null;
            this._changeColorsNorraReltripMenuItem.Name = "_changeColorsNorraReltripMenuItem";
            this._changeColorsNorraReltripMenuItem.Click += new System.EventHandler(this.changeColorsNorraReltripMenuItem_Click);
            // 
            // _paintFormatNorraReltripMenuItem
            // 
            this._paintFormatNorraReltripMenuItem.Command = null;
            this._paintFormatNorraReltripMenuItem.CommandParameter = null;
            this._paintFormatNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._paintFormatNorraReltripMenuItem.ImageName = null;
            this._paintFormatNorraReltripMenuItem.Text = CoreLoc.Translated.StrPaintFormat;
            resources.ApplyResources(this._paintFormatNorraReltripMenuItem, "_paintFormatNorraReltripMenuItem");
            this._paintFormatNorraReltripMenuItem.IsActive = true;
            this._paintFormatNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._paintFormatNorraReltripMenuItem.Key = null;
            this._paintFormatNorraReltripMenuItem.Name = "_paintFormatNorraReltripMenuItem";
            this._paintFormatNorraReltripMenuItem.Click += new System.EventHandler(this.paintFormatNorraReltripMenuItem_Click);
            // 
            // _toolStripMenuItemSeparator3
            // 
            this._toolStripMenuItemSeparator3.IsActive = true;
            this._toolStripMenuItemSeparator3.IsMarkupModeOnly = false;
            this._toolStripMenuItemSeparator3.Name = "_toolStripMenuItemSeparator3";
            resources.ApplyResources(this._toolStripMenuItemSeparator3, "_toolStripMenuItemSeparator3");
            // 
            // _sequenceNorraReltripMenuItem
            // 
            this._sequenceNorraReltripMenuItem.Command = null;
            this._sequenceNorraReltripMenuItem.CommandParameter = null;
            this._sequenceNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._sequenceNorraReltripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this._defineSequenceNorraReltripMenuItem,
                this._resetSequenceNorraReltripMenuItem,
                this._enabledSequenceNorraReltripMenuItem,
                this._toolStripMenuItemSeparator2,
                this._rebuildSequencesInDocumentNorraReltripMenuItem});
            this._sequenceNorraReltripMenuItem.ImageName = null;
            this._sequenceNorraReltripMenuItem.Text = CoreLoc.Translated.StrSequence;
            resources.ApplyResources(this._sequenceNorraReltripMenuItem, "_sequenceNorraReltripMenuItem");
            this._sequenceNorraReltripMenuItem.IsActive = true;
            this._sequenceNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._sequenceNorraReltripMenuItem.Key = null;
            this._sequenceNorraReltripMenuItem.Name = "_sequenceNorraReltripMenuItem";
            this._sequenceNorraReltripMenuItem.DropDownOpened += new System.EventHandler(this.sequenceNorraReltripMenuItem_DropDownOpened);
            // 
            // _defineSequenceNorraReltripMenuItem
            // 
            this._defineSequenceNorraReltripMenuItem.Command = null;
            this._defineSequenceNorraReltripMenuItem.CommandParameter = null;
            this._defineSequenceNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._defineSequenceNorraReltripMenuItem.ImageName = null;
            this._defineSequenceNorraReltripMenuItem.Text = CoreLoc.Translated.StrDefineEllipsis;
            resources.ApplyResources(this._defineSequenceNorraReltripMenuItem, "_defineSequenceNorraReltripMenuItem");
            this._defineSequenceNorraReltripMenuItem.IsActive = true;
            this._defineSequenceNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._defineSequenceNorraReltripMenuItem.Key = null;
            this._defineSequenceNorraReltripMenuItem.Name = "_defineSequenceNorraReltripMenuItem";
            this._defineSequenceNorraReltripMenuItem.Click += new System.EventHandler(this.defineSequenceNorraReltripMenuItem_Click);
            // 
            // _resetSequenceNorraReltripMenuItem
            // 
            this._resetSequenceNorraReltripMenuItem.Command = null;
            this._resetSequenceNorraReltripMenuItem.CommandParameter = null;
            this._resetSequenceNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._resetSequenceNorraReltripMenuItem.ImageName = null;
            this._resetSequenceNorraReltripMenuItem.Text = CoreLoc.Translated.StrSequenceReset;
            resources.ApplyResources(this._resetSequenceNorraReltripMenuItem, "_resetSequenceNorraReltripMenuItem");
            this._resetSequenceNorraReltripMenuItem.IsActive = true;
            this._resetSequenceNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._resetSequenceNorraReltripMenuItem.Key = null;
            this._resetSequenceNorraReltripMenuItem.Name = "_resetSequenceNorraReltripMenuItem";
            this._resetSequenceNorraReltripMenuItem.Click += new System.EventHandler(this.resetSequenceNorraReltripMenuItem_Click);
            // 
            // _enabledSequenceNorraReltripMenuItem
            // 
            this._enabledSequenceNorraReltripMenuItem.Command = null;
            this._enabledSequenceNorraReltripMenuItem.CommandParameter = null;
            this._enabledSequenceNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._enabledSequenceNorraReltripMenuItem.ImageName = null;
            this._enabledSequenceNorraReltripMenuItem.Text = CoreLoc.Translated.StrEnabled;
            resources.ApplyResources(this._enabledSequenceNorraReltripMenuItem, "_enabledSequenceNorraReltripMenuItem");
            this._enabledSequenceNorraReltripMenuItem.IsActive = true;
            this._enabledSequenceNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._enabledSequenceNorraReltripMenuItem.Key = null;
            this._enabledSequenceNorraReltripMenuItem.Name = "_enabledSequenceNorraReltripMenuItem";
            this._enabledSequenceNorraReltripMenuItem.Click += new System.EventHandler(this.enabledSequenceNorraReltripMenuItem_Click);
            // 
            // _toolStripMenuItemSeparator2
            // 
            this._toolStripMenuItemSeparator2.IsActive = true;
            this._toolStripMenuItemSeparator2.IsMarkupModeOnly = false;
            this._toolStripMenuItemSeparator2.Name = "_toolStripMenuItemSeparator2";
            resources.ApplyResources(this._toolStripMenuItemSeparator2, "_toolStripMenuItemSeparator2");
            // 
            // _rebuildSequencesInDocumentNorraReltripMenuItem
            // 
            this._rebuildSequencesInDocumentNorraReltripMenuItem.Command = null;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.CommandParameter = null;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.ImageName = null;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.Text = CoreLoc.Translated.StrRebuildSequencesInDocument;
            resources.ApplyResources(this._rebuildSequencesInDocumentNorraReltripMenuItem, "_rebuildSequencesInDocumentNorraReltripMenuItem");
            this._rebuildSequencesInDocumentNorraReltripMenuItem.IsActive = true;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.Key = null;
            this._rebuildSequencesInDocumentNorraReltripMenuItem.Name = "_rebuildSequencesInDocumentNorraReltripMenuItem";
            this._rebuildSequencesInDocumentNorraReltripMenuItem.Click += new System.EventHandler(this.rebuildSequencesInDocumentNorraReltripMenuItem_Click);
            // 
            // _actionNorraReltripMenuItem
            // 
            this._actionNorraReltripMenuItem.Command = null;
            this._actionNorraReltripMenuItem.CommandParameter = null;
            this._actionNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._actionNorraReltripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this._defineActionNorraReltripMenuItem,
                this._enabledActionNorraReltripMenuItem});
            this._actionNorraReltripMenuItem.ImageName = null;
            this._actionNorraReltripMenuItem.Text = CoreLoc.Translated.StrAction;
            resources.ApplyResources(this._actionNorraReltripMenuItem, "_actionNorraReltripMenuItem");
            this._actionNorraReltripMenuItem.IsActive = true;
            this._actionNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._actionNorraReltripMenuItem.Key = null;
            this._actionNorraReltripMenuItem.Name = "_actionNorraReltripMenuItem";
            this._actionNorraReltripMenuItem.DropDownOpening += new System.EventHandler(this.actionNorraReltripMenuItem_DropDownOpening);
            // 
            // _defineActionNorraReltripMenuItem
            // 
            this._defineActionNorraReltripMenuItem.Command = null;
            this._defineActionNorraReltripMenuItem.CommandParameter = null;
            this._defineActionNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._defineActionNorraReltripMenuItem.ImageName = null;
            this._defineActionNorraReltripMenuItem.Text = CoreLoc.Translated.StrDefineEllipsis;
            resources.ApplyResources(this._defineActionNorraReltripMenuItem, "_defineActionNorraReltripMenuItem");
            this._defineActionNorraReltripMenuItem.IsActive = true;
            this._defineActionNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._defineActionNorraReltripMenuItem.Key = null;
            this._defineActionNorraReltripMenuItem.Name = "_defineActionNorraReltripMenuItem";
            this._defineActionNorraReltripMenuItem.Click += new System.EventHandler(this.defineActionNorraReltripMenuItem_Click);
            // 
            // _enabledActionNorraReltripMenuItem
            // 
            this._enabledActionNorraReltripMenuItem.Command = null;
            this._enabledActionNorraReltripMenuItem.CommandParameter = null;
            this._enabledActionNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._enabledActionNorraReltripMenuItem.ImageName = null;
            this._enabledActionNorraReltripMenuItem.Text = CoreLoc.Translated.StrEnabled;
            resources.ApplyResources(this._enabledActionNorraReltripMenuItem, "_enabledActionNorraReltripMenuItem");
            this._enabledActionNorraReltripMenuItem.IsActive = true;
            this._enabledActionNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._enabledActionNorraReltripMenuItem.Key = null;
            this._enabledActionNorraReltripMenuItem.Name = "_enabledActionNorraReltripMenuItem";
            this._enabledActionNorraReltripMenuItem.Click += new System.EventHandler(this.enabledActionNorraReltripMenuItem_Click);
            // 
            // _setLayerNorraReltripMenuItem
            // 
            this._setLayerNorraReltripMenuItem.Command = null;
            this._setLayerNorraReltripMenuItem.CommandParameter = null;
            this._setLayerNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._setLayerNorraReltripMenuItem.ImageName = null;
            this._setLayerNorraReltripMenuItem.Text = CoreLoc.Translated.StrFeatureLayer;
            resources.ApplyResources(this._setLayerNorraReltripMenuItem, "_setLayerNorraReltripMenuItem");
            this._setLayerNorraReltripMenuItem.IsActive = true;
            this._setLayerNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._setLayerNorraReltripMenuItem.Key = null;
            this._setLayerNorraReltripMenuItem.Name = "_setLayerNorraReltripMenuItem";
            this._setLayerNorraReltripMenuItem.Click += new System.EventHandler(this.setLayerNorraReltripMenuItem_Click);
            // 
            // _toolStripMenuItemSeparator4
            // 
            this._toolStripMenuItemSeparator4.IsActive = true;
            this._toolStripMenuItemSeparator4.IsMarkupModeOnly = false;
            this._toolStripMenuItemSeparator4.Name = "_toolStripMenuItemSeparator4";
            resources.ApplyResources(this._toolStripMenuItemSeparator4, "_toolStripMenuItemSeparator4");
            // 
            // _deleteNorraReltripMenuItem
            // 
            this._deleteNorraReltripMenuItem.Command = null;
            this._deleteNorraReltripMenuItem.CommandParameter = null;
            this._deleteNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._deleteNorraReltripMenuItem.ImageName = null;
            this._deleteNorraReltripMenuItem.Text = CoreLoc.Translated.StrDelete;
            resources.ApplyResources(this._deleteNorraReltripMenuItem, "_deleteNorraReltripMenuItem");
            this._deleteNorraReltripMenuItem.IsActive = true;
            this._deleteNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._deleteNorraReltripMenuItem.Key = null;
            this._deleteNorraReltripMenuItem.Name = "_deleteNorraReltripMenuItem";
            this._deleteNorraReltripMenuItem.Click += new System.EventHandler(this.deleteNorraReltripMenuItem_Click);
            // 
            // _toolStripMenuItemSeparator
            // 
            this._toolStripMenuItemSeparator.IsActive = true;
            this._toolStripMenuItemSeparator.IsMarkupModeOnly = false;
            this._toolStripMenuItemSeparator.Name = "_toolStripMenuItemSeparator";
            resources.ApplyResources(this._toolStripMenuItemSeparator, "_toolStripMenuItemSeparator");
            // 
            // _propertiesOnlyNorraReltripMenuItem
            // 
            this._propertiesOnlyNorraReltripMenuItem.Command = null;
            this._propertiesOnlyNorraReltripMenuItem.CommandParameter = null;
            this._propertiesOnlyNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._propertiesOnlyNorraReltripMenuItem.ImageName = null;
            this._propertiesOnlyNorraReltripMenuItem.Text = CoreLoc.Translated.StrPropertiesMode;
            resources.ApplyResources(this._propertiesOnlyNorraReltripMenuItem, "_propertiesOnlyNorraReltripMenuItem");
            this._propertiesOnlyNorraReltripMenuItem.IsActive = true;
            this._propertiesOnlyNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._propertiesOnlyNorraReltripMenuItem.Key = null;
            this._propertiesOnlyNorraReltripMenuItem.Name = "_propertiesOnlyNorraReltripMenuItem";
            this._propertiesOnlyNorraReltripMenuItem.Click += new System.EventHandler(this.propertiesOnlyNorraReltripMenuItem_Click);
            // 
            // _drawingModeNorraReltripMenuItem
            // 
            this._drawingModeNorraReltripMenuItem.Command = null;
            this._drawingModeNorraReltripMenuItem.CommandParameter = null;
            this._drawingModeNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._drawingModeNorraReltripMenuItem.ImageName = null;
            this._drawingModeNorraReltripMenuItem.Text = CoreLoc.Translated.StrDrawingMode;
            resources.ApplyResources(this._drawingModeNorraReltripMenuItem, "_drawingModeNorraReltripMenuItem");
            this._drawingModeNorraReltripMenuItem.IsActive = true;
            this._drawingModeNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._drawingModeNorraReltripMenuItem.Key = null;
            this._drawingModeNorraReltripMenuItem.Name = "_drawingModeNorraReltripMenuItem";
            this._drawingModeNorraReltripMenuItem.Click += new System.EventHandler(this.drawingModeNorraReltripMenuItem_Click);
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.IsActive = true;
            this._toolStripSeparator1.IsMarkupModeOnly = false;
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
            // 
            // _addToNorraReltripMenuItem
            // 
            this._addToNorraReltripMenuItem.Command = null;
            this._addToNorraReltripMenuItem.CommandParameter = null;
            this._addToNorraReltripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._addToNorraReltripMenuItem.ImageName = null;
            this._addToNorraReltripMenuItem.Text = CoreLoc.Translated.StrAddPropertiesMyTools;
            resources.ApplyResources(this._addToNorraReltripMenuItem, "_addToNorraReltripMenuItem");
            this._addToNorraReltripMenuItem.IsActive = true;
            this._addToNorraReltripMenuItem.IsMarkupModeOnly = false;
            this._addToNorraReltripMenuItem.Key = null;
            this._addToNorraReltripMenuItem.Name = "_addToNorraReltripMenuItem";
            this._addToNorraReltripMenuItem.Click += new System.EventHandler(this.addToNorraReltripMenuItem_Click);
            // 
            // _createCountStripMenuItem
            // 
            this._createCountStripMenuItem.Command = null;
            this._createCountStripMenuItem.CommandParameter = null;
            this._createCountStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._createCountStripMenuItem.ImageName = null;
            this._createCountStripMenuItem.Text = CoreLoc.Translated.StrCreateCount;
            resources.ApplyResources(this._createCountStripMenuItem, "_createCountStripMenuItem");
            this._createCountStripMenuItem.IsActive = true;
            this._createCountStripMenuItem.IsMarkupModeOnly = false;
            this._createCountStripMenuItem.Key = null;
            this._createCountStripMenuItem.Name = "_createCountStripMenuItem";
            this._createCountStripMenuItem.Click += new System.EventHandler(this.createCountToolStripItem_Click);

            //
            // _toolStripMyTools
            //
            this._toolStripMyTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripMyTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mainToolChestDropDownButton});
            resources.ApplyResources(this._toolStripMyTools, "_toolStripMyTools");
            this._toolStripMyTools.Name = "_toolStripMyTools";

            //
            // _mainToolChestDropDownButton
            //
            resources.ApplyResources(this._mainToolChestDropDownButton, "_mainToolChestDropDownButton");
            this._mainToolChestDropDownButton.Name = "_mainToolChestDropDownButton";

            //
            // vScrollBar
            //
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            this.vScrollBar.MouseCaptureChanged += new System.EventHandler(this.vScrollBar_MouseCaptureChanged);

            //
            // _contextMenuStripHeader
            //
            this._contextMenuStripHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this._toolStripMenuItemLockToolSet,
                this._toolStripMenuItemSaveToolSet,
                this._toolStripMenuItemCancelToolSetChanges});
            this._contextMenuStripHeader.Name = "BBContextMenuStripHeader";
            resources.ApplyResources(this._contextMenuStripHeader, "_contextMenuStripHeader");
            // 
            // _toolStripMenuItemLockToolSet
            // 
            this._toolStripMenuItemLockToolSet.Command = null;
            this._toolStripMenuItemLockToolSet.CommandParameter = null;
            this._toolStripMenuItemLockToolSet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripMenuItemLockToolSet.ImageName = null;
            this._toolStripMenuItemLockToolSet.Text = CoreLoc.Translated.StrGetToolSetLock;
            resources.ApplyResources(this._toolStripMenuItemLockToolSet, "_toolStripMenuItemLockToolSet");
            this._toolStripMenuItemLockToolSet.IsActive = true;
            this._toolStripMenuItemLockToolSet.IsMarkupModeOnly = false;
            this._toolStripMenuItemLockToolSet.Key = null;
            this._toolStripMenuItemLockToolSet.Name = "_toolStripMenuItemLockToolSet";
            this._toolStripMenuItemLockToolSet.Click += new System.EventHandler(this.NorraReltripMenuItemLockToolSet_Click);
            // 
            // _toolStripMenuItemSaveToolSet
            // 
            this._toolStripMenuItemSaveToolSet.Command = null;
            this._toolStripMenuItemSaveToolSet.CommandParameter = null;
            this._toolStripMenuItemSaveToolSet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripMenuItemSaveToolSet.ImageName = null;
            this._toolStripMenuItemSaveToolSet.Text = CoreLoc.Translated.StrSaveToolSet;
            resources.ApplyResources(this._toolStripMenuItemSaveToolSet, "_toolStripMenuItemSaveToolSet");
            this._toolStripMenuItemSaveToolSet.IsActive = true;
            this._toolStripMenuItemSaveToolSet.IsMarkupModeOnly = false;
            this._toolStripMenuItemSaveToolSet.Key = null;
            this._toolStripMenuItemSaveToolSet.Name = "_toolStripMenuItemSaveToolSet";
            this._toolStripMenuItemSaveToolSet.Click += new System.EventHandler(this.NorraReltripMenuItemSaveToolSet_Click);
            // 
            // _toolStripMenuItemCancelToolSetChanges
            // 
            this._toolStripMenuItemCancelToolSetChanges.Command = null;
            this._toolStripMenuItemCancelToolSetChanges.CommandParameter = null;
            this._toolStripMenuItemCancelToolSetChanges.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripMenuItemCancelToolSetChanges.ImageName = null;
            this._toolStripMenuItemCancelToolSetChanges.Text = CoreLoc.Translated.StrCancelChanges;
            resources.ApplyResources(this._toolStripMenuItemCancelToolSetChanges, "_toolStripMenuItemCancelToolSetChanges");
            this._toolStripMenuItemCancelToolSetChanges.IsActive = true;
            this._toolStripMenuItemCancelToolSetChanges.IsMarkupModeOnly = false;
            this._toolStripMenuItemCancelToolSetChanges.Key = null;
            this._toolStripMenuItemCancelToolSetChanges.Name = "_toolStripMenuItemCancelToolSetChanges";
            this._toolStripMenuItemCancelToolSetChanges.Click += new System.EventHandler(this.NorraReltripMenuItemCancelToolSetChanges_Click);


            //
            // _bbPanelSlider
            //
            this._bbPanelSlider.Controls.Add(this._bbSliderSize);
            this._bbPanelSlider.Controls.Add(this._pictureBoxIncrSize);
            this._bbPanelSlider.Controls.Add(this._pictureBoxDecrSize);
            resources.ApplyResources(this._bbPanelSlider, "_bbPanelSlider");
            this._bbPanelSlider.Name = "_bbPanelSlider";

            //
            // _bbSliderSize
            //
            this._bbSliderSize.AutoSize = false;
            this._bbSliderSize.TabStop = false;
            resources.ApplyResources(this._bbSliderSize, "_bbSliderSize");
            this._bbSliderSize.LargeChange = 8;
            this._bbSliderSize.Maximum = ITEM_SIZE_MIN;
            this._bbSliderSize.Name = "_bbSliderSize";
            this._bbSliderSize.SmallChange = 4;
            this._bbSliderSize.Value = 16;

            //
            // _pictureBoxIncrSize
            //
            resources.ApplyResources(this._pictureBoxIncrSize, "_pictureBoxIncrSize");
            this._pictureBoxIncrSize.ImageName = "ThumbnailsIncrSize";
            this._pictureBoxIncrSize.Name = "_pictureBoxIncrSize";
            this._pictureBoxIncrSize.TabStop = false;

            //
            // _pictureBoxDecrSize
            //
            resources.ApplyResources(this._pictureBoxDecrSize, "_pictureBoxDecrSize");
            this._pictureBoxDecrSize.ImageName = "ThumbnailsDecSize";
            this._pictureBoxDecrSize.Name = "_pictureBoxDecrSize";
            this._pictureBoxDecrSize.TabStop = false;

            //
            // DockTabToolChest
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.vScrollBar);
            this.Controls.Add(this._bbPanelSlider);
            this.Controls.Add(this._toolStripMyTools);
            this.DoubleBuffered = true;
            this.Name = "DockTabToolChest";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DockTabToolChest_MouseDown);
            this.MouseEnter += new System.EventHandler(this.DockTabToolChest_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.DockTabToolChest_MouseLeave);
            this.MouseHover += new System.EventHandler(this.DockTabToolChest_MouseHover);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DockTabToolChest_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DockTabToolChest_MouseUp);
            this.Resize += new System.EventHandler(this.DockTabToolChest_Resize);
            this._contextMenuStrip.ResumeLayout(false);
            this._toolStripMyTools.ResumeLayout(false);
            this._toolStripMyTools.PerformLayout();
            this._contextMenuStripHeader.ResumeLayout(false);
            this._bbPanelSlider.ResumeLayout(false);
            this._bbPanelSlider.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bbSliderSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxIncrSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxDecrSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
