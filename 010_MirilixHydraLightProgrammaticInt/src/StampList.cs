using System;
using System.Collections;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// A list of Stamp objects.
	/// </summary>
	[Serializable()]
	public class StampList
	{
		private ArrayList self;
		
		/// <summary>
		/// StampList constructor.
		/// </summary>
		public StampList ()
		{
			self = new ArrayList ();
		}
		
		/// <summary>
		/// Gets or sets the element at the specifed index.
		/// </summary>
		public IStamp this[int index]
		{
			get
			{
				return (IStamp)self[index];
			}
			set
			{
				self[index] = value;
			}
		}

		/// <summary>
		/// Removes the element at the specifed index.
		/// </summary>
		/// <param name="index">
		/// The index of the element to remove.
		/// </param>
		public void RemoveAt(int index)
		{
			self.RemoveAt (index);
		}

		/// <summary>
		/// Inserts an element into the StampList at the specified index.
		/// </summary>
		/// <param name="index">
		/// The index at which the Stamp is inserted.
		/// </param>
		/// <param name="value">
		/// The Stamp to insert.
		/// </param>
		public void Insert(int index, IStamp value)
		{
			self.Insert(index, value);
		}

		/// <summary>
		/// Removes an element from the StampList.
		/// </summary>
		/// <param name="value">
		/// The Stamp to remove.
		/// </param>
		public void Remove(IStamp value)
		{
			self.Remove(value);
		}

		/// <summary>
		/// Determines whether a specified Stamp is the collection.
		/// </summary>
		/// <param name="value">
		/// The Stamp to check.
		/// </param>
		/// <returns>
		/// true, if value is found in the StampList; otherwise, false.
		/// </returns>
		public bool Contains(IStamp value)
		{
			return self.Contains(value);
		}

		/// <summary>
		/// Removes all elements from the StampList.
		/// </summary>
		public void Clear()
		{
			self.Clear ();
		}

		/// <summary>
		/// Locates a specified Stamp within the StampList.
		/// </summary>
		/// <param name="value">
		/// The Stamp to locate.
		/// </param>
		/// <returns>
		/// The index of the Stamp parameter, if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(IStamp value)
		{
			return self.IndexOf(value);
		}

		/// <summary>
		/// Creates and adds a new empty <c>Stamp</c> object to the <c>StampList</c>.
		/// </summary>
		/// <returns>The new <c>Stamp</c>.</returns>
		public IStamp Add()
		{
			IStamp value = new Stamp();
			self.Add(value);
			return value;
		}

		/// <summary>
		/// Creates and adds a new empty <c>Stamp</c> object with some properties
		/// to the <c>StampList</c>.
		/// 
		/// <param name="x" type="int">
		///     <para>
		///   The x-coordinate in pixels of the placed stamp.
		///     </para>
		///   </param>
		/// <param name="y" type="int">
		///     <para>
		///   The y-coordinate in pixels of the placed stamp.
		///     </para>
		///   </param>
		/// <param name="brxFilename" type="string">
		///     <para>
		///   The filename for the stamp.
		///     </para>
		///   </param></summary>
		/// <returns>The new <c>Stamp</c>.</returns>
		public IStamp Add(int x, int y, string brxFilename)
		{
			IStamp value = this.Add();
			value.X = x;
			value.Y = y;
			value.BRXFilename = brxFilename;
			return value;
		}

		/// <param name="x" type="int">
		///     <para>
		///   The x-coordinate in pixels of the placed stamp.
		///     </para>
		///   </param>
		/// <param name="y" type="int">
		///     <para>
		///   The y-coordinate in pixels of the placed stamp.
		///     </para>
		///   </param>
		/// <param name="brxFilename" type="string">
		///     <para>
		///   The filename for the stamp.
		///     </para>
		///   </param>
		/// <param name="page" type="int">
		///     <para>
		///   The page number of the PDF the stamp will be overlain. Page numbers start
		///   at 1. A page number of 0 specifies the first, last, odd or even
		///   pages depending on the type of conversion
		/// </para>
		///   </param>
		/// <param name="opacity" type="int">
		/// <para>The stamp opacity: an integer from 0 to 100.</para>
		/// </param>
		/// <param name="blendMode" type="BlendModeEnum">
		/// <para>
		/// The type of raster operation to perform to blend the stamp
		/// into the page.
		/// <see cref="BlendModeEnum" />
		/// </para>
		/// </param>
		public IStamp Add(
			int x, 
			int y, 
			string brxFilename, 
			int page, 
			int opacity, 
			BlendModeEnum blendMode)
		{
			IStamp newStamp = this.Add(x, y, brxFilename);
			newStamp.Page = page;
			newStamp.Opacity = opacity;
			newStamp.BlendMode = blendMode;
			return newStamp;
		}

		/// <param name="x" type="int">
		/// <para>The x-coordinate in pixels of the placed stamp.</para>
		/// </param>
		/// <param name="y" type="int">
		///     <para>
		///   The y-coordinate in pixels of the placed stamp.
		///     </para>
		///   </param>
		/// <param name="brxFilename" type="string">
		///     <para>
		///   The filename for the stamp.
		///     </para>
		///   </param>
		/// <param name="page" type="int">
		///     <para>
		///   The page number of the PDF the stamp will be overlain. Page numbers start
		///   at 1. A page number of 0 specifies the first, last, odd or even
		///   pages depending on the type of conversion
		/// </para>
		///   </param>
		/// <param name="opacity" type="int">
		/// <para>The stamp opacity: an integer from 0 to 100.</para>
		/// </param>
		/// <param name="rotation" type="int">
		/// <para>The rotation in degrees to rotate the stamp. Rotation occurs in the same
		/// direction as standard acad rotation: counter-clockwise. In the current version,
		/// rotation only occurs around the stamp-origin.</para>
		/// </param>
		/// <param name="blendMode" type="BlendModeEnum">
		/// <para>
		/// The type of raster operation to perform to blend the stamp
		/// into the page.
		/// <see cref="BlendModeEnum" />
		/// </para>
		/// </param>
		public IStamp Add(
			int x, 
			int y, 
			string brxFilename, 
			int page, 
			int opacity, 
			int rotation, 
			BlendModeEnum blendMode)
		{
			IStamp newStamp = this.Add(x, y, brxFilename);
			newStamp.Page = page;
			newStamp.Opacity = opacity;
			newStamp.Rotation = rotation;
			newStamp.BlendMode = blendMode;
			return newStamp;
		}
		
		/// <param name="x" type="int">
		/// <para>The x-coordinate in pixels of the placed stamp.</para>
		/// </param>
		/// <param name="y" type="int">
		/// <para>The y-coordinate in pixels of the placed stamp.</para>
		/// </param>
		/// <param name="brxFilename" type="string">
		/// <para>The filename for the stamp.</para>
		/// </param>
		/// <param name="page" type="int">
		/// <para>
		/// The page number of the PDF the stamp will be overlain. Page numbers start
		/// at 1. A page number of 0 specifies the first, last, odd or even pages
		/// depending on the type of conversion.
		/// </para>
		/// </param>
		/// <param name="opacity" type="int">
		/// <para>The stamp opacity: an integer from 0 to 100.</para>
		/// </param>
		/// <param name="blendMode" type="BlendModeEnum">
		/// <para>
		/// The type of raster operation to perform to blend the stamp
		/// into the page.
		/// <see cref="BlendModeEnum" />
		/// </para>
		/// </param>
		/// <param name="pageOrigin" type="OriginEnum">
		/// <para>
		/// The origin in the PDF page to start the stamp at.
		/// <see cref="OriginEnum" />
		/// </para>
		/// </param>
		/// <param name="stampOrigin" type="OriginEnum">
		/// <para>
		/// The origin in the stamp to start the stamp at.
		/// <see cref="OriginEnum" />
		/// </para>
		/// </param>
		public IStamp Add(
			int x, 
			int y, 
			string brxFilename, 
			int page, 
			int opacity, 
			BlendModeEnum blendMode, 
			OriginEnum pageOrigin, 
			OriginEnum stampOrigin)
		{
			IStamp newStamp = this.Add(x, y, brxFilename, page, opacity, blendMode);
			newStamp.PageOrigin = pageOrigin;
			newStamp.StampOrigin = stampOrigin;
			return newStamp;
		}
		
		/// <param name="x" type="int">
		/// <para>The x-coordinate in pixels of the placed stamp.</para>
		/// </param>
		/// <param name="y" type="int">
		/// <para>The y-coordinate in pixels of the placed stamp.</para>
		/// </param>
		/// <param name="brxFilename" type="string">
		/// <para>The filename for the stamp.</para>
		/// </param>
		/// <param name="page" type="int">
		/// <para>
		/// The page number of the PDF the stamp will be overlain. Page numbers start
		/// at 1. A page number of 0 specifies the first, last, odd or even pages
		/// depending on the type of conversion.
		/// </para>
		/// </param>
		/// <param name="opacity" type="int">
		/// <para>The stamp opacity: an integer from 0 to 100.</para>
		/// </param>
		/// <param name="rotation" type="int">
		/// <para>The rotation in degrees to rotate the stamp. Rotation occurs in the same direction as standard acad rotation: counter-clockwise. In the current version, rotation only occurs around the stamp-origin.</para>
		/// </param>
		/// <param name="blendMode" type="BlendModeEnum">
		/// <para>
		/// The type of raster operation to perform to blend the stamp
		/// into the page.
		/// <see cref="BlendModeEnum" />
		/// </para>
		/// </param>
		/// <param name="pageOrigin" type="OriginEnum">
		/// <para>
		/// The origin in the PDF page to start the stamp at.
		/// <see cref="OriginEnum" />
		/// </para>
		/// </param>
		/// <param name="stampOrigin" type="OriginEnum">
		/// <para>
		/// The origin in the stamp to start the stamp at.
		/// <see cref="OriginEnum" />
		/// </para>
		/// 
		/// </param>
		public IStamp Add(
			int x, 
			int y, 
			string brxFilename, 
			int page, 
			int opacity, 
			int rotation, 
			BlendModeEnum blendMode, 
			OriginEnum pageOrigin, 
			OriginEnum stampOrigin)
		{
			IStamp newStamp = this.Add(x, y, brxFilename, page, opacity, rotation, blendMode);
			newStamp.PageOrigin = pageOrigin;
			newStamp.StampOrigin = stampOrigin;
			return newStamp;
		}
		
		/// <summary>
		/// Appends a collection of Stamp objects to the end of the StampList.
		/// </summary>
		/// <param name="range">
		/// The collection of Stamp objects to append.
		/// </param>
		public void AddRange (ICollection range)
		{
			self.AddRange (range);
		}

		/// <summary>
		/// Gets the number of elements in the StampList.
		/// </summary>
		/// <value>
		/// The number of elements in the StampList.
		/// 
		/// </value>
		public int Count
		{
			get { return self.Count; }
		}

		/// <summary>
		/// Copies the StampList or a portion of it to a one-dimensional array.
		/// </summary>
		/// <param name="array">
		/// The destination one-demensional array to which the StampList contents are copied.
		/// </param>
		/// <param name="index">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(IStamp[] array, int index)
		{
			self.CopyTo(array, index);
		}
	}
}
