#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Spaces;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Spaces;

#endregion

namespace Mirilix.Windows.Support.RoomExtraction;

using PDF = DradeZa;
using Redline = Mirilix.Framework.Redline;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

/// <summary>
///     Factory for 'Space' items in the Room Extraction tool
/// </summary>
[CLSCompliant(false)]
internal class SpaceFactory : RexOutputFactory
{
    /// <summary>
    ///     TextBox for the name of the spaces to be created
    /// </summary>
    private BBTextBox _ctrlName;

    /// <summary>
    ///     Opacity override for the spaces to be created
    /// </summary>
    private BBNumericUpDown _ctrlOpacity;

    /// <summary>
    ///     The last non-transparent Color chosen by the user for the spaces to be created
    /// </summary>
    private Color _currentColor;

    /// <summary>
    ///     Color override for the spaces to be created
    /// </summary>
    private BBColorPickerButton _ctrlColor;

    public SpaceFactory(RoomExtractionManager mgr, ToolStripDropDownItem it)
        : base(mgr, RexOutputType.Space, it, CoreLoc.Translated.StrLineCompSpace)
    {
        Initialize();
    }

    /// <summary>
    ///     Updates the UI controls to properly reflect their resepective variable values
    /// </summary>
    public override void RefreshDropDown()
    {
        // Only the remembered colour is pushed to the button here; name and opacity live in their
        // controls and need no resync.
        _ctrlColor.BackColor = _currentColor;
        // Transparent is refused so the spaces always get a visible colour.
        _ctrlColor.AllowTransparent = false;
    }

    /// <summary>
    ///     Constructs the drop-down UI elements and defines default settings
    /// </summary>
    public override void Initialize()
    {
        BuildToolStripDropDown();
        CurrentName = CoreLoc.Translated.StrLineCompSpace;
        CurrentColor = BBTheme.Theme.MirilixBlueColor;
        CurrentOpacity = 0.10f;
    }

    /// <summary>
    ///     The name of the spaces to be created
    /// </summary>
    public string CurrentName
    {
        get => _ctrlName.Text;
        set => _ctrlName.Text = value;
    }

    /// <summary>
    ///     Color override for the spaces to be created
    /// </summary>
    public Color CurrentColor
    {
        get => _currentColor;
        set
        {
            _currentColor = value;
            _ctrlColor.BackColor = value;
        }
    }

    /// <summary>
    ///     Opacity override for the spaces to be created
    /// </summary>
    public float CurrentOpacity
    {
        // The control holds whole percent from 1 to 100, so it is divided down to a 0..1 fraction
        // here.
        get => (float)_ctrlOpacity.Value / 100f;
        // Fraction in, percent out: 0.10 becomes 10. Values that round below 1 or above 100 fall
        // outside the control's Minimum and Maximum.
        set => _ctrlOpacity.Value = (int)Math.Round(value * 100);
    }


    /// <summary>
    ///     Checks to see if we can add spaces to the custom toolchest item
    /// </summary>
    protected override bool IsValidToolChestItemAux(ToolChestItem item)
    {
        // Spaces are never offered as custom tool chest items.
        return false;
    }

    /// <summary>
    ///     Spaces have no default tool strip item
    /// </summary>
    public override ToolStripItem CreateDefaults()
    {
        return null;
    }

    /// <summary>
    ///     Item clicks need no handling for spaces
    /// </summary>
    public override void HandleItemClick(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Sets the tab color on the special separator
    /// </summary>
    /// <param name="e">The event args.</param>
    [CLSCompliant(false)]
    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
        e.ToolStrip.BackColor = BBTheme.Theme.UIBackgroundColor;
        base.OnRenderToolStripBackground(e);
    }

    #region Drop Down

    /// <summary>
    ///     Builds the drop down for the space factory option
    /// </summary>
    public override void BuildToolStripDropDown()
    {
        // The panel must exist before the three controls, since each is placed into a fixed cell
        // of it.
        var panel = CreateSpaceSettingsDropDown(_item);
        _ctrlName = CreateSpaceNameCtrl(panel);
        _ctrlOpacity = CreateOpacityCtrl(panel);
        _ctrlColor = CreateColorCtrl(panel);
        // This factory acts as the drop-down renderer so that OnRenderToolStripBackground sets the
        // theme background.
        _item.DropDown.Renderer = this;
    }

