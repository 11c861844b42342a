using System;

namespace DradeZa;

/// <summary>
/// Each value is one bit, so flags combine with bitwise OR.
/// </summary>
[Flags]
public enum DocTransRebuildEnum : long
{
	/// <summary>
	/// HasFlag(none) is always true, so test for none by comparing to zero.
	/// </summary>
	none = 0,
	doc = 1,
	info = 2,
	annot = 4,
	outline = 8,
	security = 0x10,
	status = 0x20,
	space = 0x40,
	page = 0x80, // rebuild of the page only (a remote document's font change); compared and passed only
	bsiseq = 0x100, // appended: the sequences (BSISequences) to rebuild; passed to TransactionStart only
	// Screen-level flags: the transaction keeps them and hands them back on undo/redo, where the
	// application's RebuildDocument refreshes the matching tab or view.
	Markup = 0x200,
	Markup_Select_Changed = 0x400,
	Thumbnails = 0x800,
	Bookmarks = 0x1000,
	Layer = 0x2000,
	Security = 0x4000,
	JavaScript = 0x8000,
	FullRefresh = 0x10000,
	ALL_RESOURCES = 0x20000,
	Redraw = 0x40000,
	RebuildBitmap = 0x80000,
	RebuildInvalidateLinks = 0x100000,
	// Pages were inserted or removed: the page list and what shows it are rebuilt.
	DocTransRebuildPages = 0x200000,
	// The page-rotation dialog's transaction; passed to TransactionStart only
	RebuildOneTime = 0x400000,
	// The transactions of the layer-properties dialog, page deletion, OCR and page cut/paste; passed to TransactionStart only
	Rebuild = 0x800000,
	// A reorder of a 3D annotation's views or a new package's attachments; passed to TransactionStart only
	Release = 0x1000000,
	// The transactions of the page, layer, security, script and batch dialogs, passed to TransactionStart; Full also to RebuildDocument
	Normal = 0x2000000,
	Global = 0x4000000,
	Content = 0x8000000,
	FULL = 0x10000000,
	Full = 0x20000000,
	Partial = 0x40000000,
	Redact = 0x80000000,
	RebuildMax = 0x100000000,
	Unknown = 0x200000000,
	HandRebuild = 0x400000000,
	All = 0x800000000,
	WholeFile = 0x1000000000,
	DocTransRebuildExtreme = 0x2000000000,
	// The OCR pass's transactions (the OCR dialog's per document, the text-layer merge's per chunk); passed to TransactionStart only
	TransWindowRender = 0x4000000000,
	ClearRender = 0x8000000000,
	// The form fields tab's reorders (tab order, calculation order); passed to TransactionStart only
	Refresh = 0x10000000000,
	// The markups tab's column-template transaction, whose tab is refreshed after it ends; passed to TransactionStart only
	REBUILD_DEFERRED = 0x20000000000,
	// The stitching tab's matchline transactions: new matchlines (AnnotsNew) and matchlines or
	// spaces changed or removed (AnnotsDirty); passed to TransactionStart only
	AnnotsNew = 0x40000000000,
	AnnotsDirty = 0x80000000000
}
