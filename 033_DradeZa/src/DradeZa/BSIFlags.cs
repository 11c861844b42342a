using System;
using System.Collections;
using DradeZa;
using DradeZa.Actions;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.Util;

namespace DradeZa
{
	//-----------------------------------------------------------------------------------------------
	// BSIFlags
	//-----------------------------------------------------------------------------------------------
	/// <summary>
	/// Represents a collection of Flags on an enclosed document
	/// </summary>
	public class BSIFlags : IEnumerable<BSIFlagItem>
	{
		private Document mDocument;
		private ᒂ mArray;
		private List<BSIFlagItem> mFlags;

		//----
		// Constructors
		//----

		internal BSIFlags( Document pDoc, ᒂ pArray )
		{
			mDocument = pDoc;
			mArray = pArray;
			LoadItems();
		}

		internal BSIFlags( Document pDoc )
		{
			mDocument = pDoc;
			mArray = new ᒂ();
			// A newly created array is registered with the document before anything is added, so
			// it can be saved even while it is empty.
			mDocument.ᐁ( mArray );
			LoadItems();
		}

		//----
		// Methods
		//----

		internal ᒍ Reference
		{
			get
			{
				return( mArray.ᐂ() );
			}
		}

		internal ᒂ FlagArray
		{
			get
			{
				return mArray;
			}
		}

		internal void MarkModified()
		{
			mDocument.ᐁ( Reference );
		}

		/// <summary>
		/// Gets the number of flags in the collection
		/// </summary>
		public int Count
		{
			get
			{
				return ( mFlags.Count );
			}
		}

		/// <summary>
		/// Gets the flag at the given index
		/// </summary>
		/// <param name="pIndex">The index of the flag</param>
		/// <returns>The flag at the index</returns>
		public BSIFlagItem this[ int pIndex ]
		{
			get
			{
				return ( mFlags[ pIndex ] );
			}
		}

		/// <summary>
		/// Moves a flag to a new position in the collection
		/// </summary>
		/// <param name="pFlag">The flag to move</param>
		/// <param name="pNewPosition">The position to move the flag to</param>
		public void MoveFlag( BSIFlagItem pFlag, int pNewPosition )
		{
			int aCurPos = mFlags.IndexOf( pFlag );
			if( aCurPos < 0 )
			{
				return;
			}

			// Removing the flag first shifts later positions down by one. For example, moving
			// position 1 to position 4 in five items puts it at index 3 of the shortened list.
			if( aCurPos < pNewPosition )
			{
				pNewPosition--;
			}

			MarkModified();

			mFlags.RemoveAt( aCurPos );
			mArray.ᐂ( ArrayIndex( aCurPos ) );

			// A position past the end is clamped, so the flag is added at the end of the list.
			if( pNewPosition > mFlags.Count )
			{
				pNewPosition = mFlags.Count;
			}
			mFlags.Insert( pNewPosition, pFlag );
			mArray.ᐂ( ArrayIndex( pNewPosition ), pFlag.ᐁ() );
		}

		/// <summary>
		/// Adds a new flag to the collection
		/// </summary>
		/// <param name="pTitle">The title of the flag</param>
		/// <param name="pAction">The action of the flag</param>
		/// <returns>The new flag, or null if no title was given</returns>
		public BSIFlagItem Add( string pTitle, AAction pAction, System.Drawing.Color pColor,
			OutlineItem.OutlineItemFlagEnu pStyle )
		{
			// Only a null title is refused; an empty title still makes a flag.
			if( pTitle == null )
			{
				return ( null );
			}

			MarkModified();
			BSIFlagItem aNew = new BSIFlagItem( mDocument, pTitle, pAction, pColor, pStyle );
			InsertSorted( aNew );
			return ( aNew );
		}

		/// <summary>Adds a flag that points to the location of a supplied annotation.</summary>
		/// <param name="pMarkup">The annotation to which the flag is to point.</param>
		/// <returns>The <see cref="BSIFlagItem"/> that has been created.</returns>
		public BSIFlagItem Add( AnnotationMarkup pMarkup )
		{
			MarkModified();
			BSIFlagItem aNew = new BSIFlagItem( mDocument, pMarkup );
			InsertSorted( aNew );
			return ( aNew );
		}

