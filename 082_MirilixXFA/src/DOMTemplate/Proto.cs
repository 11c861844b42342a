/*
 * Holds one typed child collection per XML element name a template prototype can contain, each
 * field tagged with its element name by XFAXMLChild. Each public property hands out the same
 * collection instance its field holds, so whatever a caller puts into that collection is what the
 * Children getter later sees. Children flattens all of these collections into one new list on
 * every read, in a fixed order rather than declaration order, and that list is what a walk of the
 * element tree visits.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMTemplate
{
   internal class Proto : TemplateElement
   {
      /// <summary>
      /// The string given to XFAXMLChild is the element name the field stands for. The field name
      /// and type need not match it, as with "exclGroup", "float" and "date" below.
      /// </summary>
      [XFAXMLChild("appearanceFilter")]
      private Children<AppearanceFilter> appearanceFilters = new Children<AppearanceFilter>();

      [XFAXMLChild("arc")]
      private Children<Arc> arcs = new Children<Arc>();

      [XFAXMLChild("area")]
      private Children<Area> areas = new Children<Area>();

      [XFAXMLChild("assist")]
      private Children<Assist> assists = new Children<Assist>();

      [XFAXMLChild("barcode")]
      private Children<Barcode> barcodes = new Children<Barcode>();

      [XFAXMLChild("bindItems")]
      private Children<BindItems> bindItemss = new Children<BindItems>();

      [XFAXMLChild("bookend")]
      private Children<Bookend> bookends = new Children<Bookend>();

      /// <summary>
      /// The "boolean" element maps to XFABoolean, not to a type named Boolean; the same holds for
      /// "date", "dateTime", "decimal", "float" and "image" below.
      /// </summary>
      [XFAXMLChild("boolean")]
      private Children<XFABoolean> booleans = new Children<XFABoolean>();

      [XFAXMLChild("border")]
      private Children<Border> borders = new Children<Border>();

      [XFAXMLChild("break")]
      private Children<Break> breaks = new Children<Break>();

      [XFAXMLChild("breakAfter")]
      private Children<BreakAfter> breakAfters = new Children<BreakAfter>();

      [XFAXMLChild("breakBefore")]
      private Children<BreakBefore> breakBefores = new Children<BreakBefore>();

      [XFAXMLChild("button")]
      private Children<Button> buttons = new Children<Button>();

      [XFAXMLChild("calculate")]
      private Children<Calculate> calculates = new Children<Calculate>();

      [XFAXMLChild("caption")]
      private Children<Caption> captions = new Children<Caption>();

      [XFAXMLChild("certificate")]
      private Children<Certificate> certificates = new Children<Certificate>();

      /// <summary>
      /// Singular and plural element names are different types here: Certificate is one entry and
      /// Certificates is the grouping element, so the field for the plural type gets a doubled "s".
      /// </summary>
      [XFAXMLChild("certificates")]
      private Children<Certificates> certificatess = new Children<Certificates>();

      [XFAXMLChild("checkButton")]
      private Children<CheckButton> checkButtons = new Children<CheckButton>();

      [XFAXMLChild("choiceList")]
      private Children<ChoiceList> choiceLists = new Children<ChoiceList>();

      [XFAXMLChild("color")]
      private Children<Color> colors = new Children<Color>();

      [XFAXMLChild("comb")]
      private Children<Comb> combs = new Children<Comb>();

      [XFAXMLChild("connect")]
      private Children<Connect> connects = new Children<Connect>();

      [XFAXMLChild("contentArea")]
      private Children<ContentArea> contentAreas = new Children<ContentArea>();

      [XFAXMLChild("corner")]
      private Children<Corner> corners = new Children<Corner>();

      [XFAXMLChild("date")]
      private Children<XFADate> dates = new Children<XFADate>();

      [XFAXMLChild("dateTime")]
      private Children<XFADateTime> dateTimes = new Children<XFADateTime>();

      [XFAXMLChild("dateTimeEdit")]
      private Children<DateTimeEdit> dateTimeEdits = new Children<DateTimeEdit>();

      [XFAXMLChild("decimal")]
      private Children<XFADecimal> decimals = new Children<XFADecimal>();

      [XFAXMLChild("defaultUi")]
      private Children<DefaultUi> defaultUis = new Children<DefaultUi>();

      [XFAXMLChild("desc")]
      private Children<Desc> descs = new Children<Desc>();

      [XFAXMLChild("digestMethod")]
      private Children<DigestMethod> digestMethods = new Children<DigestMethod>();

      [XFAXMLChild("digestMethods")]
      private Children<DigestMethods> digestMethodss = new Children<DigestMethods>();

      [XFAXMLChild("draw")]
      private Children<Draw> draws = new Children<Draw>();

      [XFAXMLChild("edge")]
      private Children<Edge> edges = new Children<Edge>();

      /// <summary>
      /// Encoding resolves to the DOM type from the imported namespaces; System.Text is not
      /// imported, so this is not the framework's text encoding class.
      /// </summary>
      [XFAXMLChild("encoding")]
      private Children<Encoding> encodings = new Children<Encoding>();

      [XFAXMLChild("encodings")]
      private Children<Encodings> encodingss = new Children<Encodings>();

      [XFAXMLChild("encrypt")]
      private Children<Encrypt> encrypts = new Children<Encrypt>();

      [XFAXMLChild("encryptData")]
      private Children<EncryptData> encryptDatas = new Children<EncryptData>();

      [XFAXMLChild("encryption")]
      private Children<Encryption> encryptions = new Children<Encryption>();

      [XFAXMLChild("encryptionMethod")]
      private Children<EncryptionMethod> encryptionMethods = new Children<EncryptionMethod>();

      [XFAXMLChild("encryptionMethods")]
      private Children<EncryptionMethods> encryptionMethodss = new Children<EncryptionMethods>();

      [XFAXMLChild("event")]
      private Children<Event> events = new Children<Event>();

      [XFAXMLChild("exData")]
      private Children<ExData> exDatas = new Children<ExData>();

      [XFAXMLChild("exObject")]
      private Children<ExObject> exObjects = new Children<ExObject>();

      /// <summary>
      /// The XML name "exclGroup" is paired with the ExclusionGroup type, so a lookup by element
      /// name must use the attribute value, not the type name.
      /// </summary>
      [XFAXMLChild("exclGroup")]
      private Children<ExclusionGroup> exclGroups = new Children<ExclusionGroup>();

      [XFAXMLChild("execute")]
      private Children<Execute> executes = new Children<Execute>();

      [XFAXMLChild("extras")]
      private Children<Extras> extrass = new Children<Extras>();

      [XFAXMLChild("field")]
      private Children<Field> fields = new Children<Field>();

      [XFAXMLChild("fill")]
      private Children<Fill> fills = new Children<Fill>();

      [XFAXMLChild("filter")]
      private Children<Filter> filters = new Children<Filter>();

      /// <summary>
      /// The "float" element is held as XFAFloat, and its property is named XFAFloats rather than
      /// Floats.
      /// </summary>
      [XFAXMLChild("float")]
      private Children<XFAFloat> floats = new Children<XFAFloat>();

      [XFAXMLChild("font")]
      private Children<Font> fonts = new Children<Font>();

      [XFAXMLChild("format")]
      private Children<Format> formats = new Children<Format>();

      [XFAXMLChild("handler")]
      private Children<Handler> handlers = new Children<Handler>();

      [XFAXMLChild("hyphenation")]
      private Children<Hyphenation> hyphenations = new Children<Hyphenation>();

      [XFAXMLChild("image")]
      private Children<XFAImage> images = new Children<XFAImage>();

      [XFAXMLChild("imageEdit")]
      private Children<ImageEdit> imageEdits = new Children<ImageEdit>();

      [XFAXMLChild("integer")]
      private Children<Integer> integers = new Children<Integer>();

      [XFAXMLChild("issuers")]
      private Children<Issuers> issuerss = new Children<Issuers>();

      [XFAXMLChild("items")]
      private Children<Items> itemss = new Children<Items>();

      [XFAXMLChild("keep")]
      private Children<Keep> keeps = new Children<Keep>();

      [XFAXMLChild("keyUsage")]
      private Children<KeyUsage> keyUsages = new Children<KeyUsage>();

      [XFAXMLChild("line")]
      private Children<Line> lines = new Children<Line>();

      [XFAXMLChild("linear")]
      private Children<Linear> linears = new Children<Linear>();

      [XFAXMLChild("lockDocument")]
      private Children<LockDocument> lockDocuments = new Children<LockDocument>();

      [XFAXMLChild("manifest")]
      private Children<Manifest> manifests = new Children<Manifest>();

      [XFAXMLChild("margin")]
      private Children<Margin> margins = new Children<Margin>();

      [XFAXMLChild("mdp")]
      private Children<Mdp> mdps = new Children<Mdp>();

      [XFAXMLChild("medium")]
      private Children<Medium> mediums = new Children<Medium>();

      [XFAXMLChild("message")]
      private Children<Message> messages = new Children<Message>();

      [XFAXMLChild("numericEdit")]
      private Children<NumericEdit> numericEdits = new Children<NumericEdit>();

      [XFAXMLChild("occur")]
      private Children<Occur> occurs = new Children<Occur>();

      [XFAXMLChild("oid")]
      private Children<Oid> oids = new Children<Oid>();

      [XFAXMLChild("oids")]
      private Children<Oids> oidss = new Children<Oids>();

      [XFAXMLChild("overflow")]
      private Children<Overflow> overflows = new Children<Overflow>();

      [XFAXMLChild("pageArea")]
      private Children<PageArea> pageAreas = new Children<PageArea>();

      [XFAXMLChild("pageSet")]
      private Children<PageSet> pageSets = new Children<PageSet>();

      /// <summary>
      /// The parent is passed straight to TemplateElement; this class keeps no copy of it.
      /// </summary>
      public Proto(TemplateElement parent) : base(parent)
      {
      }

      /// <summary>
      /// Creates a prototype with a null parent by chaining to the constructor above.
      /// </summary>
      public Proto() : this(null)
      {
      }

      /// <summary>
      /// Each property returns the live collection, not a copy, so anything added through it shows
      /// up in the next read of Children.
      /// </summary>
      public Children<AppearanceFilter> AppearanceFilters => this.appearanceFilters;

      public Children<Arc> Arcs => this.arcs;

      public Children<Area> Areas => this.areas;

      public Children<Assist> Assists => this.assists;

      public Children<Barcode> Barcodes => this.barcodes;

      public Children<BindItems> BindItemss => this.bindItemss;

      public Children<Bookend> Bookends => this.bookends;

      public Children<XFABoolean> Booleans => this.booleans;

      public Children<Border> Borders => this.borders;

      public Children<Break> Breaks => this.breaks;

      public Children<BreakAfter> BreakAfters => this.breakAfters;

      public Children<BreakBefore> BreakBefores => this.breakBefores;

      public Children<Button> Buttons => this.buttons;

      public Children<Calculate> Calculates => this.calculates;

      public Children<Caption> Captions => this.captions;

      /// <summary>
      /// Certificates holds Certificate items, while Certificatess holds the Certificates grouping
      /// element; DigestMethods, Encodings, EncryptionMethods and Oids follow the same pattern.
      /// </summary>
      public Children<Certificate> Certificates => this.certificates;

      public Children<Certificates> Certificatess => this.certificatess;

      public Children<CheckButton> CheckButtons => this.checkButtons;

      public Children<ChoiceList> ChoiceLists => this.choiceLists;

      public Children<Color> Colors => this.colors;

      public Children<Comb> Combs => this.combs;

      public Children<Connect> Connects => this.connects;

      public Children<ContentArea> ContentAreas => this.contentAreas;

      public Children<Corner> Corners => this.corners;

      public Children<XFADate> Dates => this.dates;

      public Children<XFADateTime> DateTimes => this.dateTimes;

      public Children<DateTimeEdit> DateTimeEdits => this.dateTimeEdits;

      public Children<XFADecimal> Decimals => this.decimals;

      public Children<DefaultUi> DefaultUis => this.defaultUis;

      public Children<Desc> Descs => this.descs;

      public Children<DigestMethod> DigestMethods => this.digestMethods;

      public Children<DigestMethods> DigestMethodss => this.digestMethodss;

      public Children<Draw> Draws => this.draws;

      public Children<Edge> Edges => this.edges;

      public Children<Encoding> Encodings => this.encodings;

      public Children<Encodings> Encodingss => this.encodingss;

      public Children<Encrypt> Encrypts => this.encrypts;

      public Children<EncryptData> EncryptDatas => this.encryptDatas;

      public Children<Encryption> Encryptions => this.encryptions;

      public Children<EncryptionMethod> EncryptionMethods => this.encryptionMethods;

      public Children<EncryptionMethods> EncryptionMethodss => this.encryptionMethodss;

      public Children<Event> Events => this.events;

      public Children<ExData> ExDatas => this.exDatas;

      public Children<ExObject> ExObjects => this.exObjects;

      public Children<ExclusionGroup> ExclGroups => this.exclGroups;

      public Children<Execute> Executes => this.executes;

      public Children<Extras> Extrass => this.extrass;

      public Children<Field> Fields => this.fields;

      public Children<Fill> Fills => this.fills;

      public Children<Filter> Filters => this.filters;

      /// <summary>
      /// The property name XFAFloats differs from its field, floats, and from the element name
      /// "float".
      /// </summary>
      public Children<XFAFloat> XFAFloats => this.floats;

      public Children<Font> Fonts => this.fonts;

      public Children<Format> Formats => this.formats;

      public Children<Handler> Handlers => this.handlers;

      public Children<Hyphenation> Hyphenations => this.hyphenations;

      public Children<XFAImage> Images => this.images;

      public Children<ImageEdit> ImageEdits => this.imageEdits;

      public Children<Integer> Integers => this.integers;

      public Children<Issuers> Issuerss => this.issuerss;

      public Children<Items> Itemss => this.itemss;

      public Children<Keep> Keeps => this.keeps;

      public Children<KeyUsage> KeyUsages => this.keyUsages;

      public Children<Line> Lines => this.lines;

      public Children<Linear> Linears => this.linears;

      public Children<LockDocument> LockDocuments => this.lockDocuments;

      public Children<Manifest> Manifests => this.manifests;

      public Children<Margin> Margins => this.margins;

      public Children<Mdp> Mdps => this.mdps;

      public Children<Medium> Mediums => this.mediums;

      public Children<Message> Messages => this.messages;

      public Children<NumericEdit> NumericEdits => this.numericEdits;

      public Children<Occur> Occurs => this.occurs;

      public Children<Oid> Oids => this.oids;

      public Children<Oids> Oidss => this.oidss;

      public Children<Overflow> Overflows => this.overflows;

      public Children<PageArea> PageAreas => this.pageAreas;

      public Children<PageSet> PageSets => this.pageSets;

      /// <summary>
      /// Returns this prototype's collections: booleans, bookends, bindItems, dateTimes, dates,
      /// barcodes, assists, corners, areas, arcs, appearanceFilters, pageAreas, pageSets and
      /// contentAreas, in that order, followed by every other collection in declaration order.
      /// Adding a collection here changes what a walk visits.
      /// </summary>
      public override IReadOnlyList<DOMElement> Children
      {
         // Example: with two booleans, one pageArea and one field, the result is [boolean,
         // boolean, pageArea, field]. Booleans lead the list, and the field comes last because
         // Fields is in the unguarded block near the end.
         get
         {
            // A new list is built on each read, so the result is a snapshot: adding to a typed
            // collection afterwards does not change an already returned list. Each read costs time
            // in proportion to the total number of children.
            var list = new List<DOMElement>();

            // The first fourteen collections are appended only when non-null; the field
            // initializers make each of them an empty collection, which adds nothing.
            if(this.Booleans != null)
            {
               list.AddRange(Booleans);
            }

            if (this.Bookends != null)
            {
               list.AddRange(Bookends);
            }

            if (this.BindItemss != null)
            {
               list.AddRange(BindItemss);
            }

            // DateTimes is appended before Dates, the reverse of their declaration order, so
            // dateTime elements come before date elements in the result.
            if (this.DateTimes != null)
            {
               list.AddRange(DateTimes);
            }

            if (this.Dates != null)
            {
               list.AddRange(Dates);
            }

            // Barcodes, Assists, Corners, Areas, Arcs and AppearanceFilters follow in that order,
            // which runs opposite to their alphabetical declaration.
            if (this.Barcodes != null)
            {
               list.AddRange(Barcodes);
            }

            if (this.Assists != null)
            {
               list.AddRange(Assists);
            }

            if (this.Corners != null)
            {
               list.AddRange(Corners);
            }

            if (this.Areas != null)
            {
               list.AddRange(Areas);
            }

            if (this.Arcs != null)
            {
               list.AddRange(Arcs);
            }

            // AppearanceFilters is the last of the value and appearance group; anything placed
            // after this check lands among the layout containers.
            if (this.AppearanceFilters != null)
            {
               list.AddRange(AppearanceFilters);
            }

            // Page areas, page sets and content areas come after the collections above. So a
            // walk reaches layout containers only after the value and appearance
            // elements above.
            if (this.PageAreas != null)
            {
               list.AddRange(PageAreas);
            }

            // PageSets is appended after PageAreas, although pageArea and pageSet are declared in
            // the same order, so every page area precedes every page set in the list.
            if (this.PageSets != null)
            {
               list.AddRange(PageSets);
            }
            // ContentAreas is appended after PageSets, so content areas always follow page sets in
            // the returned list.
            if(this.ContentAreas != null)
            {
               list.AddRange(ContentAreas);
            }

            // From here on, collections are appended without a null check and in declaration
            // order, skipping the fourteen already added above, so no collection appears twice.
            list.AddRange(Borders);
            list.AddRange(Breaks);
            list.AddRange(BreakAfters);
            list.AddRange(BreakBefores);
            list.AddRange(Buttons);
            list.AddRange(Calculates);
            list.AddRange(Captions);
            list.AddRange(Certificates);
            list.AddRange(Certificatess);
            list.AddRange(CheckButtons);
            list.AddRange(ChoiceLists);
            list.AddRange(Colors);
            list.AddRange(Combs);
            list.AddRange(Connects);
            // DateTimeEdits appears here even though DateTimes and Dates were moved to the front;
            // only those two, not the edit type, are reordered.
            list.AddRange(DateTimeEdits);
            list.AddRange(Decimals);
            list.AddRange(DefaultUis);
            list.AddRange(Descs);
            list.AddRange(DigestMethods);
            list.AddRange(DigestMethodss);
            list.AddRange(Draws);
            list.AddRange(Edges);
            list.AddRange(Encodings);
            list.AddRange(Encodingss);
            list.AddRange(Encrypts);
            list.AddRange(EncryptDatas);
            list.AddRange(Encryptions);
            list.AddRange(EncryptionMethods);
            list.AddRange(EncryptionMethodss);
            list.AddRange(Events);
            list.AddRange(ExDatas);
            list.AddRange(ExObjects);
            list.AddRange(ExclGroups);
            list.AddRange(Executes);
            list.AddRange(Extrass);
            // Fields come after every collection declared before them, including Draws and
            // ExclGroups, so a walk meets draw and exclusion-group children before field children
            // of the same prototype.
            list.AddRange(Fields);
            list.AddRange(Fills);
            list.AddRange(Filters);
            list.AddRange(XFAFloats);
            list.AddRange(Fonts);
            list.AddRange(Formats);
            list.AddRange(Handlers);
            list.AddRange(Hyphenations);
            // Images is the property for the "image" element held as XFAImage; it sits here in
            // declaration order, unlike the other XFA-prefixed value types moved to the front.
            list.AddRange(Images);
            list.AddRange(ImageEdits);
            list.AddRange(Integers);
            list.AddRange(Issuerss);
            list.AddRange(Itemss);
            list.AddRange(Keeps);
            list.AddRange(KeyUsages);
            list.AddRange(Lines);
            list.AddRange(Linears);
            list.AddRange(LockDocuments);
            list.AddRange(Manifests);
            list.AddRange(Margins);
            list.AddRange(Mdps);
            list.AddRange(Mediums);
            list.AddRange(Messages);
            list.AddRange(NumericEdits);
            list.AddRange(Occurs);
            list.AddRange(Oids);
            list.AddRange(Oidss);
            // Overflows is the last collection declared before pageArea and pageSet, which were
            // already appended, so it closes the list.
            list.AddRange(Overflows);

            // The returned list typed as IReadOnlyList is still the List built above; callers that
            // cast it back can change only this snapshot, never the typed collections.
            return list;
         }
         // An assignment is forwarded to the base class's Children. The getter above builds its
         // result only from the typed collections, so it does not read the value stored there.
         protected set => base.Children = value;
      }
   }
}
