/*
 * Holds the state and teardown of Redline, a partial WinForms UserControl that also implements
 * IRedlineControl. Every part of the class shares these fields: designer-style interface parts (a
 * tool strip container, a menu strip, a status strip, three context menus, open and save dialogs,
 * a dock container, and many menu items, separators and status labels), a group of handler
 * objects, a set of manager references, the current document and a list of annotations. Two fields
 * are static, so they are shared by every Redline on the process rather than held per control. The
 * only behaviour here is Dispose, which releases the components container and then always hands
 * off to UserControl's own disposal.
 */
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Redline.Dialogs.DocumentSecurity;
using Mirilix.Redline.Dialogs.PagesManagement.CompareDocuments;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs.PropertyPanels.Hatch;
using Mirilix.Redline.DockTabs.PropertyPanels.Redaction;
using Mirilix.Redline.JavaScript;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.AutoComplete;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Redline.Support.DialogShowAgain;
using Mirilix.Redline.Support.PageMan;
using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.Support.Recents;
using Mirilix.Redline.Support.Security;
using Mirilix.Redline.Support.SpellCheck;
using Mirilix.Redline.Support.Templates;
using Mirilix.Redline.Support.Toolbar;
using Mirilix.Redline.Support.Undo;
using Mirilix.Redline.Support.Units;
using Mirilix.Redline.Support.Web;
using Mirilix.Redline.View.Input;
using Mirilix.Registration;
using Mirilix.Utilities.GUI.Support.ColorUtil;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Redline
{
	public partial class Redline : UserControl, IRedlineControl
	{
		/// <summary>
		/// Container for non-visual components; Dispose below releases everything added to it, and
		/// it may be null if nothing was ever created into it, which is why Dispose checks it
		/// first.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// Internal rather than private, so types elsewhere in the assembly can reach this
		/// container, the menu strip and the status strip directly, not only code of this class.
		/// </summary>
		internal ToolStripContainer toolStripContainer;
		internal MenuStrip menuStrip;
		internal MirilixStatusStrip statusStrip;
		/// <summary>
		/// Menu items and separators are fields so any member of the class can reach them by name
		/// after construction; the ones marked internal, such as toolStripMenuItem10 and
		/// toolStripMenuItem11 below, can also be read or changed by other types in the same
		/// assembly, so renaming or making them private can break callers outside this class.
		/// </summary>
		private ToolStripMenuItem toolStripMenuItem1;
		private ToolStripMenuItem toolStripMenuItem2;
		private ToolStripMenuItem toolStripMenuItem3;
		private ToolStripMenuItem toolStripMenuItem4;
		private ToolStripMenuItem toolStripMenuItem5;
		private ToolStripMenuItem toolStripMenuItem6;
		private ToolStripMenuItem toolStripMenuItem7;
		private ToolStripMenuItem toolStripMenuItem8;
		private ToolStripMenuItem toolStripMenuItem9;
		/// <summary>
		/// A ContextMenuStrip is a component rather than a child control, so it is not released
		/// through the control tree; it is only disposed here if it was added to the components
		/// container.
		/// </summary>
		internal ContextMenuStrip contextMenuStrip1;
		internal ToolStripMenuItem toolStripMenuItem10;
		internal ToolStripMenuItem toolStripMenuItem11;
		/// <summary>
		/// As a field, one OpenFileDialog object can serve many ShowDialog calls, and properties
		/// such as FileName and Filter keep whatever value they were last given until changed
		/// again; the same holds for the SaveFileDialog further down.
		/// </summary>
		private OpenFileDialog openFileDialog;
		private ToolStripMenuItem toolStripMenuItem12;
		private ToolStripMenuItem toolStripMenuItem13;
		private ToolStripMenuItem toolStripMenuItem14;
		private ToolStripMenuItem toolStripMenuItem15;
		private ToolStripMenuItem toolStripMenuItem16;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem toolStripMenuItem17;
		private ToolStripMenuItem toolStripMenuItem18;
		private ToolStripMenuItem toolStripMenuItem19;
		private ToolStripMenuItem toolStripMenuItem20;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem toolStripMenuItem21;
		internal ContextMenuStrip contextMenuStrip2;
		private ToolStripMenuItem toolStripMenuItem22;
		private ToolStripMenuItem toolStripMenuItem23;
		private ToolStripMenuItem toolStripMenuItem24;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem toolStripMenuItem25;
		private ToolStripMenuItem toolStripMenuItem26;
		private ToolStripMenuItem toolStripMenuItem27;
		private ToolStripMenuItem toolStripMenuItem28;
		private ToolStripMenuItem toolStripMenuItem29;
		private ToolStripMenuItem toolStripMenuItem30;
		private ToolStripMenuItem toolStripMenuItem31;
		private ToolStripMenuItem toolStripMenuItem32;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem toolStripMenuItem33;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem toolStripMenuItem34;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripMenuItem toolStripMenuItem35;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripMenuItem toolStripMenuItem36;
		private ToolStripMenuItem toolStripMenuItem37;
		private ToolStripMenuItem toolStripMenuItem38;
		private ToolStripSeparator toolStripSeparator11;
		private ToolStripMenuItem toolStripMenuItem39;
		private ToolStripMenuItem toolStripMenuItem40;
		private ToolStripMenuItem toolStripMenuItem41;
		private ToolStripMenuItem toolStripMenuItem42;
		private ToolStripSeparator toolStripSeparator12;
		private ToolStripMenuItem toolStripMenuItem43;
		private ToolStripSeparator toolStripSeparator13;
		private ToolStripMenuItem toolStripMenuItem44;
		private ToolStripMenuItem toolStripMenuItem45;
		private ToolStripSeparator toolStripSeparator14;
		private ToolStripMenuItem toolStripMenuItem46;
		private ToolStripMenuItem toolStripMenuItem47;
		private ToolStripMenuItem toolStripMenuItem48;
		private ToolStripMenuItem toolStripMenuItem49;
		private ToolStripMenuItem toolStripMenuItem50;
		private ToolStripMenuItem toolStripMenuItem51;
		private ToolStripMenuItem toolStripMenuItem52;
		private ToolStripMenuItem toolStripMenuItem53;
		private ToolStripMenuItem toolStripMenuItem54;
		private ToolStripSeparator toolStripSeparator15;
		private ToolStripMenuItem toolStripMenuItem55;
		private ToolStripMenuItem toolStripMenuItem56;
		private ToolStripMenuItem toolStripMenuItem57;
		private ToolStripMenuItem toolStripMenuItem58;
		private ToolStripMenuItem toolStripMenuItem59;
		private ToolStripSeparator toolStripSeparator16;
		private ToolStripMenuItem toolStripMenuItem60;
		private ToolStripMenuItem toolStripMenuItem61;
		private ToolStripSeparator toolStripSeparator17;
		private ToolStripMenuItem toolStripMenuItem62;
		private ToolStripMenuItem toolStripMenuItem63;
		private ToolStripSeparator toolStripSeparator18;
		private ToolStripMenuItem toolStripMenuItem64;
		private ToolStripMenuItem toolStripMenuItem65;
		private ToolStripMenuItem toolStripMenuItem66;
		/// <summary>
		/// Status labels belong to the status strip's item collection and are disposed along with
		/// that strip rather than on their own.
		/// </summary>
		private ToolStripStatusLabel toolStripStatusLabel1;
		private ToolStripStatusLabel toolStripStatusLabel2;
		private SaveFileDialog saveFileDialog;
		/// <summary>
		/// The dock container is a control; if it is a child of this UserControl, base.Dispose
		/// releases it with the other child controls.
		/// </summary>
		private DockContainer dockContainer;
		private ToolStripMenuItem toolStripMenuItem67;
		private ToolStripMenuItem toolStripMenuItem68;
		private ToolStripMenuItem toolStripMenuItem69;
		private ToolStripMenuItem toolStripMenuItem70;
		private ToolStripMenuItem toolStripMenuItem71;
		private ToolStripMenuItem toolStripMenuItem72;
		private ToolStripMenuItem toolStripMenuItem73;
		private ToolStripMenuItem toolStripMenuItem74;
		private ToolStripMenuItem toolStripMenuItem75;
		internal ToolStripMenuItem toolStripMenuItem76;
		private ToolStripSeparator toolStripSeparator19;
		private ToolStripSeparator toolStripSeparator20;
		internal ToolStripMenuItem toolStripMenuItem77;
		internal ToolStripMenuItem toolStripMenuItem78;
		internal ToolStripMenuItem toolStripMenuItem79;
		internal ToolStripMenuItem toolStripMenuItem80;
		private ToolStripSeparator toolStripSeparator21;
		internal ToolStripMenuItem toolStripMenuItem81;
		internal ToolStripMenuItem toolStripMenuItem82;
		internal ToolStripMenuItem toolStripMenuItem83;
		internal ToolStripMenuItem toolStripMenuItem84;
		private ToolStripSeparator toolStripSeparator22;
		internal ToolStripMenuItem toolStripMenuItem85;
		private ToolStripMenuItem toolStripMenuItem86;
		private ToolStripMenuItem toolStripMenuItem87;
		private ToolStripMenuItem toolStripMenuItem88;
		private ToolStripMenuItem toolStripMenuItem89;
		private ToolStripSeparator toolStripSeparator23;
		private ToolStripMenuItem toolStripMenuItem90;
		private ToolStripMenuItem toolStripMenuItem91;
		private ToolStripMenuItem toolStripMenuItem92;
		private ToolStripMenuItem toolStripMenuItem93;
		private ToolStripMenuItem toolStripMenuItem94;
		private ToolStripMenuItem toolStripMenuItem95;
		private ToolStripSeparator toolStripSeparator24;
		private ToolStripMenuItem toolStripMenuItem96;
		private ToolStripMenuItem toolStripMenuItem97;
		private ToolStripSeparator toolStripSeparator25;
		private ToolStripMenuItem toolStripMenuItem98;
		private ToolStripMenuItem toolStripMenuItem99;
		private ToolStripMenuItem toolStripMenuItem100;
		private ToolStripMenuItem toolStripMenuItem101;
		private ToolStripMenuItem toolStripMenuItem102;
		private ToolStripSeparator toolStripSeparator26;
		private ToolStripStatusLabel toolStripStatusLabel3;
		private ToolStripStatusLabel toolStripStatusLabel4;
		private ToolStripSeparator toolStripSeparator27;
		private ToolStripMenuItem toolStripMenuItem103;
		private ToolStripMenuItem toolStripMenuItem104;
		private ToolStripMenuItem toolStripMenuItem105;
		private ToolStripMenuItem toolStripMenuItem106;
		private ToolStripMenuItem toolStripMenuItem107;
		private ToolStripMenuItem toolStripMenuItem108;
		private ToolStripMenuItem toolStripMenuItem109;
		private ToolStripSeparator toolStripSeparator28;
		private ToolStripMenuItem toolStripMenuItem110;
		private ToolStripMenuItem toolStripMenuItem111;
		private ToolStripMenuItem toolStripMenuItem112;
		private ToolStripMenuItem toolStripMenuItem113;
		private ToolStripMenuItem toolStripMenuItem114;
		private ToolStripSeparator toolStripSeparator29;
		private ToolStripMenuItem toolStripMenuItem115;
		private ToolStripMenuItem toolStripMenuItem116;
		private ContextMenuStrip contextMenuStrip3;
		private ToolStripMenuItem toolStripMenuItem117;
		private ToolStripMenuItem toolStripMenuItem118;
		private ToolStripMenuItem toolStripMenuItem119;
		private ToolStripMenuItem toolStripMenuItem120;
		private ToolStripMenuItem toolStripMenuItem121;
		private ToolStripMenuItem toolStripMenuItem122;
		private ToolStripMenuItem toolStripMenuItem123;
		private ToolStripMenuItem toolStripMenuItem124;
		private ToolStripMenuItem toolStripMenuItem125;
		private ToolStripMenuItem toolStripMenuItem126;
		private ToolStripMenuItem toolStripMenuItem127;
		private ToolStripMenuItem toolStripMenuItem128;
		private ToolStripMenuItem toolStripMenuItem129;
		private ToolStripMenuItem toolStripMenuItem130;
		private ToolStripMenuItem toolStripMenuItem131;
		private ToolStripMenuItem toolStripMenuItem132;
		private ToolStripMenuItem toolStripMenuItem133;
		private ToolStripMenuItem toolStripMenuItem134;
		private ToolStripSeparator toolStripSeparator30;
		private ToolStripMenuItem toolStripMenuItem135;
		private ToolStripMenuItem toolStripMenuItem136;
		private ToolStripSeparator toolStripSeparator31;
		private ToolStripMenuItem toolStripMenuItem137;
		private ToolStripMenuItem toolStripMenuItem138;
		private ToolStripMenuItem toolStripMenuItem139;
		private ToolStripStatusLabel toolStripStatusLabel5;
		private ToolStripMenuItem toolStripMenuItem140;
		private ToolStripMenuItem toolStripMenuItem141;
		private ToolStripMenuItem toolStripMenuItem142;
		private ToolStripMenuItem toolStripMenuItem143;
		private ToolStripMenuItem toolStripMenuItem144;
		private ToolStripMenuItem toolStripMenuItem145;
		private ToolStripMenuItem toolStripMenuItem146;
		private ToolStripMenuItem toolStripMenuItem147;
		private ToolStripMenuItem toolStripMenuItem148;
		private ToolStripMenuItem toolStripMenuItem149;
		private ToolStripSeparator toolStripSeparator32;
		private ToolStripMenuItem toolStripMenuItem150;
		private ToolStripSeparator toolStripSeparator33;
		private ToolStripMenuItem toolStripMenuItem151;
		private ToolStripMenuItem toolStripMenuItem152;
		private ToolStripMenuItem toolStripMenuItem153;
		private ToolStripMenuItem toolStripMenuItem154;
		private ToolStripMenuItem toolStripMenuItem155;
		private ToolStripMenuItem toolStripMenuItem156;
		private ToolStripMenuItem toolStripMenuItem157;
		private ToolStripMenuItem toolStripMenuItem158;
		private ToolStripMenuItem toolStripMenuItem159;
		private ToolStripMenuItem toolStripMenuItem160;
		private ToolStripSeparator toolStripSeparator34;
		private ToolStripMenuItem toolStripMenuItem161;
		private ToolStripMenuItem toolStripMenuItem162;
		internal ToolStripMenuItem toolStripMenuItem163;
		internal ToolStripMenuItem toolStripMenuItem164;
		internal ToolStripMenuItem toolStripMenuItem165;
		internal ToolStripMenuItem toolStripMenuItem166;
		internal ToolStripMenuItem toolStripMenuItem167;
		internal ToolStripMenuItem toolStripMenuItem168;
		internal ToolStripMenuItem toolStripMenuItem169;
		internal ToolStripMenuItem toolStripMenuItem170;
		internal ToolStripMenuItem toolStripMenuItem171;
		internal ToolStripMenuItem toolStripMenuItem172;
		internal ToolStripMenuItem toolStripMenuItem173;
		private ToolStripMenuItem toolStripMenuItem174;
		private ToolStripMenuItem toolStripMenuItem175;
		private ToolStripMenuItem toolStripMenuItem176;
		private ToolStripMenuItem toolStripMenuItem177;
		private ToolStripMenuItem toolStripMenuItem178;
		private ToolStripMenuItem toolStripMenuItem179;
		private ToolStripSeparator toolStripSeparator35;
		private ToolStripMenuItem toolStripMenuItem180;
		private ToolStripMenuItem toolStripMenuItem181;
		internal ToolStripMenuItem toolStripMenuItem182;
		private ToolStripMenuItem toolStripMenuItem183;
		private ToolStripSeparator toolStripSeparator36;
		private ToolStripMenuItem toolStripMenuItem184;
		private ToolStripMenuItem toolStripMenuItem185;
		private ToolStripMenuItem toolStripMenuItem186;
		private ToolStripSeparator toolStripSeparator37;
		private ToolStripMenuItem toolStripMenuItem187;
		private ToolStripMenuItem toolStripMenuItem188;
		private ToolStripMenuItem toolStripMenuItem189;
		private ToolStripSeparator toolStripSeparator38;
		private ToolStripMenuItem toolStripMenuItem190;
		private ToolStripSeparator toolStripSeparator39;
		private ToolStripMenuItem toolStripMenuItem191;
		private ToolStripMenuItem toolStripMenuItem192;
		private ToolStripMenuItem toolStripMenuItem193;
		private ToolStripMenuItem toolStripMenuItem194;
		private ToolStripMenuItem toolStripMenuItem195;
		internal ToolStripMenuItem toolStripMenuItem196;
		internal ToolStripMenuItem toolStripMenuItem197;
		internal ToolStripMenuItem toolStripMenuItem198;
		private ToolStripMenuItem toolStripMenuItem199;
		private ToolStripMenuItem toolStripMenuItem200;
		private ToolStripMenuItem toolStripMenuItem201;
		private ToolStripMenuItem toolStripMenuItem202;
		internal ToolStripMenuItem toolStripMenuItem203;
		internal ToolStripMenuItem toolStripMenuItem204;
		private ToolStripMenuItem toolStripMenuItem205;
		private ToolStripMenuItem toolStripMenuItem206;
		private ToolStripMenuItem toolStripMenuItem207;
		private ToolStripMenuItem toolStripMenuItem208;
		private ToolStripMenuItem toolStripMenuItem209;
		private ToolStripMenuItem toolStripMenuItem210;
		private ToolStripSeparator toolStripSeparator40;
		private ToolStripMenuItem toolStripMenuItem211;
		private ToolStripMenuItem toolStripMenuItem212;
		private ToolStripMenuItem toolStripMenuItem213;
		private ToolStripMenuItem toolStripMenuItem214;
		private ToolStripMenuItem toolStripMenuItem215;
		private ToolStripMenuItem toolStripMenuItem216;
		private ToolStripMenuItem toolStripMenuItem217;
		private ToolStripMenuItem toolStripMenuItem218;
		private ToolStripMenuItem toolStripMenuItem219;
		private ToolStripMenuItem toolStripMenuItem220;
		private ToolStripMenuItem toolStripMenuItem221;
		private ToolStripMenuItem toolStripMenuItem222;
		private ToolStripMenuItem toolStripMenuItem223;
		private ToolStripMenuItem toolStripMenuItem224;
		private ToolStripMenuItem toolStripMenuItem225;
		private ToolStripMenuItem toolStripMenuItem226;
		private ToolStripMenuItem toolStripMenuItem227;
		private ToolStripSeparator toolStripSeparator41;
		private ToolStripMenuItem toolStripMenuItem228;
		private ToolStripMenuItem toolStripMenuItem229;
		private ToolStripMenuItem toolStripMenuItem230;
		private ToolStripMenuItem toolStripMenuItem231;
		private ToolStripMenuItem toolStripMenuItem232;
		private ToolStripMenuItem toolStripMenuItem233;
		private ToolStripMenuItem toolStripMenuItem234;
		private ToolStripMenuItem toolStripMenuItem235;
		private ToolStripMenuItem toolStripMenuItem236;
		private ToolStripMenuItem toolStripMenuItem237;
		internal ToolStripMenuItem toolStripMenuItem238;
		private ToolStripMenuItem toolStripMenuItem239;
		private ToolStripMenuItem toolStripMenuItem240;
		private ToolStripMenuItem toolStripMenuItem241;
		private ToolStripMenuItem toolStripMenuItem242;
		internal ToolStripMenuItem toolStripMenuItem243;
		private ToolStripMenuItem toolStripMenuItem244;
		internal ToolStripMenuItem toolStripMenuItem245;
		internal ToolStripMenuItem toolStripMenuItem246;
		private ToolStripMenuItem toolStripMenuItem247;
		private ToolStripMenuItem toolStripMenuItem248;
		private ToolStripMenuItem toolStripMenuItem249;
		private ToolStripMenuItem toolStripMenuItem250;

		/// <summary>
		/// The explicit zero and false initialisers on these fields give the same values the
		/// runtime would assign anyway; they only make the starting state visible.
		/// </summary>
		private int counter1 = 0;
		/// <summary>
		/// Handler fields have no initialiser, so each stays null until assigned. Several share a
		/// type: there are eleven RedlineHandler fields, three ViewHandler, two
		/// InteractionModeHandler, two PageListHandler and five DocumentTabHandler fields, plus one
		/// field each of InteractionModeHandler2 and DocumentTabHandler2, so the numeric suffix is
		/// the only thing telling same-typed handlers apart.
		/// </summary>
		private RedlineHandler redlineHandler1;
		private ViewHandler viewHandler1;
		private ViewHandler viewHandler2;
		private ViewHandler viewHandler3;
		private InteractionModeHandler2 interactionModeHandlerEx;
		private InteractionModeHandler interactionModeHandler1;
		private InteractionModeHandler interactionModeHandler2;
		private ViewManPageViewHandler viewManPageViewHandler;
		private PageListHandler pageListHandler1;
		private PageListHandler pageListHandler2;
		private DocumentTabHandler2 documentTabHandlerEx;
		private DocumentTabHandler documentTabHandler1;
		private DocumentTabHandler documentTabHandler2;
		private DocumentTabHandler documentTabHandler3;
		private DocumentTabHandler documentTabHandler4;
		private DocumentTabHandler documentTabHandler5;
		private RedlineHandler redlineHandler2;
		private RedlineHandler redlineHandler3;
		private RedlineHandler redlineHandler4;
		private AnnotationMultiHandler annotationMultiHandler;
		private AnnotationHandler annotationHandler;
		private RedlineHandler redlineHandler5;
		private RedlineHandler redlineHandler6;
		private RedlineHandler redlineHandler7;
		private RedlineHandler redlineHandler8;
		private RedlineHandler redlineHandler9;
		private RedlineHandler redlineHandler10;
		private RedlineHandler redlineHandler11;
		/// <summary>
		/// Static, so a single value is shared by all Redline instances; storing a form here from
		/// one control replaces it for every other control, and it is not released by the instance
		/// Dispose below.
		/// </summary>
		private static RedlineHandlerForm redlineHandlerForm;
		/// <summary>
		/// Like the dialogs, the timer is a component, not a child control, so only the components
		/// container path can dispose it.
		/// </summary>
		private Timer timer;
		private bool flag1 = false;

		/// <summary>
		/// Manager references are all uninitialised instance fields and read as null until some
		/// code assigns them; any member that uses one before that will meet a null reference.
		/// </summary>
		private Documents documents;
		private PageManager pageManager;
		private HeaderFooterManager headerFooterManager;
		private DocSecurityPolicyManager docSecurityPolicyManager;
		private ComparisonSettingsManager comparisonSettingsManager;
		private RegStein regStein;
		private UndoManager undoManager;
		private UnitsManager unitsManager;
		private DialogShowAgainManager dialogShowAgainManager;
		private InputManager inputManager;
		/// <summary>
		/// The interaction mode starts as imeArrow, so code that reads it before any change sees
		/// that value rather than the enum's zero value.
		/// </summary>
		private InteractionModeEnu interactionMode = InteractionModeEnu.imeArrow;
		private bool flag2 = false;
		private PreferenceManager preferenceManager;
		private PreferenceKegManager preferenceKegManager;
		private RecentFileManager recentFileManager;
		private AnnotationManager annotationManager;
		private AnnotationPropertyManager annotationPropertyManager;
		private RedactionCodeManager redactionCodeManager;
		private HatchSetManager hatchSetManager;
		private AnnotationToolbarManager annotationToolbarManager;
		private BatchAnnotationManager batchAnnotationManager;
		private SpellManager spellManager;
		private TemplateManager templateManager;
		private ToolbarManager toolbarManager;
		/// <summary>
		/// The current document starts as null, so members that work on it have to allow for no
		/// document being set yet.
		/// </summary>
		private Document document;
		/// <summary>
		/// The annotation list is created with the control, so it starts empty rather than null and
		/// can be enumerated or appended to at once; it only becomes null if some code assigns null
		/// to it.
		/// </summary>
		private List<Annotation> annotations = new List<Annotation>();
		private DefaultsManager defaultsManager;
		private AutoCompleteManager autoCompleteManager;
		private DigitalIDManager digitalIDManager;
		private WebFavoritesManager webFavoritesManager;
		private JavaScriptManager javaScriptManager;
		private bool flag3 = false;
		/// <summary>
		/// With no initialiser these start as 0 and false.
		/// </summary>
		private int counter2;
		private bool flag4;
		/// <summary>
		/// Internal and static, so any type in the assembly can reach it without a reference to a
		/// particular control; with several Redline instances it holds whichever value was stored
		/// last, and nothing in Dispose clears it.
		/// </summary>
		internal static Redline instance;
		/// <summary>
		/// Until assigned, this holds default(DateTime), which equals DateTime.MinValue, so
		/// comparisons against it before first assignment see the earliest possible value.
		/// </summary>
		private DateTime timestamp;

		/// <summary>
		/// Standard Control disposal override: disposing is true when called through Dispose() and
		/// false when reached from the finalizer, and only in the true case may other managed
		/// objects be touched.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Both checks are needed: on the finaliser path, disposing is false and managed
			// components may already have been finalised, and components is null when nothing was
			// placed in the container.
			if (disposing && this.components != null)
			{
				// Releases every component registered in the container in one call; a component
				// that is neither in this container nor a child control is not released by this
				// method.
				this.components.Dispose();
			}
			// Runs on every path, including the finalizer path and a null container, so the base
			// class can dispose child controls, such as the strips and their items, and free the
			// window handle; skipping it would leak those resources.
			base.Dispose(disposing);
		}
	}
}
