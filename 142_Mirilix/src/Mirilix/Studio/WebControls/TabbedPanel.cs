/*
 * An ASP.NET control that shows a vertical column of tabs next to a content area, where each tab
 * opens its URL in an iframe. Render first writes a stylesheet whose selectors are mostly prefixed
 * with ClientID, then a two-cell table: RenderTabs fills the left cell and RenderContent fills the
 * right. OnPreRender registers a shared client script. Clicking a tab calls that script, which
 * creates one iframe per tab the first time it is clicked, hides the previously shown one and
 * swaps the Clicked/Unclicked classes. ActiveTab sets the selected tab styling at render time and
 * the URL that the first server-rendered iframe loads.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using System.Drawing;
namespace Mirilix.Studio.WebControls
{
	[
	DefaultProperty("Text"),
	ToolboxData("<{0}:TabbedPanel runat=server></{0}:TabbedPanel>")
	]
	public class TabbedPanel : WebControl, INamingContainer
	{
		/// <summary>
		/// Created on first read by the Tabs getter, so code that goes through Tabs never sees
		/// null.
		/// </summary>
		private ListItemCollection tabs;
		/// <summary>
		/// Zero-based index into Tabs. It is not range-checked, but RenderFrame reads
		/// Tabs[ActiveTab] whenever Tabs is non-empty, so the value must then lie in 0..Count-1.
		/// </summary>
		protected int activeTab = 0;

		/// <summary>
		/// Client state is keyed by the panel's ClientID. TabbedPanels maps each tab anchor id to
		/// its lazily created iframe, and TabbedPanelActiveTab remembers the anchor that is
		/// currently shown. On the first click for a panel nothing is remembered yet, so every div
		/// under tableOuter with the Clicked class is reset to Unclicked; this clears the
		/// server-rendered selection. The new iframe's src is the anchor's href. The function
		/// returns false so the onclick handler cancels normal link navigation.
		/// </summary>
		static private readonly string script = @"<script language=""javascript"">
window.TabbedPanels = new Array();
window.TabbedPanelActiveTab = new Array();

function TabbedPanelAction(uniqueID, tabID)
{
	body = document.getElementById(uniqueID + ""C"");

	if (typeof window.TabbedPanels[uniqueID] === 'undefined')
	{
		window.TabbedPanels[uniqueID] = new Array();
		window.TabbedPanelActiveTab[uniqueID] = null;
	}

	if (window.TabbedPanelActiveTab[uniqueID] != tabID)
	{
		if (typeof window.TabbedPanels[uniqueID][tabID] === 'undefined')
		{
			var iframe = document.createElement(""iframe"");
			iframe.setAttribute(""width"", ""100%"");
			iframe.setAttribute(""height"", ""100%"");
			iframe.setAttribute(""marginwidth"", ""0"");
			iframe.setAttribute(""marginheight"", ""0"");
			iframe.setAttribute(""frameborder"", ""0"");
			iframe.setAttribute(""scrolling"", ""no"");
			iframe.setAttribute(""src"", document.getElementById(tabID).href);
			body.appendChild(iframe);
			window.TabbedPanels[uniqueID][tabID] = iframe;
		}

		if (window.TabbedPanelActiveTab[uniqueID] != null)
		{
			document.getElementById(window.TabbedPanelActiveTab[uniqueID]).parentNode.className = uniqueID + ""Unclicked"";
			window.TabbedPanels[uniqueID][window.TabbedPanelActiveTab[uniqueID]].style.display = ""none"";
		}
		else
		{
			var divs = document.getElementById(uniqueID + ""tableOuter"").getElementsByTagName(""div"");
			for (var i = 0; i < divs.length; i++)
			{
				if (divs[i].className == uniqueID + ""Clicked"") { divs[i].className = uniqueID + ""Unclicked""; }
			}
		}
		document.getElementById(tabID).parentNode.className = uniqueID + ""Clicked"";
		window.TabbedPanels[uniqueID][tabID].style.display = ""block"";
		window.TabbedPanelActiveTab[uniqueID] = tabID;
	}

	return false;
}
</script>";
		/// <summary>
		/// Lets tab items be declared as inner markup of the control tag.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		public ListItemCollection Tabs
		{
			get
			{
				if (tabs == null)
				{
					tabs = new ListItemCollection();
				}
				return tabs;
			}
		}
		public int ActiveTab
		{
			get
			{
				return activeTab;
			}
			set
			{
				activeTab = value;
			}
		}
		/// <summary>
		/// The colour and size properties below are read only by RenderStyles and the render
		/// methods. Changing them after rendering has no effect on that response.
		/// </summary>
		private Color paddingColor = Color.LightGray;
		public Color PaddingColor { get { return paddingColor; } set { paddingColor = value; } }
		private Color inactiveTabBorderColor = Color.Gray;
		public Color InactiveTabBorderColor { get { return inactiveTabBorderColor; } set { inactiveTabBorderColor = value; } }
		private Color inactiveTabColor = Color.FromArgb(240, 240, 240);
		public Color InactiveTabColor { get { return inactiveTabColor; } set { inactiveTabColor = value; } }
		/// <summary>
		/// Unit(int) creates a pixel unit, so these defaults are 18px, 4px and so on.
		/// </summary>
		private Unit paddingTopWidth = new Unit(18);
		public Unit PaddingTopWidth { get { return paddingTopWidth; } set { paddingTopWidth = value; } }
		private Unit paddingLeftWidth = new Unit(4);
		public Unit PaddingLeftWidth { get { return paddingLeftWidth; } set { paddingLeftWidth = value; } }
		private Unit paddingBottomWidth = new Unit(1);
		public Unit PaddingBottomWidth { get { return paddingBottomWidth; } set { paddingBottomWidth = value; } }
		private Unit minInnerHeight = new Unit(300);
		public Unit MinInnerHeight { get { return minInnerHeight; } set { minInnerHeight = value; } }
		private Unit tabWidth = new Unit(100);
		public Unit TabWidth { get { return tabWidth; } set { tabWidth = value; } }
		private Unit tabHeight = new Unit(28);
		public Unit TabHeight { get { return tabHeight; } set { tabHeight = value; } }
		private Unit tabOffset = new Unit(10);
		public Unit TabOffset { get { return tabOffset; } set { tabOffset = value; } }
		/// <summary>
		/// Adds a tab that has no name attribute.
		/// </summary>
		public ListItem AddTab(string Text, string Url)
		{
			return AddTab(Text, Url, null);
		}
		/// <summary>
		/// Text becomes the tab label and Url is stored as the ListItem's Value. The item is
		/// returned so the caller can change it further.
		/// </summary>
		public ListItem AddTab(string Text, string Url, string Name)
		{
			ListItem li = new ListItem(Text, Url);
			// With a null Name the row is rendered without a name attribute.
			if (Name != null) { li.Attributes.Add("name", Name); }
			Tabs.Add(li);
			return li;
		}
		protected override void OnPreRender(EventArgs e)
		{
			// The fixed type and key mean that several panels on one page register only a single
			// copy of the script.
			this.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "TabbedPanelJavaScript", script);
			base.OnPreRender(e);
		}
		private void RenderStyles(HtmlTextWriter e)
		{
			// The padding div's height is Height minus this sum. With the defaults it is 4 + 1 +
			// 18 = 23, so a 400px control gives a 377px padding div. The casts drop any fractional
			// part of the Unit values.
			int padding = 4;
			padding += (int)PaddingBottomWidth.Value;
			padding += (int)PaddingTopWidth.Value;
			e.AddAttribute(HtmlTextWriterAttribute.Type, "text/css");
			e.RenderBeginTag(HtmlTextWriterTag.Style);
			// Braces are doubled because WriteLine treats this text as a format string.
			e.WriteLine(@"#{0} .{0}tableOuter
{{
	height: {1};
}}", ClientID, Height.ToString());
			e.WriteLine("#{0}T {{ border-collapse: separate; border-spacing: 0; padding: 0; margin: 0; border: 0; width: 100%; height: 100%; }}", ClientID);
			e.WriteLine("#{0}Tab {{ border-collapse: separate; border-spacing: 0; padding: 0; margin: 0; border: 0; width: 100%; height: 100%; }}", ClientID);
			e.WriteLine("#{0}TR {{ padding: 0; margin: 0; border: 0; width: 100%; height: 100%; }}", ClientID);
			e.WriteLine("#{0}LeftCell {{ padding: 0; margin: 0; border: 0; vertical-align: top; width: {1}; height: 100%; }}", ClientID, tabWidth);
			e.WriteLine("#{0}RightCell {{ padding: 0; margin: 0; border: 0; vertical-align: top; width: auto; height: 100%; }}", ClientID);
			e.WriteLine("#{0}C {{ position: relative; width: 100%; height: 100%; margin: 0; }}", ClientID);
			e.WriteLine("#{0}paddingTop {{ padding: 0; margin: 0; border: 0; height: {1}; background-color: {2}; }}", ClientID, PaddingTopWidth.ToString(), ColorTranslator.ToHtml(PaddingColor));
			// Only Height.Value is used here, so the result is always written as a pixel Unit,
			// whatever unit Height was given in.
			e.WriteLine("#{0}padding {{ padding: 0; margin: 0; border: 0; height: {1}; background-color: {2}; text-align: center; }}", ClientID, new Unit(Height.Value - padding), ColorTranslator.ToHtml(PaddingColor));
			e.WriteLine("#{0}paddingLeft {{ margin: 0 auto; text-align: left; padding: 0 {1}; height: 100%; }}", ClientID, PaddingLeftWidth.ToString());
			e.WriteLine("#{0}paddingBottom {{ padding: 0; margin: 0; border: 0; height: {1}; background-color: {2}; }}", ClientID, PaddingBottomWidth.ToString(), ColorTranslator.ToHtml(PaddingColor));
			e.WriteLine("table.{0}tableOuter {{ border-collapse: separate; border-spacing: 0; margin: 0; padding: 0; border: 0; width: 100%; height: 100%; }}", ClientID);
			// Tab cells are shifted down by TabOffset through relative positioning.
			e.WriteLine("table.{0}tableOuter td {{ position: relative; top: {1}; left: {2}; width: {3}; padding-left: 5px; font: {4}; }}", ClientID, tabOffset.ToString(), "0", tabWidth.ToString(), "bold 10pt Arial");
			e.WriteLine("div.{0}Unclicked {{ background-color: {1}; padding-left: 5px; height: {2}; }}", ClientID, ColorTranslator.ToHtml(inactiveTabColor), tabHeight.ToString());
			// The selected tab's line-height is TabHeight minus 4 pixels; the default 28 gives
			// "24px".
			e.WriteLine("div.{0}Clicked {{ background-color: {1}; padding-left: 15px; height: {2}; line-height: {2}; vertical-align: middle; font-weight: bold; }}", ClientID, ColorTranslator.ToHtml(paddingColor), string.Format("{0}px", tabHeight.Value - 4));
			e.WriteLine("div.{0}Unclicked a {{ background-color: {1}; padding-left: 15px; height: {2}; line-height: {2}; vertical-align: middle; }}", ClientID, ColorTranslator.ToHtml(inactiveTabColor), tabHeight.ToString());
			e.WriteLine("div.{0}Unclicked a:hover {{ background-color: {1}; padding-left: 15px; height: {2}; line-height: {2}; vertical-align: middle; }}", ClientID, ColorTranslator.ToHtml(inactiveTabColor), tabHeight.ToString());
			e.WriteLine("div.{0}Unclicked a:visited {{ background-color: {1}; padding-left: 15px; }}", ClientID, ColorTranslator.ToHtml(inactiveTabColor));
			e.WriteLine("a.{0}Clicked {{ color: black; }}", ClientID);
			e.WriteLine("a.{0}Unclicked {{ color: black; }}", ClientID);
			e.WriteLine("#{0}tableOuter a {{ color: black; text-decoration: none; }}", ClientID);
			e.WriteLine("#{0}paddingLeft iframe {{ background-color: {1}; }}", ClientID, ColorTranslator.ToHtml(paddingColor));
			// These rules style the b elements that draw 1px strips above and below tabs and
			// content. They are not prefixed with ClientID. The tableC-suffixed variants apply to
			// the content area.
			e.WriteLine("b.tabCell, b.tabDivShadow {display: block; background: transparent}");
			e.WriteLine("b.tabDiv, b.tabDivShadowLeft {{ display: block; visibility: visible; height: 1px; overflow: hidden; font-size: 1px; background: {0}; }}", ColorTranslator.ToHtml(paddingColor));
			e.WriteLine("b.tabDiv {margin: 0 0 0 5px}");
			e.WriteLine("b.tabDivShadowLeft {margin: 0 0 0 2px; height: 2px; font-size: 1px}");
			e.WriteLine("b.tabCelltableC, b.tabDivShadowtableC {display: block; background: transparent}");
			e.WriteLine("b.tabDivtableC, b.tabDivShadowLefttableC {{ display: block; visibility: visible; height: 1px; overflow: hidden; font-size: 1px; background: {0}; }}", ColorTranslator.ToHtml(paddingColor));
			e.WriteLine("b.tabDivtableC {margin: 0 1px 0 1px}");
			e.WriteLine("b.tabDivShadowLefttableC {margin: 0 1px 0 1px; height: 1px; font-size: 1px}");
			e.RenderEndTag();
		}
		/// <summary>
		/// Element ids use ClientID plus a fixed suffix so that they match the stylesheet
		/// selectors. The six RenderEndTag calls close the content div, right cell, row, tbody,
		/// table and outer div, in that order.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			RenderStyles(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}T", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}Tab", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}TR", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}LeftCell", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			if (Tabs != null) { RenderTabs(writer); }
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}RightCell", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}C", ClientID));
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			RenderContent(writer);
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		/// <summary>
		/// The table gets ClientID+"tableOuter" as both class and id: the class is used by the CSS
		/// and the id is what the script searches. Items with empty text are skipped, but the loop
		/// index still names the anchors, so items 0 and 2 produce ids T0 and T2 with no T1.
		/// </summary>
		private void RenderTabs(HtmlTextWriter e)
		{
			e.AddAttribute(HtmlTextWriterAttribute.Class, this.ClientID + "tableOuter");
			e.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "tableOuter");
			e.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			e.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			e.RenderBeginTag(HtmlTextWriterTag.Table);

			for (int i = 0, l = Tabs.Count; i < l; i++)
			{
				ListItem item = Tabs[i];
				if (!string.IsNullOrEmpty(item.Text))
				{
					string name = item.Attributes["name"];
					if (name != null)
					{
						// AddAttribute applies to the next begun tag, which here is the row.
						e.AddAttribute(HtmlTextWriterAttribute.Name, name);
					}
					e.RenderBeginTag(HtmlTextWriterTag.Tr);
					e.RenderBeginTag(HtmlTextWriterTag.Td);

					// The top strip is visible only for the active tab.
					RenderTabTop(e, i);

					// The script later swaps this class through the anchor's parentNode.
					e.AddAttribute(HtmlTextWriterAttribute.Class, this.ClientID + (i == ActiveTab ? "Clicked" : "Unclicked"));
					e.RenderBeginTag(HtmlTextWriterTag.Div);
					e.AddAttribute(HtmlTextWriterAttribute.Href, this.ResolveUrl(item.Value));
					// The handler's return value cancels the href navigation, and the script loads
					// the same href in an iframe instead.
					e.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format("return TabbedPanelAction('{0}', '{1}')", ClientID, ClientID + "T" + i));
					e.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "T" + i);
					// The anchor itself always gets the Clicked class, which only sets black text.
					e.AddAttribute(HtmlTextWriterAttribute.Class, this.ClientID + "Clicked");
					e.RenderBeginTag(HtmlTextWriterTag.A);
					e.Write(item.Text);
					e.RenderEndTag();
					e.RenderEndTag();

					RenderTabBottom(e, i);

					e.RenderEndTag();

					e.RenderEndTag();

				}
			}
			e.RenderEndTag();
		}
		/// <summary>
		/// Index 0 is passed to RenderTop and RenderBottom here, so the content area's top and
		/// bottom strips are shown only when ActiveTab is 0.
		/// </summary>
		private void RenderContent(HtmlTextWriter e)
		{
			RenderTop(e, 0, "tableC");

			e.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}paddingTop", ClientID));
			e.RenderBeginTag(HtmlTextWriterTag.Div);
			e.RenderEndTag();

			e.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}padding", ClientID));
			e.RenderBeginTag(HtmlTextWriterTag.Div);
			e.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}paddingLeft", ClientID));
			e.RenderBeginTag(HtmlTextWriterTag.Div);
			// Two frames are written, each with display:none.
			RenderFrame(e, 0);
			RenderFrame(e, 1);
			e.RenderEndTag();
			e.RenderEndTag();

			e.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}paddingBottom", ClientID));
			e.RenderBeginTag(HtmlTextWriterTag.Div);
			e.RenderEndTag();

			RenderBottom(e, 0, "tableC");
		}
		/// <summary>
		/// The id is ClientID plus the index and the name is UniqueID plus the index. Frame 0 loads
		/// the active tab's URL and frame 1 loads about:blank. When there are no tabs, src is
		/// omitted. The index also becomes the scrolling value, "0" or "1".
		/// </summary>
		private void RenderFrame(HtmlTextWriter e, int index)
		{
			e.AddAttribute(HtmlTextWriterAttribute.Id, string.Format("{0}{1}", ClientID, index));
			e.AddAttribute(HtmlTextWriterAttribute.Name, string.Format("{0}{1}", UniqueID, index));
			e.AddStyleAttribute("display", "none");
			if (Tabs != null && Tabs.Count > 0) {
				// A "~/" path is resolved to an application-rooted URL here.
				string iframeSrc = (index == 0 ? this.Page.ResolveUrl(Tabs[ActiveTab].Value) : "about:blank");
				e.AddAttribute(HtmlTextWriterAttribute.Src, iframeSrc);
			}
			e.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
			e.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
			e.AddAttribute("marginwidth", "0");
			e.AddAttribute("marginheight", "0");
			e.AddAttribute("marginleft", "0");
			e.AddAttribute("leftmargin", "0");
			e.AddAttribute("frameborder", "0");
			e.AddAttribute("scrolling", string.Format("{0}", index));
			e.RenderBeginTag(HtmlTextWriterTag.Iframe);
			e.RenderEndTag();
		}
		private void RenderTabTop(HtmlTextWriter e, int index)
		{
			RenderTop(e, index, string.Empty);
		}
		/// <summary>
		/// The wrapper div is hidden unless index equals ActiveTab. The suffix picks the tab-strip
		/// or the content-strip class set.
		/// </summary>
		private void RenderTop(HtmlTextWriter e, int index, String suffix)
		{
			if (index != ActiveTab) { e.AddAttribute(HtmlTextWriterAttribute.Style, "display:none;"); }
			e.RenderBeginTag(HtmlTextWriterTag.Div);

			e.AddAttribute(HtmlTextWriterAttribute.Class, "tabCell" + suffix);
			e.RenderBeginTag(HtmlTextWriterTag.B);

			e.AddAttribute(HtmlTextWriterAttribute.Class, "tabDiv" + suffix);
			e.RenderBeginTag(HtmlTextWriterTag.B);
			e.RenderEndTag();

			e.AddAttribute(HtmlTextWriterAttribute.Class, "tabDivShadowLeft" + suffix);
			e.RenderBeginTag(HtmlTextWriterTag.B);
			e.RenderEndTag();

			e.RenderEndTag();
			e.RenderEndTag();
		}
		/// <summary>
		/// Writes the same strips as RenderTop but in reverse order, shadow first then the main
		/// strip, so that the bottom edge mirrors the top.
		/// </summary>
		private void RenderBottom(HtmlTextWriter e, int index, String suffix)
		{
			if (index != ActiveTab) { e.AddAttribute(HtmlTextWriterAttribute.Style, "display:none;"); }
			e.RenderBeginTag(HtmlTextWriterTag.Div);
			e.AddAttribute(HtmlTextWriterAttribute.Class, "tabDivShadow" + suffix);
			e.RenderBeginTag(HtmlTextWriterTag.B);
			e.AddAttribute(HtmlTextWriterAttribute.Class, "tabDivShadowLeft" + suffix);
			e.RenderBeginTag(HtmlTextWriterTag.B);
			e.RenderEndTag();
			e.AddAttribute(HtmlTextWriterAttribute.Class, "tabDiv" + suffix);
			e.RenderBeginTag(HtmlTextWriterTag.B);
			e.RenderEndTag();
			e.RenderEndTag();
			e.RenderEndTag();
		}
		private void RenderTabBottom(HtmlTextWriter e, int index)
		{
			RenderBottom(e, index, string.Empty);
		}
	}
}
