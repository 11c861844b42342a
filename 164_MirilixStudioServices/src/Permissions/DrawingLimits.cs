/*
 * Holds an upload limit status and raises PropertyChanged through the weak notifier base only when
 * a set changes the value, so assigning the same status twice notifies just once.
 */
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Studio.Services.Permissions
{
    public class DrawingLimits : WeakPropertyChangedNotifier, IDrawingLimits
    {
        UploadLimitStatusEnum _uploadLimitStatus;
        public UploadLimitStatusEnum UploadStatus
        {
            get
            {
                return _uploadLimitStatus;
            }

            set
            {
                if(value != _uploadLimitStatus)
                {
                    _uploadLimitStatus = value;
                    RaisePropertyChanged(nameof(UploadStatus));
                }
            }
        }  
    }
}
