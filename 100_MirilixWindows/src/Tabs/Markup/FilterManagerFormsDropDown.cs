/*
 * Embeds a WPF FilterManagerView in a WinForms ToolStripDropDown by putting it in an ElementHost
 * wrapped by a ToolStripControlHost. The view's Loaded and ListSizeChanged events both run
 * ResizeControl. ResizeControl sets the view's Height from either the prompt grid or the summed
 * heights of its panels and list content, and turns scrollbars on or off to match. If the dropdown
 * closes while the prompt panel is showing, one of the prompt buttons' commands is executed.
 */
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
namespace Mirilix.Windows.Tabs.Markup
{
  public class FilterManagerFormsDropDown : ToolStripDropDown
  {
    private const int DROPDOWN_BORDER_WIDTH = 2;
    private ElementHost _host;
    private ToolStripControlHost _toolstripHost;
    private FilterManagerView _filterManageView;
    private IContainer components;

    public FilterManagerFormsDropDown(object pDataContext)
    {
      this._filterManageView = new FilterManagerView();
      this._filterManageView.DataContext = pDataContext;
      this._filterManageView.Loaded += new RoutedEventHandler(this.SaveFiltersPanel_Loaded);
      this._filterManageView.ListSizeChanged += new EventHandler(this.SaveFiltersPanel_ListSizeChanged);
      this._host = new ElementHost();
      this._host.Child = (UIElement) this._filterManageView;
      this._host.Dock = DockStyle.Fill;
      this._host.AutoSize = true;
      // Two pixels scaled for high DPI; used as the host's margin, it leaves a strip of the
      // dropdown's BackColor around the WPF content.
      int pLength = FormsUtil.ScaleUIHiRes(2);
      this._toolstripHost = new ToolStripControlHost((System.Windows.Forms.Control) this._host);
      this._toolstripHost.Padding = Padding.Empty;
      this._toolstripHost.Margin = new Padding(pLength);
      this._toolstripHost.AutoSize = true;
      this.Items.Add((ToolStripItem) this._toolstripHost);
      this.BackColor = BBTheme.Theme.OrangeColor;
      this.Padding = Padding.Empty;
      this.Margin = Padding.Empty;
      this.Closed += new ToolStripDropDownClosedEventHandler(this.FilterManagerFormsDropDown_Closed);
    }

    private void FilterManagerFormsDropDown_Closed(
      object sender,
      ToolStripDropDownClosedEventArgs e)
    {
      // Closing with the prompt open runs PromptButton2's command when that button is visible,
      // otherwise PromptButton1's, each with a null parameter.
      if (this._filterManageView.PromptPanel.Visibility != Visibility.Visible)
        return;
      if (this._filterManageView.PromptButton2.Visibility == Visibility.Visible)
        this._filterManageView.PromptButton2.Command.Execute((object) null);
      else
        this._filterManageView.PromptButton1.Command.Execute((object) null);
    }

    private void SaveFiltersPanel_Loaded(object sender, RoutedEventArgs e) => this.ResizeControl();

    private void SaveFiltersPanel_ListSizeChanged(object sender, EventArgs e)
    {
      this.ResizeControl();
    }

    private void ResizeControl()
    {
      // Does nothing until the view has a laid-out height, so calls that arrive before layout are
      // ignored.
      if (this._filterManageView.ActualHeight <= 0.0)
        return;
      if (this._filterManageView.PromptPanel.Visibility == Visibility.Visible)
      {
        // Forces a layout pass so that the prompt grid's DesiredSize reflects its current content.
        this._filterManageView.UpdateLayout();
        double val2 = this._filterManageView.PromptGrid.DesiredSize.Height + this._filterManageView.PromptGrid.Margin.Top + this._filterManageView.PromptGrid.Margin.Bottom;
        if (!double.IsNaN(this._filterManageView.Height))
        {
          // With an explicit Height the view only grows: a 130 prompt in a 150 view returns
          // unchanged. The prompt scrollbar is hidden only when the new height is within
          // MaxHeight.
          if (val2 <= this._filterManageView.Height)
            return;
          this._filterManageView.Height = val2;
          if (val2 > this._filterManageView.MaxHeight)
            return;
          this._filterManageView.SetVerticalScrollbarVisibility(false, (DependencyObject) this._filterManageView.PromptScrollViewer);
        }
        else
        {
          this._filterManageView.Height = val2;
          if (val2 > this._filterManageView.MaxHeight)
            return;
          this._filterManageView.SetVerticalScrollbarVisibility(false, (DependencyObject) this._filterManageView.PromptScrollViewer);
        }
      }
      else
      {
        ScrollViewer scrollViewer = this._filterManageView.GetScrollViewer();
        // The list scrollbar is shown before measuring and is hidden again below only if
        // everything fits.
        this._filterManageView.SetVerticalScrollbarVisibility(true);
        this._filterManageView.UpdateLayout();
        double val2 = this._filterManageView.labelFilterSet.ActualHeight + this._filterManageView.labelFilterSet.Margin.Top + this._filterManageView.labelFilterSet.Margin.Bottom + 2.0;
        // Label height plus its margins plus 2, dropped to zero when there are no saved filters.
        if (this._filterManageView.listBoxSavedFilters.Items.Count == 0)
          val2 = 0.0;
        // ExtentHeight is the list's full content height, not just its visible part. Example:
        // clear panel 30, label 30, save panel 40 and extent 100.4 give Round(200.4) = 200; with
        // MaxHeight 300 the scrollbar is hidden and Height becomes 200.
        double val1 = Math.Round(this._filterManageView.ClearAllPanel.ActualHeight + val2 + this._filterManageView.SavePanel.ActualHeight + scrollViewer.ExtentHeight);
        if (!double.IsNaN(this._filterManageView.MaxHeight) && val1 <= this._filterManageView.MaxHeight)
          this._filterManageView.SetVerticalScrollbarVisibility(false);
        this._filterManageView.Height = val1;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() => this.components = (IContainer) new Container();
  }
}
