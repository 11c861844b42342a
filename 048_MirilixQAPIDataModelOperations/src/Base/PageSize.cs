/*
 * Holds a width and a height as two separate float values with plain get and set and no range
 * checks.
 */
using System;

namespace Mirilix.Q.API.DataModel.Operations.Base
{
	/// <summary>
	/// Simple Width and Height Object
	/// </summary>
	public class PageSize
	{
		private float _width;

		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		private float _height;

		public float Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}
	}
}
