using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions
{
	/// <summary>
	/// Interactions can be pushed onto a stack and popped to go back to the previous one.
	/// </summary>
	public interface IInteractionManager : INotifyPropertyChanged
	{
		IInteraction CurrentInteraction { get; }
		void SetCurrentInteraction(string pKey);
		void SetCurrentInteraction(string pKey, bool pPush);
		void PopInteraction(); //pops most recently pushed interaction raising the interaction pushed before this one
		void ClearInputFlags();
		string DefaultInterractionMode { get; }
		void SetSkipFocusOnInteractionChange();
	}
}
