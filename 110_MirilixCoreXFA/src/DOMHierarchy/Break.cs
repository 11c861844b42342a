using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
  // 9.7 Section XDP Spec 3.3.
  // A Break object is a special case that acts as a direction indicator inside a flow of subforms.
  // It causes a break in content that occurs after it (when before is "auto") and before it (when before is "auto").
  // Break objects are special cases since they can create a new column, page area or
  // subform and populate it until the next break occurs or the container is filled.

  // Attributes
  // after
  // The after attribute represents the action taken after the container is filled.
  // When the value of the container is set by layout processing false, the layout of
  // the subform is completed; no further content is added.
  // after If the value of after is true and the target after attribute is set,
  // the process is repeated for the new target.
  // after The following table describes the values for after.
  // AFTER VALUE DESCRIPTION
  // auto   The position continues at the content's current layout position.
  // manualPage     The position moves to the next page in a page or page set.
  // manualColumn   The position moves to the next column in a page layout.
  // afterTarget The afterTarget attribute is an XPath that references an element within a container element.
  // This container is a target container that you want the content to flow to after the content completes being layed out in the current container.
  // afterTarget When you are using the afterTarget, keep in mind how the containment relations work.
  // A container has a layout, and within a container, you have page areas.
  // Page areas are delineated by a bounding pair of break object elements that you designate the container in the layout parameter element.
  // When processing the afterTarget attribute, if the container is outside the bounding pair of the subform, the subform marks the panel filled and moves onto the next container until it finds an acceptable container.
  // bookendLeader The bookendLeader references a bookend element whose content is to be inserted at the very start of the complete subform instance.
  // bookendTrailer The bookendTrailer references a bookend element whose content is to be inserted at the very end of the complete subform instance.
  // before representing any action you would like taken before the container is filled.
  // When the value of the container is set by layout processing false,
  // the layout of the subform is completed; no further content is added.
  // If the value of before is true and the target before attribute is set,
  // the process is repeated for the new target.
  // before values table
  // AFTER VALUE DESCRIPTION
  // auto   The position continues at the content's current layout position.
  // manualPage     The position moves to the next page in a page or page set.
  // manualColumn   The position moves to the next column in a page layout.
  // beforeTarget The beforeTarget attribute is an XPath that references an element within a container element.
  // This container is a target container that you want the content to flow to before the content completes being layed out in the current container.
  // When you are using the beforeTarget, keep in mind how the containment relations work.
  // A container has a layout, and within a container, you have page areas.
  // Page areas are delineated by a bounding pair of break object elements that you designate the container in the layout parameter element.
  // When processing the beforeTarget attribute, if the container is outside the bounding pair of the subform,
  // the subform marks the panel filled and moves onto the next container until it finds an acceptable container.
  // className The style attribute references a style element whose attributes are to be used as presentation data for this element, superseding the same presentation properties that may be set directly on element’s style attribute.
  // id The id attribute is a string that identifies a unique element within a container. This must be a unique value within the expected scope and is used to uniquely identify the associated state information; normally needed for stateful documents or documents which have the potential to be referenced by another document. Special consideration should be given to spawned instance elements which should always have a unique ID value.
  // name The name attribute in the template describes a user-defined value that distinguishes a subform, exclusion group, field, or draw from any preceding siblings.
  // overflowLeader The overflowLeader references an element whose contents are to be inserted at the start of content that is to be continued on a new instance of the subform after a layout-driven overflow occurs (e.g., instead of explicit overflow nodes in the template).
  // overflowTarget The overflowTarget attribute is an XPath that references a target subform or area whose content is to overflow from this container during the layout stage.
  // A current layout stage item surround an element that contains any declarative relationship data that is manipulated during layout overflow resolution.
  // Unlike the flow linkages mentioned above, overflow resolution provides a means for automatically distributing content from one other area to the next, which may be useful when saving the document until after data has been filled. You create the overflow linkage by:
  // 1.Identifying the target subform or area that is to receive the overflow content.
  // 2.Identifying an element with a layout property, e.g., a field or subform.
  // 3.Adding an overflow element to a subform or an overflowTarget attribute to the layout item to establish the directional relationship between the element that is to be the source of the overflow and the target element to receive the overflow.
  // overflowTrailer The overflowTrailer references an element whose contents are to be inserted after content that is to be continued on a new instance of the subform after a layout-driven overflow occurs.
  // Child Elements
  // Zero or one instances of extras.
  // Element Properties
  // presence default: inactive , previous pageContention , ignore visible
  // Element Attributes
  // <after default="auto">
  //   <830>auto</830>
  //   <831>manualPage</831>
  //   <832>manualColumn</832>
  //   <300>userControl</300>
  // </after>
  // <before default="auto">
  //   <830>auto</830>
  //   <831>manualPage</831>
  //   <832>manualColumn</832>
  //   <300>userControl</300>
  // </before>
  //  <startNew default="false">
  //    <310>true</310>
  //    <488>false</488>
  // </startNew>
  internal class Break : XFANode
  {
    /// <summary>
    /// Break has only one typed child, extras.
    /// </summary>
    private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
    {
      {"extras", typeof(Extras) }
    };
    public override string className => "break";

    public BreakPlacement after;

    public string afterTarget = null;
    public BreakPlacement before;

    public string beforeTarget = null;

    public string bookendLeader = null;
    
    public string bookendTrailer = null;

    public string overflowLeader = null;

    public string overflowTarget = null;

    public string overflowTrailer = null;

    public StartNew startNew;

    /// <summary>
    /// Lazily built from afterTarget on first access and then cached; changing afterTarget later
    /// does not rebuild it.
    /// </summary>
    public LayoutTarget afterLayoutTarget = null;
    public LayoutTarget beforeLayoutTarget = null;
    public Break()
    {

    }

    public Break(XElement pElem)
      : base(pElem)
    {
      ApplyXAttributes(pElem);
    }

    /// <summary>
    /// The cached LayoutTarget objects are not copied, so a clone rebuilds them from its target
    /// strings on first use.
    /// </summary>
    public Break(Break pBreak) : base(pBreak)
    {
      after = pBreak.after;
      afterTarget = pBreak.afterTarget;
      before = pBreak.before;
      beforeTarget = pBreak.beforeTarget;
      bookendLeader = pBreak.bookendLeader;
      bookendTrailer = pBreak.bookendTrailer;
      overflowLeader = pBreak.overflowLeader;
      overflowTarget = pBreak.overflowTarget;
      overflowTrailer = pBreak.overflowTrailer;
      startNew = pBreak.startNew;
    }

    public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
    {
      get { return _childPropertyClassKeys; }
    }

    public Extras Extras => (Extras)GetNode("extras");

    public override XFANode Clone()
    {
      return new Break(this);
    }

    public LayoutTarget AfterLayoutTarget
    {
      get
      {
        // Returns the cached value first; with a null afterTarget this stays null and the check
        // repeats on each call.
        if(afterLayoutTarget != null)
        {
          return afterLayoutTarget;
        }
        if (afterTarget != null)
        {
          afterLayoutTarget = new LayoutTarget(afterTarget);
        }
        return afterLayoutTarget;
      }
    }

    public LayoutTarget BeforeLayoutTarget
    {
      get
      {
        if (beforeLayoutTarget != null)
        {
          return beforeLayoutTarget;
        }
        if (beforeTarget != null)
        {
          beforeLayoutTarget = new LayoutTarget(beforeTarget);
        }
        return beforeLayoutTarget;
      }
    }

    public override void ApplyXAttributes(XElement pElem)
    {
      XAttribute attrib = null;

      // Unrecognised values leave after, before and startNew at their enum defaults.
      if ((attrib = pElem.Attribute("after")) != null) { Enum.TryParse(attrib.Value, out after); }
      if ((attrib = pElem.Attribute("before")) != null) { Enum.TryParse(attrib.Value, out before); }
      // The underscore prefix matches the StartNew member names, since enum names cannot begin
      // with a digit, e.g. "0" parses as _0.
      if ((attrib = pElem.Attribute("startNew")) != null) { Enum.TryParse("_"+ attrib.Value, out startNew); }
      if ((attrib = pElem.Attribute("afterTarget")) != null) { afterTarget = attrib.Value; }
      if ((attrib = pElem.Attribute("beforeTarget")) != null) { beforeTarget = attrib.Value; }
      if ((attrib = pElem.Attribute("bookendLeader")) != null) { bookendLeader = attrib.Value; }
      if ((attrib = pElem.Attribute("bookendTrailer")) != null) { bookendTrailer = attrib.Value; }
      if ((attrib = pElem.Attribute("overflowLeader")) != null) { overflowLeader = attrib.Value; }
      if ((attrib = pElem.Attribute("overflowTarget")) != null) { overflowTarget = attrib.Value; }
      if ((attrib = pElem.Attribute("overflowTrailer")) != null) { overflowTrailer = attrib.Value; }

    }

    /// <summary>
    /// Writes an element with no attributes of its own, so after, before, targets, bookends,
    /// overflow settings and startNew are not written back here; only what the base SerializeRecur
    /// adds appears.
    /// </summary>
    public override XElement SerializeRecur()
    {
      XElement ret = new XElement("break");
    
      return SerializeRecur(ret);
    }

  }


}
