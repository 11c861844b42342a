/*
 * Defines an assembly-internal editor for one tag type: it loads from a list of tags, exposes the
 * edited value and a null flag, and receives write-only user and enter handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Tags;

namespace Mirilix.Windows.Dialogs.Tags.TagEditors
{
    interface ITagEditCtrl
    {
        ITagEditCtrl Clone();
        TagType Type { get; }
        void Set(List<DradeZa.Tags.Tag> tag);
        Action UserEventHandler { set; }
        Action EnterEventHandler { set; }
        DradeZa.Tags.Tag TagValue { get; }
        TagField TagField { get; set; }
        bool IsNull { get; set; }
    }
}
