using System.Collections.Generic;
using DradeZa.Annotations;

namespace Mirilix.Framework.View
{
	public partial class DocumentContext
	{

		#region Sub-selection

		/// <summary>
		/// The markups selected inside the active group.
		/// </summary>
		public List<Annotation> ActiveSubGroup
		{
			get { return m_lstSelectedInGroupAnnotations; }
		}

		/// <summary>
		/// The cutout of the active area markup being worked on; -1 when none is.
		/// </summary>
		public int SelectedCutoutIndex { get; set; } = -1;

		#endregion Sub-selection
	}
}
