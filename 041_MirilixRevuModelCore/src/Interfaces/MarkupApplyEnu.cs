/*
 * Lists markup apply targets: a new copy of document A or B, both documents, or A or B alone.
 */
namespace Mirilix.Revu.Model.Core.Interfaces
{
	public enum MarkupApplyEnu
	{
		NewCopyDocA,
		NewCopyDocB,
		DocAandB,
		DocA,
		DocB
	}
}
