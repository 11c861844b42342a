using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Revu.Model.Core
{
    /// <summary>
    /// Object that contains the total and current measurement numbers that
    /// are shown in the Review Center under the document properties dockable
    /// plugin.
    /// </summary>
    public class MeasurementTotalsModel : WeakPropertyChangedNotifier
    {
        /// <summary>
        /// This is the number to set a special class of measurements to if any number comes out
        /// or if they are otherwise not applicable.
        /// </summary>
        public const int NOT_APPLICABLE_MEASUREMENT = int.MinValue;

        /// <summary>
        /// Each current field has a matching running total below. Count is an int, while every
        /// other measurement is a float.
        /// </summary>
        float _currentAngle;
        float _currentArea;
        int _currentCount;
        float _currentDiameter;
        float _currentLength;
        float _currentPerimeter;
        float _currentPolyLength;
        float _currentRadius;
        float _currentVolume;

        /// <summary>
        /// Totals change only through their setters. Nothing in this class adds current values into
        /// them, so callers must do the accumulation.
        /// </summary>
        float _totalAngle;
        float _totalArea;
        int _totalCount;
        float _totalDiameter;
        float _totalLength;
        float _totalPerimeter;
        /// <summary>
        /// The temp fields hold a total's value from before uncommitted measurements were added.
        /// See the TempTotalPerimeter summary.
        /// </summary>
        float _tempTotalPerimeter;
        float _totalPolyLength;
        float _tempTotalPolylength;
        float _totalRadius;
        float _totalVolume;


        /// <summary>
        /// Current angle.
        /// </summary>
        public float CurrentAngle
        {
            // Every property below follows this pattern. The backing field is written, and the
            // notification raised, only when the new value differs from the stored one.
            get => _currentAngle;
            set
            {
                // Float comparison is exact, so 1.0f then 1.0000001f still raises a change. NaN
                // never equals itself, so assigning NaN raises the event on every set, even if the
                // field already holds NaN.
                if (_currentAngle != value)
                {
                    _currentAngle = value;
                    // The field is updated before the event is raised, so listeners reading the
                    // property inside the handler see the new value. The name comes from nameof,
                    // which keeps it in step with a property rename.
                    RaisePropertyChanged(nameof(CurrentAngle));
                }
            }
        }

        /// <summary>
        /// Current area.
        /// </summary>
        public float CurrentArea
        {
            get => _currentArea;
            set
            {
                if (_currentArea != value)
                {
                    _currentArea = value;
                    RaisePropertyChanged(nameof(CurrentArea));
                }
            }
        }

        /// <summary>
        /// Current count.
        /// </summary>
        public int CurrentCount
        {
            // CurrentCount and TotalCount can hold NOT_APPLICABLE_MEASUREMENT (int.MinValue)
            // exactly. On a float property, that constant becomes -2147483648f.
            get => _currentCount;
            set
            {
                if (_currentCount != value)
                {
                    _currentCount = value;
                    RaisePropertyChanged(nameof(CurrentCount));
                }
            }
        }

        /// <summary>
        /// Current diameter.
        /// </summary>
        public float CurrentDiameter
        {
            get => _currentDiameter;
            set
            {
                if (_currentDiameter != value)
                {
                    _currentDiameter = value;
                    RaisePropertyChanged(nameof(CurrentDiameter));
                }
            }
        }

        /// <summary>
        /// Current length.
        /// </summary>
        public float CurrentLength
        {
            get => _currentLength;
            set
            {
                if (_currentLength != value)
                {
                    _currentLength = value;
                    RaisePropertyChanged(nameof(CurrentLength));
                }
            }
        }

        /// <summary>
        /// Current perimeter.
        /// </summary>
        public float CurrentPerimeter
        {
            get => _currentPerimeter;
            set
            {
                if (_currentPerimeter != value)
                {
                    _currentPerimeter = value;
                    RaisePropertyChanged(nameof(CurrentPerimeter));
                }
            }
        }

        /// <summary>
        /// Current poly length.
        /// </summary>
        public float CurrentPolyLength
        {
            get => _currentPolyLength;
            set
            {
                if (_currentPolyLength != value)
                {
                    _currentPolyLength = value;
                    RaisePropertyChanged(nameof(CurrentPolyLength));
                }
            }
        }

        /// <summary>
        /// Current radius.
        /// </summary>
        public float CurrentRadius
        {
            get => _currentRadius;
            set
            {
                if (_currentRadius != value)
                {
                    _currentRadius = value;
                    RaisePropertyChanged(nameof(CurrentRadius));
                }
            }
        }

        /// <summary>
        /// Current volume.
        /// </summary>
        public float CurrentVolume
        {
            get => _currentVolume;
            set
            {
                if (_currentVolume != value)
                {
                    _currentVolume = value;
                    RaisePropertyChanged(nameof(CurrentVolume));
                }
            }
        }

        /// <summary>
        /// Running total for angles
        /// </summary>
        public float TotalAngle
        {
            get => _totalAngle;
            set
            {
                if (_totalAngle != value)
                {
                    _totalAngle = value;
                    RaisePropertyChanged(nameof(TotalAngle));
                }
            }
        }

        /// <summary>
        /// Running total for areas.
        /// </summary>
        public float TotalArea
        {
            get => _totalArea;
            set
            {
                if (_totalArea != value)
                {
                    _totalArea = value;
                    RaisePropertyChanged(nameof(TotalArea));
                }
            }
        }

        /// <summary>
        /// Running total for counts.
        /// </summary>
        public int TotalCount
        {
            get => _totalCount;
            set
            {
                // No overflow check is made, so adding past int.MaxValue would wrap when run
                // unchecked.
                if (_totalCount != value)
                {
                    _totalCount = value;
                    RaisePropertyChanged(nameof(TotalCount));
                }
            }
        }

        /// <summary>
        /// Running total for diameters.
        /// </summary>
        public float TotalDiameter
        {
            get => _totalDiameter;
            set
            {
                if (_totalDiameter != value)
                {
                    _totalDiameter = value;
                    RaisePropertyChanged(nameof(TotalDiameter));
                }
            }
        }

        /// <summary>
        /// Running total for lengths.
        /// </summary>
        public float TotalLength
        {
            get => _totalLength;
            set
            {
                if (_totalLength != value)
                {
                    _totalLength = value;
                    RaisePropertyChanged(nameof(TotalLength));
                }
            }
        }

        /// <summary>
        /// Running total for perimeters.
        /// </summary>
        public float TotalPerimeter
        {
            get => _totalPerimeter;
            set
            {
                if (_totalPerimeter != value)
                {
                    _totalPerimeter = value;
                    RaisePropertyChanged(nameof(TotalPerimeter));
                }
            }
        }

        /// <summary>
        /// Temporary storage to track the previous value of the totals when measurements are not
        /// yet committed. Need to do it this way since the DocumentPropertiesPluginViewModel only watches the
        /// MeasurmentTotalsModel and since we will no longer be recomputing totals on render, we need a way
        /// to put in a push model rather than a pull one to update the DataBindings in the DocumentPropertiesPluginView.
        /// </summary>
        public float TempTotalPerimeter
        {
            get => _tempTotalPerimeter;
            set
            {
                // The temp totals notify like the visible totals, so a binding to them refreshes
                // as soon as they are pushed.
                if (_tempTotalPerimeter != value)
                {
                    _tempTotalPerimeter = value;
                    RaisePropertyChanged(nameof(TempTotalPerimeter));
                }
            }
        }

        /// <summary>
        /// Running total for poly lengths.
        /// </summary>
        public float TotalPolylength
        {
            get => _totalPolyLength;
            set
            {
                if (_totalPolyLength != value)
                {
                    _totalPolyLength = value;
                    RaisePropertyChanged(nameof(TotalPolylength));
                }
            }
        }

        /// <summary>
        /// Temporary storage to track the previous value of the totals when measurements are not
        /// yet committed. Need to do it this way since the DocumentPropertiesPluginViewModel only watches the
        /// MeasurmentTotalsModel and since we will no longer be recomputing totals on render, we need a way
        /// to put in a push model rather than a pull one to update the DataBindings in the DocumentPropertiesPluginView.
        /// </summary>
        public float TempTotalPolylength
        {
            get => _tempTotalPolylength;
            set
            {
                if (_tempTotalPolylength != value)
                {
                    _tempTotalPolylength = value;
                    RaisePropertyChanged(nameof(TempTotalPolylength));
                }
            }
        }

        /// <summary>
        /// Running total for radii.
        /// </summary>
        public float TotalRadius
        {
            get => _totalRadius;
            set
            {
                if (_totalRadius != value)
                {
                    _totalRadius = value;
                    RaisePropertyChanged(nameof(TotalRadius));
                }
            }
        }

        /// <summary>
        /// Running total for volumes.
        /// </summary>
        public float TotalVolume
        {
            get => _totalVolume;
            set
            {
                if (_totalVolume != value)
                {
                    _totalVolume = value;
                    RaisePropertyChanged(nameof(TotalVolume));
                }
            }
        }
    }
}