    /// <param name="tsi">The ToolStripdropDownItem that the tableLayout is going into</param>
    /// <returns>TableLayoutPanel that contains all the necessary RexLine items</returns>
    private TableLayoutPanel CreateSpaceSettingsDropDown(
        ToolStripDropDownItem tsi)
    {
        var drop = new ToolStripDropDown
        {
            Renderer = new NorraReltripRenderer(BBTheme.Theme)
        };

        drop.BackColor = BBTheme.Theme.UIBackgroundColor;
        drop.LayoutStyle = ToolStripLayoutStyle.StackWithOverflow;

        var panel = new TableLayoutPanel();
        panel.BackColor = BBTheme.Theme.UIBackgroundColor;
        panel.RowStyles.Add(new RowStyle());

        // There are four columns: label, name, opacity and colour, with widths set below.
        for (var i = 0; i < 4; i++)
        {
            panel.ColumnStyles.Add(new ColumnStyle());
        }

        panel.RowStyles[0].SizeType = SizeType.Absolute;
        panel.RowStyles[0].Height = 35;

        panel.ColumnStyles[0].SizeType = SizeType.Absolute;
        panel.ColumnStyles[0].Width = 50;
        panel.ColumnStyles[1].SizeType = SizeType.Absolute;
        panel.ColumnStyles[1].Width = 100;
        panel.ColumnStyles[2].SizeType = SizeType.Absolute;
        panel.ColumnStyles[2].Width = 45;
        panel.ColumnStyles[3].SizeType = SizeType.Absolute;
        panel.ColumnStyles[3].Width = 35;

        var label = new ToolStripControlHost(panel);
        drop.Items.Add(label);

        tsi.DropDown = drop;
        return panel;
    }
    
    private BBTextBox CreateSpaceNameCtrl(TableLayoutPanel panel)
    {
        var names = new BBLabel();
        names.Text = CoreLoc.Translated.StrNameColon;
        names.Dock = DockStyle.Fill;
        names.TextAlign = ContentAlignment.MiddleLeft;
        
        panel.Controls.Add(names, 0, 0);


        var spaceName = new BBTextBox();
        spaceName.Text = CoreLoc.Translated.StrDynamicFillSpace;
        spaceName.Name = "SpaceName";
        spaceName.BackColor = BBTheme.LightTheme.UIBackgroundColor;
        spaceName.AutoSize = true;
        spaceName.Dock = DockStyle.Fill;
        // Clicking a control in the drop-down also adds this output type to the extraction.
        spaceName.Click += (sender, e) => { _rex.AddOutputType(_type); };

        panel.Controls.Add(spaceName, 1, 0);
        
        return spaceName;
    }

    private BBNumericUpDown CreateOpacityCtrl(TableLayoutPanel panel)
    {
        var spaceOpacity = new BBNumericUpDown();
        spaceOpacity.Maximum = 100;
        spaceOpacity.Minimum = 1;
        spaceOpacity.BackColor = BBTheme.LightTheme.UIBackgroundColor;
        spaceOpacity.Dock = DockStyle.Fill;
        spaceOpacity.Name = "SpaceOpacity";
        spaceOpacity.Click += (sender, e) => { _rex.AddOutputType(_type); };

        panel.Controls.Add(spaceOpacity, 2, 0);
        
        return spaceOpacity;
    }

    private BBColorPickerButton CreateColorCtrl(TableLayoutPanel panel)
    {
        var buttonSpace = new BBColorPickerButton();
        buttonSpace.Name = "SpaceColorButton";
        buttonSpace.Dock = DockStyle.Fill;
        buttonSpace.AllowTransparent = false;
        // The picker writes straight to the field, which keeps _currentColor in step with the
        // button without going back through the CurrentColor setter.
        buttonSpace.SelectedColorChanged += (Color color) => { _currentColor = color; };

        panel.Controls.Add(buttonSpace, 3, 0);
        
        return buttonSpace;
        
    }
    
    #endregion

