/*
 * Runs and queries features by string key; one overload also passes a sender and event args.
 */
using System;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
	public interface IFeatureService
	{
        void ExecuteFeature(string pKey);
        void ExecuteFeature(string pKey, object pSender, EventArgs pArgs);
        bool CanExecuteFeature(string pKey);
        void RefreshFeatures();
	}
}
