/*
 * Implements IChangePermissionsManager with no storage. Each SavedModels get returns a new empty
 * list, while setting SavedModels or calling AddFirstModel only writes a console line, and
 * OnSavedModelsUpdated is declared but not raised here.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Application
{
    public class MockChangePermissionsManager : IChangePermissionsManager
    {
        public MockChangePermissionsManager()
        {
        }

        #region IChangePermissionsManager Members
        public event EventHandler OnSavedModelsUpdated;

        public List<IChangePermissionsModel> SavedModels
        {
            get
            {
                return new List<IChangePermissionsModel>();
            }
            set
            {
                Console.WriteLine("Set SavedModels Property");
            }
        }

        public void AddFirstModel(IChangePermissionsModel pModel)
        {
            Console.WriteLine("AddFirstModel Invoked");
        }
        #endregion
    }
}
