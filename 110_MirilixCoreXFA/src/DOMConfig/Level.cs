using System;
using System.Globalization;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies a level setting.<br/>
	///  Content: an integer; values greater than 0 are treated as true.<br/>
	/// </summary>
	internal class Level : ConfigurationElement
	{
		public override string className => "level";

		public Level(XElement pElem) : base(pElem) { }

		/// <summary>
		///  Gets whether the content is an integer greater than 0.<br/>
		/// </summary>
		public bool Content
		{
			get
			{
				// A literal "0" returns false before any parsing is attempted.
				if (_content == "0")
				{
					return false;
				}

				//Convert to number if it is string
				if (int.TryParse(_content, NumberStyles.Integer, XFAUtil.NFI, out int output))
				{
					// Only positive integers count as true. For example, "3" gives true, while
					// "-1" gives false.
					return output > 0;
				}
				// Non-numeric, empty or overflowing text gives false.
				return false;
			}
		}
	}
}
