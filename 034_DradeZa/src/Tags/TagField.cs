/*
 * Builds text tags and describes tag fields. TextTagFactory makes a TextTag from a PDF dictionary,
 * a field string or an id. TagField holds a tag's id, display name, type, regions, automark flag
 * and dirty flag. Built-in fields live in a static registry that is looked up by id through a
 * dictionary built on first use. Custom fields carry TagId.Custom and are keyed by their name
 * instead of their id.
 */
using System.Linq;
using System.Collections.Generic;

namespace DradeZa.Tags
{ 
  public class TextTagFactory : TagFactory
  {
    public TextTagFactory() 
      : base(Properties.Resources.StrText, TagType.Text)
    {
    }

    internal override Tag
    Create(Document doc, Page page, DradeZa.PDFTypes.PDFDictionary tagDict)
    {
      // If the TextTag constructor throws any exception, null is returned, so callers of this
      // overload must check for null.
      try
      {
        return new TextTag(doc, page, tagDict);
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    public override Tag 
    Create(string field)
    {
      return new TextTag(field);
    }

    public override Tag
    Create(TagId id)
    {
      return new TextTag(id);
    }
  }

  //TagField represents the logical specification of a PDF tag.  
  //This class contains properties that can change or be determined by an 
  //external source.  Hence, the key field_name isn't the sufficient tag identifier
  public class TagField
  {
    /// <summary>
    /// Copies id, name, type and automark from the registry entry, but starts with an empty region
    /// list and marked dirty. TagId.Custom and any other unregistered id throw ArgumentException,
    /// because Get returns null for them.
    /// </summary>
    public TagField(TagId id)
    {
      TagField retv = TagField.Get(id);
      if (retv == null)
        throw new System.ArgumentException();

      this._id = retv.ID;
      this._name = retv.FieldName;
      this._type = retv.Type;
      this._regions = new List<TagRegion>();
      this._automark = retv.ExtractWithAutomark;
      this._isDirty = true;
    }

    public static List<TagField> All
    {
      get { return _registry; }
    }

    public static TagField Get(TagId id)
    {
      // The lookup is built once from _registry. All returns that same list, so entries added to
      // it after the first Get are not found here. ToDictionary would throw if two registry
      // entries shared an id.
      if (_dictCannedTags == null)
      {
        _dictCannedTags = _registry.ToDictionary(tf => tf.ID, tf => tf);
      }
      
      if (!_dictCannedTags.ContainsKey(id))
        return null;

      return _dictCannedTags[id];
    }

    //wrapper around enum parse
    public static TagId GetID(string strId)
    {
      TagId retv;
      // Any text that does not parse as a TagId maps to Custom, so an unknown name is treated as a
      // custom tag rather than rejected.
      if (!System.Enum.TryParse(strId, out retv))
        return TagId.Custom;

      return retv;
    }

    public static TagField CreateFromTag(Tag tag, bool automark = false)
    {
      // For a non-custom id this copies the registry entry, so the automark and dirty changes
      // below leave the canned entry as it is. An unregistered id throws ArgumentException.
      TagField fldTag = (tag.ID != TagId.Custom) ?
                      new TagField(tag.ID) :
                      new TagField(tag.FieldName, tag.Type, null, true, true);

      fldTag.ExtractWithAutomark = automark;
      fldTag.ClearDirtyFlag();
      return fldTag;
    }

    public static TagField Get(string strId)
    {
      TagId id;
      // Unlike GetID, unparseable text gives null here, not Custom.
      if (!System.Enum.TryParse(strId, out id))
        return null;

      return Get(id);
    }

    /// <summary>
    /// Get(id) runs before the body. For a string that does not parse, or an id that is not
    /// registered, it returns null and the chained call throws NullReferenceException. The regions,
    /// automark and dirty values given here then replace those copied from the registry.
    /// </summary>
    public TagField(string id, List<TagRegion> rgns, bool automark, 
                    bool dirty = true) : this(Get(id).ID)
    {
      _regions = (rgns == null) ? new List<TagRegion>() : rgns;
      _automark = automark;
      _isDirty = dirty;
    }

    //Only should be called for "custom" TagFields.  Use Get() for default
    //tag fields
    public TagField(TagId id, string name, TagType type, 
                    List<TagRegion> rgns = null, bool automark = true, 
                    bool dirty = true)
    {
      // No registry check is made, so passing a built-in id with a different name or type creates
      // a field whose Key still matches the canned one.
      _id = id;
      _name = name;
      _type = type;
      _regions = (rgns == null) ? new List<TagRegion>() : rgns;
      _automark = automark;
      _isDirty = dirty;
    }

    /// <summary>
    /// Always creates a custom field. Its Key is therefore the given name.
    /// </summary>
    public TagField(string name, TagType type, 
                    List<TagRegion> rgns = null, 
                    bool automark = true, bool dirty = true) 
      : this(TagId.Custom, name, type, rgns, automark, dirty)
    {      
    }

    public bool IsDirty
    {
      get { return _isDirty; }
    }

    public void MarkAsDirty()
    {
      _isDirty = true;
    }

    public void ClearDirtyFlag()
    {
      _isDirty = false;
    }

    public bool IsCustomTag
    {
      get { return _id == TagId.Custom; }
    }

    public TagField Clone()
    {
      // Regions are deep-copied through TagRegion.Clone, so editing the clone's regions leaves
      // this field untouched. The dirty state is carried over as it is.
      List<TagRegion> cloneRgns = 
        _regions == null ? null : _regions.Select(rgn => rgn.Clone()).ToList();

      return new TagField(_id, _name, _type, cloneRgns, _automark, _isDirty);
    }
        
    /// <summary>
    /// The type text is resolved through the tag factory for that type name. This overload defaults
    /// dirty to false, while the other constructors default it to true.
    /// </summary>
    public TagField(string name, string type,
                    List<TagRegion> rgns = null,
                    bool automark = true, bool dirty = false)
      : this(name, TagFactory.Get(type).Type, 
              rgns, automark, dirty) { }
         
    public TagId ID
    {
      get { return _id; }
    }

    public Tag GetDefaultTag()
    {
      // Resolves the factory for this field's type, then asks it for the default tag that matches
      // Key.
      return TagFactory.Get(Type).GetDefaultTagByKey(Key);
    }
    public bool ExtractWithAutomark 
    {
      get { return _automark; }
      set { _automark = value; }
    }

    public string FieldName 
    { 
      get { return _name; } 
    }

    public string Key
    {
      // Built-in fields use the enum name, for example "SheetNumber". Custom fields use their
      // field name, so two custom fields with the same name share a Key.
      get { return _id != TagId.Custom ? 
                   _id.ToString() : 
                   _name; }
    }

    public TagType Type 
    { 
      get { return _type; } 
    }

    public List<TagRegion> Regions
    {
      get { return _regions; }
    }

    private string _name;
    private TagType _type;
    private TagId _id;
    private List<TagRegion> _regions;
    private bool _automark;
    private bool _isDirty;

    /// <summary>
    /// The built-in sheet metadata fields. Sheet type, discipline, revision number, drawing type and
    /// series pass automark false; all others use the default true.
    /// </summary>
    private static List<TagField> _registry = new List<TagField>() 
    {
      new TagField(TagId.SheetNumber, Properties.Resources.StrSheetNumber, TagType.Text),
      new TagField(TagId.SheetName, Properties.Resources.StrSheetName, TagType.Text),
      new TagField(TagId.SheetType, Properties.Resources.StrSheetType, TagType.Text, null, false),
      new TagField(TagId.FloorOrLevel, Properties.Resources.StrFloorOrLevel, TagType.Text),
      new TagField(TagId.DrawingDate, Properties.Resources.StrDrawingDate, TagType.Date),
      new TagField(TagId.DrawnBy, Properties.Resources.StrDrawnBy, TagType.Text),
      new TagField(TagId.Discipline, Properties.Resources.StrDiscipline, TagType.Text, null, false),
      new TagField(TagId.IssueDate, Properties.Resources.StrIssueDate, TagType.Date),
      new TagField(TagId.IssuedBy, Properties.Resources.StrIssuedBy, TagType.Text),
      new TagField(TagId.IssueDescription, Properties.Resources.StrIssueDescription, TagType.Text),
      new TagField(TagId.WasIssued, Properties.Resources.StrWasIssued, TagType.Text),
      new TagField(TagId.RevisionNumber, Properties.Resources.StrRevisionNumber, TagType.Number, null, false),
      new TagField(TagId.RevisionDescription, Properties.Resources.StrRevisionDescription, TagType.Text),
      new TagField(TagId.RevisionDate, Properties.Resources.StrRevisionDate, TagType.Date),
      new TagField(TagId.WorkPack, Properties.Resources.StrWorkPack, TagType.Text),
      new TagField(TagId.ProjectNumber, Properties.Resources.StrProjectNumber, TagType.Text),
      new TagField(TagId.ProjectDescription, Properties.Resources.StrProjectDescription, TagType.Text),
      new TagField(TagId.DrawingType, Properties.Resources.StrDrawingType, TagType.Text, null, false),
      new TagField(TagId.Series, Properties.Resources.StrSeries, TagType.Text, null, false),
    };

    /// <summary>
    /// Stays null until the first Get(TagId) call fills it.
    /// </summary>
    private static Dictionary<TagId, TagField>
      _dictCannedTags = null;
  }
}