		/// <summary>
		/// Creates a BSIFlagItem and Adds it to the internal flag array and collection
		/// </summary>
		/// <param name="pObj">The object that represents the flagbook in the pdf file (the dictionary)</param>
		/// <returns>A new flag item</returns>
		internal BSIFlagItem AddExisting( ᒍ pObj )
		{
			ᐇ aBFDict = mDocument.hqc( pObj ) as ᐇ;
			if( aBFDict != null )
			{
				MarkModified();
				BSIFlagItem aNew = new BSIFlagItem( mDocument, aBFDict );
				// Existing flags are added at the end without sorting, keeping the order in which
				// they are loaded.
				mArray.ᐁ( aNew.ᐁ() );
				mFlags.Add( aNew );
				return ( aNew );
			}
			return ( null );
		}

		/// <summary>
		/// The new flag goes before the first flag on a later page, so flags on the same page keep
		/// the order in which they were added. Flags with no target page always go at the end and
		/// are skipped when comparing.
		/// </summary>
		private void InsertSorted( BSIFlagItem pItem )
		{
			// We need to assure the flag is sorted in the correct order
			int aTarget = mFlags.Count;
			Page aPage = pItem.TargetPage;
			if( aPage != null )
			{
				for( int aX = 0;aX < mFlags.Count;aX++ )
				{
					Page aImp = mFlags[ aX ].TargetPage;
					if( aImp != null )
					{
						if( aPage.Index < aImp.Index )
						{
							aTarget = aX;
							break;
						}
					}
				}
			}

			if( aTarget == mFlags.Count )
			{
				mArray.ᐁ( pItem.ᐁ() );
				mFlags.Add( pItem );
			}
			else
			{
				mArray.ᐂ( ArrayIndex( aTarget ), pItem.ᐁ() );
				mFlags.Insert( aTarget, pItem );
			}
		}

		/// <summary>
		/// Deletes a flag and its markup
		/// </summary>
		/// <param name="pFlag">The flag to delete</param>
		/// <returns>Whether the flag was deleted</returns>
		public bool Delete( BSIFlagItem pFlag )
		{
			return ( Delete( pFlag, true ) );
		}

		/// <summary>
		/// Deletes a flag
		/// </summary>
		/// <param name="pFlag">The flag to delete</param>
		/// <param name="pDeleteMarkup">Whether to also delete the flag's markup</param>
		/// <returns>Whether the flag was deleted</returns>
		public bool Delete( BSIFlagItem pFlag, bool pDeleteMarkup )
		{
			if( pFlag != null )
			{
				int aCurPos = mFlags.IndexOf( pFlag );
				if( aCurPos >= 0 )
				{
					MarkModified();
					// The array entry is removed before the list entry, at the array index that
					// matches the list index.
					mArray.ᐂ( ArrayIndex( aCurPos ) );
					mFlags.RemoveAt( aCurPos );
					if( pDeleteMarkup && pFlag.Markup != null )
						pFlag.Markup.Page.DeleteAnnotation( pFlag.Markup );
					return ( true );
				}
			}
			return ( false );
		}

		private void LoadItems()
		{
			mFlags = new List<BSIFlagItem>();
			for( int aC = 0;aC < mArray.ᐁ();aC++ )
			{
				// Entries that do not resolve to a dictionary are skipped, so Count can be less
				// than the array length and indexes may no longer line up with the array.
				ᐇ aObj = mDocument.hqf( mArray.ᐁ( aC ) ) as ᐇ;
				if( aObj != null )
				{
					BSIFlagItem aItem = new BSIFlagItem( mDocument, aObj );
					mFlags.Add( aItem );
				}
			}
		}

		private int ArrayIndex( int pListIndex )
		{
			int aFound = 0;
			for( int aC = 0;aC < mArray.ᐁ();aC++ )
			{
				if( mDocument.hqf( mArray.ᐁ( aC ) ) is ᐇ )
				{
					if( aFound == pListIndex )
						return ( aC );
					aFound++;
				}
			}
			return ( mArray.ᐁ() );
		}

		public IEnumerator<BSIFlagItem> GetEnumerator()
		{
			foreach( BSIFlagItem aItem in mFlags )
				yield return aItem;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach( BSIFlagItem aItem in mFlags )
				yield return aItem;
		}
	}   // BSIFlags
}
