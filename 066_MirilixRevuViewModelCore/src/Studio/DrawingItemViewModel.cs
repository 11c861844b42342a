/*
 * Wraps one published sheet version and its discipline as a drawing item for display. The display
 * strings are derived on each read from the current version info, while the cached flag and the
 * thumbnail bytes are fetched lazily from the drawing provider and kept until reset. UpdateInfo
 * swaps in newer info for the same drawing number and raises change notifications for the derived
 * properties. It discards the stored cached flag and thumbnail when the version Id changes, and
 * drops the thumbnail alone when it has no result. ResetIsCached lets callers force the cached
 * flag to be queried again on the next read.
 */
#region Namespaces

using System;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;

#endregion Namespaces

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <inheritdoc cref="IDrawingItemViewModel" />
    public class DrawingItemViewModel : StudioItemViewModel, IDrawingItemViewModel, IKeyed
    {
        #region Private Members

        private readonly IDrawingProvider _drawingProvider;

        /// <summary>
        /// Null means the provider has not been asked yet; IsCached fills it on first read, and
        /// ResetIsCached returns it to null.
        /// </summary>
        private bool? _isCached;
        /// <summary>
        /// Stays null until Thumbnail is first read; the task created then is kept, so the provider
        /// is asked once per reset.
        /// </summary>
        private INotifyTask<byte[]> _thumbnail;
        private DrawingSheetVersionInfo _versionInfo;
        private DrawingDisciplineInfo _disciplineInfo;
        private readonly INotifyTask<string> _icon = NotifyTask.FromResult("Resources/Studio/studio_drawings<theme>.svg");

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// The base Drawing Item View Model.
        /// </summary>
        /// <param name="sheetVersionInfo">The sheetVersionInfo for the Drawing.</param>
        /// <param name="disciplineInfo">The discipline info for the Drawing.</param>
        /// <param name="drawingProvider">The Drawing Provider.</param>
        public DrawingItemViewModel(DrawingSheetVersionInfo sheetVersionInfo, DrawingDisciplineInfo disciplineInfo, IDrawingProvider drawingProvider)
        {
            _versionInfo = sheetVersionInfo ?? throw new ArgumentNullException(nameof(sheetVersionInfo));
            _disciplineInfo = disciplineInfo ?? throw new ArgumentNullException(nameof(Discipline));
            _drawingProvider = drawingProvider ?? throw new ArgumentNullException(nameof(drawingProvider));

            // Enforces that DisciplineInfo always describes the discipline named by
            // VersionInfo.DisciplineId; UpdateInfo applies the same rule.
            if (sheetVersionInfo.DisciplineId != disciplineInfo.Id)
                throw new ArgumentException(nameof(sheetVersionInfo) + " cannot have different discipline as disciplineInfo");
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The SheetVersion info this DrawingItem relates to.
        /// </summary>
        public DrawingSheetVersionInfo VersionInfo => _versionInfo;

        /// <summary>
        /// The Collection/Discipline info this Drawing relates to.
        /// </summary>
        public DrawingDisciplineInfo DisciplineInfo => _disciplineInfo;

        /// <inheritdoc />
        public override string Name => VersionInfo.DrawingNumber + Environment.NewLine + VersionInfo.Title;

        /// <inheritdoc />
        public string DrawingNumber => VersionInfo.DrawingNumber;

        /// <inheritdoc />
        public string DrawingTitle => VersionInfo.Title;

        /// <summary>
        /// A unique key built from the drawing number for referencing within a collection.
        /// </summary>
        public virtual string Key => VersionInfo.DrawingNumber;

        /// <summary>
        /// True only when PublishVersion is present and above 1, so a null version or version 1
        /// shows no badge, while version 3 shows it.
        /// </summary>
        private bool HasVersions => VersionInfo.PublishVersion.HasValue && VersionInfo.PublishVersion > 1;

        /// <inheritdoc />
        public string BadgeIcon => HasVersions ? "Resources/Studio/studio_badge_versions.svg" : string.Empty;

        /// <inheritdoc />
        public string BadgeToolTip => HasVersions ? CoreLoc.Translated.StrVersions : string.Empty;

        /// <summary>
        /// The creation date of the Drawing.
        /// </summary>
        public override DateTime Created => VersionInfo.CreatedUtc.LocalDateTime;

        /// <summary>
        /// The person who created the Drawing.
        /// </summary>
        public override string CreatedBy => VersionInfo.CreatedBy;

        /// <summary>
        /// The discipline of the drawing.
        /// </summary>
        public int Discipline => VersionInfo.DisciplineId;

        /// <summary>
        /// The discipline display text.
        /// </summary>
        public string DisciplineDisplay => LocalizedDisciplineTitleLookup.GetLocalizedDiscipline(Discipline, VersionInfo.Discipline);

        /// <summary>
        /// The created date display text.
        /// </summary>
        public string CreatedDisplay => VersionInfo.CreatedUtc.ToLocalTime().ToString("g");

        /// <summary>
        /// The issued date display text.
        /// </summary>
        public string IssuedDisplay => VersionInfo.IssuedUtc?.ToLocalTime().ToString("d") ?? string.Empty;

        /// <summary>
        /// The version display text.
        /// </summary>
        public string VersionDisplay => VersionInfo.PublishVersion.HasValue ? $@"V{VersionInfo.PublishVersion}" : string.Empty;

        /// <inheritdoc />
        public override INotifyTask<string> Icon => _icon;

        /// <inheritdoc />
        public bool IsCached => _isCached ?? (_isCached = _drawingProvider.GetIsSheetVersionCached(VersionInfo)).Value;

        /// <inheritdoc />
        public virtual INotifyTask<byte[]> Thumbnail => _thumbnail ?? (_thumbnail = NotifyTask.Create(GetThumbnail(), null));

        #endregion Public Properties

        #region Public Methods

        /// <inheritdoc/>
        public void UpdateInfo(DrawingSheetVersionInfo sheetVersionInfo, DrawingDisciplineInfo disciplineInfo)
        {
            if (sheetVersionInfo == null) throw new ArgumentNullException(nameof(sheetVersionInfo));
            if (disciplineInfo == null) throw new ArgumentNullException(nameof(disciplineInfo));
            // Key and DrawingNumber both come from the version info, so allowing a different
            // number would leave the item filed under a stale key in a keyed collection.
            if (sheetVersionInfo.DrawingNumber != DrawingNumber) throw new ArgumentException(nameof(sheetVersionInfo) + " cannot have different DrawingNumber");
            if (sheetVersionInfo.DisciplineId != disciplineInfo.Id) throw new ArgumentException(nameof(sheetVersionInfo) + " cannot have different discipline as disciplineInfo");

            // Notifications are raised only when the incoming info differs from the current info,
            // so refreshing with identical data raises nothing.
            if (!_versionInfo.Equals(sheetVersionInfo))
            {
                var oldValue = _versionInfo;
                _versionInfo = sheetVersionInfo;
                RaisePropertyChanged(nameof(VersionInfo));

                // Called after the field is replaced, so handlers reacting to these notifications
                // read the new values.
                OnInfoChanged(oldValue, sheetVersionInfo);
            }

            // Only DisciplineInfo is raised here because DisciplineDisplay and Discipline are
            // derived from VersionInfo, not from this object.
            if (!_disciplineInfo.Equals(disciplineInfo))
            {
                _disciplineInfo = disciplineInfo;
                RaisePropertyChanged(nameof(DisciplineInfo));
            }
        }

        /// <summary>
        /// Reset the IsCached value so that it is regenerated next time it is required.
        /// </summary>
        public void ResetIsCached()
        {
            // Raises only when a value was held, so resetting a flag that was never read is
            // silent; the next IsCached read queries the provider again.
            if (_isCached != null)
            {
                _isCached = null;
                RaisePropertyChanged(nameof(IsCached));
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Call by UpdateInfo to test and update properties that affected by info.
        /// </summary>
        private void OnInfoChanged(DrawingSheetVersionInfo oldValue, DrawingSheetVersionInfo newValue)
        {
            // Every display property derived from VersionInfo is raised on any change.
            // DrawingNumber is left out because UpdateInfo forbids changing it.
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(DrawingTitle));
            RaisePropertyChanged(nameof(Created));
            RaisePropertyChanged(nameof(CreatedBy));
            RaisePropertyChanged(nameof(Discipline));
            RaisePropertyChanged(nameof(DisciplineDisplay));

            RaisePropertyChanged(nameof(CreatedDisplay));
            RaisePropertyChanged(nameof(IssuedDisplay));
            RaisePropertyChanged(nameof(VersionDisplay));

            // A different Id means a different sheet version, so the stored cached flag and
            // thumbnail belong to the old version and are dropped. The badge properties are raised
            // only in this branch.
            if (oldValue.Id != newValue.Id)
            {
                ResetIsCached();
                ResetThumbnail();
                RaisePropertyChanged(nameof(BadgeIcon));
                RaisePropertyChanged(nameof(BadgeToolTip));
            }
            else if (_thumbnail?.Result == null)
            {
                // Same version, but a thumbnail task whose Result is null is dropped so the next
                // read fetches again; when no task exists, ResetThumbnail does nothing.
                ResetThumbnail();
            }
        }

        private void ResetThumbnail()
        {
            if (_thumbnail != null)
            {
                _thumbnail = null;
                // Raising Thumbnail makes readers fetch the property again, which creates a fresh
                // task from GetThumbnail.
                RaisePropertyChanged(nameof(Thumbnail));
            }
        }

        private async Task<byte[]> GetThumbnail()
        {
            // The null-conditional turns a null result from the provider into a null byte array
            // instead of an exception. CancellationToken.None means this fetch is never cancelled
            // from here.
            return (await _drawingProvider.GetThumbnail(VersionInfo, System.Threading.CancellationToken.None))?.ReadAllBytes();
        }

        #endregion Protected Methods
    }
}
