/*
 * Read-only view of one laid-out form item as the viewer sees it: name, parent and SOM address,
 * anchor and box in points, margins, split type, border, paragraph, presence, script node and
 * tooltip. GetMatchingFullSOMs takes a SOM expression and yields full expressions. Two events let
 * a listener hear of property changes and of error-state changes.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFAContent
	{

		string Name { get; }
		string ParentUniqueName { get; }

		IXFAContent Parent { get; }
		SOMExpression SOMExpression { get; }
		IEnumerable<ISOMExpression> GetMatchingFullSOMs(ISOMExpression som);
		FieldType FieldType { get; }

		AnchorType AnchorType { get; }
		float X { get; }
		float Y { get; }
		float W { get; }
		float H { get; }

		float MarginTopPts { get; }
		float MarginBottomPts { get; }
		float MarginRightPts { get; }
		float MarginLeftPts { get; }

		LayoutContentSplitType SplitType { get; }
		string FullName { get; }

		IBorder Border { get; }
		IPara Para { get; }
		Presence Presence { get; }

		IJSXFANode JSXFANode { get; }

		
		event EventHandler<InvokeContentRedrawArgs> XFANodePropertyChanged;
        event EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged;

        string ToolTip { get; } 
    }
}
