/*
 * Declares an interaction class that takes all of its behavior from EditField and adds no members
 * beyond a constructor.
 */
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Edit
{
    //-----------------------------------------------------------
    // Edit3D
    //-----------------------------------------------------------
    /// <summary>
    /// Derivative of EditField, but specifically for 3D
    /// </summary>
    public class Edit3D : EditField
        {
        /// <summary>
        /// Forwards all four arguments unchanged to the EditField constructor and sets up no extra
        /// state.
        /// </summary>
        public Edit3D( InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey )
            : base( pInputManager, pUnitsManager, pBatchAnnotationManager, pKey )
            {
            }
        }
    }
