/*
 * Editing interaction that keeps EditField's behaviour and only reports AddDigitalSignature as its
 * add mode.
 */
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Redline.View.DocumentTab.Page;

namespace Mirilix.Redline.View.Input.Edit
{
	public class EditDigitalSignature : EditField
	{
		protected override InteractionModeEnu AddMode => InteractionModeEnu.AddDigitalSignature;

		public EditDigitalSignature(Redline pRedline)
			: base(pRedline)
		{
		}
	}
}
