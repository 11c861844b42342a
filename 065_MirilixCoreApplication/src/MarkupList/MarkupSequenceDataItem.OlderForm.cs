/*
 * Pairs a sequence number with its formatted text for a markup list column; the text is displayed
 * and filtered on, while sorting compares only the number.
 */
using System;

using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application.MarkupList
{
   public class MarkupSequenceDataItem : AMarkupDataItem
   {
	  private int _seqVal;

	  public MarkupSequenceDataItem( int pSeqValue, string pFormattedValue, MarkupListColumnDefinition pColumn )
	  {
		 _seqVal = pSeqValue;
		 Data = pFormattedValue;
		 Column = pColumn;
	  }

	  /// <summary>
	  /// For display
	  /// </summary>
	  public override string ToString()
	  {
		 if ( Data == null ) return string.Empty;
		 return Data as string;
	  }

	  /// <summary>
	  /// Filtering
	  /// </summary>
	  public override object GetFilterObject()
	  {
		 if ( Data == null ) return string.Empty;
		 return Data as string;
	  }

	  public override int CompareTo( object obj )
	  {
		 var oItem = obj as MarkupSequenceDataItem;
		 // This item sorts before null or any other type.
		 if ( oItem == null ) return -1;
		 // Numeric order, so 2 precedes 10 even where text "10" would sort first.
		 return _seqVal.CompareTo( oItem._seqVal );
	  }
   }
}