    /// <summary>
    ///     Constructs Spaces from the given set of paths.
    ///     Attempts to add Spaces in an Undo-safe way.
    /// </summary>
    /// <param name="rooms">The given set of paths.</param>
    /// <returns>An error string if any Space could not be created. Null otherwise.</returns>
    public override string Create(List<List<PolyPointItem>> rooms)
    {
        var dc = Redline.Core.ActiveDocumentContext;
        var dp = dc.ActivePage;
        var badCount = 0;
        foreach (var room in rooms)
        {
            // The same name, opacity and colour are read once per room and applied to every space
            // created in this run.
            if (!CreateSpace(dc, CurrentName, CurrentOpacity, CurrentColor.ToBBColor(), room))
            {
                badCount++;
            }
        }

        ((IRefreshView)Redline.Core).DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.Document);
        // For example, with 5 rooms of which 2 are rejected, the message reports 2. When every
        // room succeeds, the method returns null.
        return badCount > 0
            ? string.Format(CoreLoc.Translated.StrErrBadRexSpaces, badCount)
            : null;
    }

    /// <summary>
    ///     Checks if two Spaces have intersecting perimeters.
    ///     Two Spaces can intersect other spaces without their perimeters intersecting.
    ///     Spaces are allowed to intersect each other even if they are siblings.
    /// </summary>
    /// <param name="space1">The first Space to be tested.</param>
    /// <param name="space2">The second Space to be tested.</param>
    /// <returns>True, if the Spaces have intersecting perimeters.</returns>
    private static bool HaveIntersectingPerimeters(Space space1, Space space2)
    {
        if (!space1.IntersectsWithSpace(space2, 0, 0))
        {
            return false;
        }

        // A space wholly inside or wholly around the other is a parent/child relation rather than
        // a crossing border, so it is not counted as an intersection.
        if (space1.InsideOfSpace(space2, 0, 0) || space1.EnclosesSpace(space2, 0, 0))
        {
            // If any points are inside, they are not parent/child.
            // Any point on top of one of the other space's points guarantees a parent/child.
            return false;
        }

        // Overlap with neither side containing the other means the borders cross.
        return true;
    }

    /// <summary>
    ///     Constructs a space from the given set of points as its perimeter.
    /// </summary>
    /// <param name="dc">The document context currently operated in.</param>
    /// <param name="name">Name of the space.</param>
    /// <param name="opacity">Opacity override of the space.</param>
    /// <param name="color">Color override of the space.</param>
    /// <param name="room">List of points constituting the new space.</param>
    /// <returns>True if space could be created without intersecting with existing spaces.</returns>
    private bool CreateSpace(
        DocumentContext dc,
        string name,
        float opacity,
        BBColor color,
        List<PolyPointItem> room)
    {
        DocumentCanvas view = Redline.Core.ActiveDocumentCanvas;
        PDF.Page p = dc?.ActivePage;
        Document doc = p?.Document;

        // A missing context, page or document counts as a failed room rather than throwing.
        if (dc == null || p == null || doc == null)
        {
            return false;
        }

        // Build Space Heirarchy
        Space parent = AddSpace.FindParent(view, room);
        // The candidate siblings are captured before the new space is added, so the new space
        // never tests against itself.
        var siblings = parent == null
            ? p.Spaces.ToList()
            : parent.ToList();

        // The space is attached to the page or parent first so its geometry can be tested; a
        // rejected one is removed with DeleteSpace below.
        var space = parent == null
            ? p.AddSpace(null, false)
            : parent.AddSpace();

        // this has to happen for the space to rebuild correctly
        space.Title = name;
        space.Opacity = opacity;
        space.Color = color;
        // Path is set last, after title, opacity and colour, as the existing comment requires for
        // a correct rebuild.
        space.Path = room;

        // Check if the new space is allowed before re-building
        if (siblings.FirstOrDefault(sibling => HaveIntersectingPerimeters(space, sibling)) != null
            || (parent != null && HaveIntersectingPerimeters(space, parent)))
        {
            p.DeleteSpace(space);
            return false;
        }

        // The rebuild happens only after the space has passed the crossing checks.
        space.Rebuild();

        // Check if the new space encompasses any siblings and reparent accordingly
        List<Space> encompassedSpaces = siblings.Where(sibling => sibling.InsideOfSpace(space, 0, 0)).ToList();
        if (encompassedSpaces.Any())
        {
            p.ReparentSpaces(encompassedSpaces, space);
            // The space is rebuilt again because its children changed after the first rebuild.
            space.Rebuild();
        }

        return true;
    }
}
