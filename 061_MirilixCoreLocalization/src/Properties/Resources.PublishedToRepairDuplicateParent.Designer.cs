namespace Mirilix.Core.Localization.Properties {

    public partial class Resources {

        public static string StrPublished { 
            get {
                return ResourceManager.GetString("StrPublished", resourceCulture);
            }
        }
        
        public static string StrPublishUncompressed { 
            get {
                return ResourceManager.GetString("StrPublishUncompressed", resourceCulture);
            }
        }
        
        public static string StrPublishWithoutRevisions { 
            get {
                return ResourceManager.GetString("StrPublishWithoutRevisions", resourceCulture);
            }
        }
        
        public static string StrPunchkeyImport { 
            get {
                return ResourceManager.GetString("StrPunchkeyImport", resourceCulture);
            }
        }
        
        public static string StrPush { 
            get {
                return ResourceManager.GetString("StrPush", resourceCulture);
            }
        }
        
        public static string StrQuality { 
            get {
                return ResourceManager.GetString("StrQuality", resourceCulture);
            }
        }
        
        public static string StrQualityColon { 
            get {
                return ResourceManager.GetString("StrQualityColon", resourceCulture);
            }
        }
        
        public static string StrQuantity { 
            get {
                return ResourceManager.GetString("StrQuantity", resourceCulture);
            }
        }

        public static string StrQuarterInch { 
            get {
                return ResourceManager.GetString("StrQuarterInch", resourceCulture);
            }
        }
        
        public static string StrQueryNotUnique { 
            get {
                return ResourceManager.GetString("StrQueryNotUnique", resourceCulture);
            }
        }
        
        public static string StrQuestionExportUserDefinedColumns { 
            get {
                return ResourceManager.GetString("StrQuestionExportUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrQuestionImportUserDefinedColumns { 
            get {
                return ResourceManager.GetString("StrQuestionImportUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrQuestionRemoveRecentFile { 
            get {
                return ResourceManager.GetString("StrQuestionRemoveRecentFile", resourceCulture);
            }
        }
        
        public static string StrQueuedX { 
            get {
                return ResourceManager.GetString("StrQueuedX", resourceCulture);
            }
        }
        
        public static string StrQuitRevu { 
            get {
                return ResourceManager.GetString("StrQuitRevu", resourceCulture);
            }
        }

        public static string StrR { 
            get {
                return ResourceManager.GetString("StrR", resourceCulture);
            }
        }
        
        public static string StrR1 { 
            get {
                return ResourceManager.GetString("StrR1", resourceCulture);
            }
        }
        
        public static string StrRadius { 
            get {
                return ResourceManager.GetString("StrRadius", resourceCulture);
            }
        }
        
        public static string StrRadiusCenter { 
            get {
                return ResourceManager.GetString("StrRadiusCenter", resourceCulture);
            }
        }
        
        public static string StrRadiusColon { 
            get {
                return ResourceManager.GetString("StrRadiusColon", resourceCulture);
            }
        }
        
        public static string StrRadiusMeasurementProperties { 
            get {
                return ResourceManager.GetString("StrRadiusMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrRadiusThreePoint { 
            get {
                return ResourceManager.GetString("StrRadiusThreePoint", resourceCulture);
            }
        }
        
        public static string StrRamDrive { 
            get {
                return ResourceManager.GetString("StrRamDrive", resourceCulture);
            }
        }
        
        public static string StrRandom { 
            get {
                return ResourceManager.GetString("StrRandom", resourceCulture);
            }
        }

        public static string StrRangeColon { 
            get {
                return ResourceManager.GetString("StrRangeColon", resourceCulture);
            }
        }
        
        public static string StrRarely { 
            get {
                return ResourceManager.GetString("StrRarely", resourceCulture);
            }
        }
        
        public static string StrRarelyRaster { 
            get {
                return ResourceManager.GetString("StrRarelyRaster", resourceCulture);
            }
        }
        
        public static string StrRasterizeGridColon { 
            get {
                return ResourceManager.GetString("StrRasterizeGridColon", resourceCulture);
            }
        }
        
        public static string StrRasterProcessing { 
            get {
                return ResourceManager.GetString("StrRasterProcessing", resourceCulture);
            }
        }
        
        public static string StrRasterQualityColon { 
            get {
                return ResourceManager.GetString("StrRasterQualityColon", resourceCulture);
            }
        }
        
        public static string StrRateLimit { 
            get {
                return ResourceManager.GetString("StrRateLimit", resourceCulture);
            }
        }
        
        public static string StrRAW { 
            get {
                return ResourceManager.GetString("StrRAW", resourceCulture);
            }
        }
        
        public static string StrReachedLimit { 
            get {
                return ResourceManager.GetString("StrReachedLimit", resourceCulture);
            }
        }
        
        public static string StrRead { 
            get {
                return ResourceManager.GetString("StrRead", resourceCulture);
            }
        }
        
        public static string StrReadDesc { 
            get {
                return ResourceManager.GetString("StrReadDesc", resourceCulture);
            }
        }
        
        public static string StrReadingMarkup { 
            get {
                return ResourceManager.GetString("StrReadingMarkup", resourceCulture);
            }
        }
        
        public static string StrReadingOptions { 
            get {
                return ResourceManager.GetString("StrReadingOptions", resourceCulture);
            }
        }
        
        public static string StrReadingTags { 
            get {
                return ResourceManager.GetString("StrReadingTags", resourceCulture);
            }
        }
        
        public static string StrReadOnly { 
            get {
                return ResourceManager.GetString("StrReadOnly", resourceCulture);
            }
        }
        
        public static string StrReadWrite { 
            get {
                return ResourceManager.GetString("StrReadWrite", resourceCulture);
            }
        }
        
        public static string StrReadWriteDelete { 
            get {
                return ResourceManager.GetString("StrReadWriteDelete", resourceCulture);
            }
        }
        
        public static string StrReadWriteDeleteDesc { 
            get {
                return ResourceManager.GetString("StrReadWriteDeleteDesc", resourceCulture);
            }
        }
        
        public static string StrReadWriteDesc { 
            get {
                return ResourceManager.GetString("StrReadWriteDesc", resourceCulture);
            }
        }
        
        public static string StrReady { 
            get {
                return ResourceManager.GetString("StrReady", resourceCulture);
            }
        }
        
        public static string StrReason { 
            get {
                return ResourceManager.GetString("StrReason", resourceCulture);
            }
        }
        
        public static string StrReasonColon { 
            get {
                return ResourceManager.GetString("StrReasonColon", resourceCulture);
            }
        }
        
        public static string StrReasonFormat { 
            get {
                return ResourceManager.GetString("StrReasonFormat", resourceCulture);
            }
        }
        
        public static string StrReassign { 
            get {
                return ResourceManager.GetString("StrReassign", resourceCulture);
            }
        }
        
        public static string StrRebuild { 
            get {
                return ResourceManager.GetString("StrRebuild", resourceCulture);
            }
        }
        
        public static string StrRebuildMarkups { 
            get {
                return ResourceManager.GetString("StrRebuildMarkups", resourceCulture);
            }
        }
        
        public static string StrRebuildSequencesInDocument { 
            get {
                return ResourceManager.GetString("StrRebuildSequencesInDocument", resourceCulture);
            }
        }

        public static string StrRecalculate { 
            get {
                return ResourceManager.GetString("StrRecalculate", resourceCulture);
            }
        }
        
        public static string StrRecalculateMeasurements { 
            get {
                return ResourceManager.GetString("StrRecalculateMeasurements", resourceCulture);
            }
        }
        
        public static string StrRecalculatePageWarning { 
            get {
                return ResourceManager.GetString("StrRecalculatePageWarning", resourceCulture);
            }
        }
        
        public static string StrRecalculateScaleChangesMessage { 
            get {
                return ResourceManager.GetString("StrRecalculateScaleChangesMessage", resourceCulture);
            }
        }
        
        public static string StrRecalculateViewportWarning { 
            get {
                return ResourceManager.GetString("StrRecalculateViewportWarning", resourceCulture);
            }
        }
        
        public static string StrRecalibrate { 
            get {
                return ResourceManager.GetString("StrRecalibrate", resourceCulture);
            }
        }
        
        public static string StrRecent { 
            get {
                return ResourceManager.GetString("StrRecent", resourceCulture);
            }
        }
        
        public static string StrRecentAmpEllipsis { 
            get {
                return ResourceManager.GetString("StrRecentAmpEllipsis", resourceCulture);
            }
        }
        
        public static string StrRecentEllipsis { 
            get {
                return ResourceManager.GetString("StrRecentEllipsis", resourceCulture);
            }
        }
        
        public static string StrRecentHistoryLimitColon { 
            get {
                return ResourceManager.GetString("StrRecentHistoryLimitColon", resourceCulture);
            }
        }
        
        public static string StrRecentlyAccessed { 
            get {
                return ResourceManager.GetString("StrRecentlyAccessed", resourceCulture);
            }
        }
        
        public static string StrRecents { 
            get {
                return ResourceManager.GetString("StrRecents", resourceCulture);
            }
        }
        
        public static string StrRecentTools { 
            get {
                return ResourceManager.GetString("StrRecentTools", resourceCulture);
            }
        }
        
        public static string StrRecognitionLanguages { 
            get {
                return ResourceManager.GetString("StrRecognitionLanguages", resourceCulture);
            }
        }
        
        public static string StrRecommendRobotoFontReinstall { 
            get {
                return ResourceManager.GetString("StrRecommendRobotoFontReinstall", resourceCulture);
            }
        }
        
        public static string StrReconnect { 
            get {
                return ResourceManager.GetString("StrReconnect", resourceCulture);
            }
        }
        
        public static string StrReconnected { 
            get {
                return ResourceManager.GetString("StrReconnected", resourceCulture);
            }
        }
        
        public static string StrReconstructionMode { 
            get {
                return ResourceManager.GetString("StrReconstructionMode", resourceCulture);
            }
        }
        
        public static string StrReconstructionModeColon { 
            get {
                return ResourceManager.GetString("StrReconstructionModeColon", resourceCulture);
            }
        }

        public static string StrRecord { 
            get {
                return ResourceManager.GetString("StrRecord", resourceCulture);
            }
        }
        
        public static string StrRecordSummary { 
            get {
                return ResourceManager.GetString("StrRecordSummary", resourceCulture);
            }
        }

        public static string StrRecover { 
            get {
                return ResourceManager.GetString("StrRecover", resourceCulture);
            }
        }
        
        public static string StrRecoverPathNew { 
            get {
                return ResourceManager.GetString("StrRecoverPathNew", resourceCulture);
            }
        }

        public static string StrRecoverStatusFound { 
            get {
                return ResourceManager.GetString("StrRecoverStatusFound", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusInvalid { 
            get {
                return ResourceManager.GetString("StrRecoverStatusInvalid", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusNotFound { 
            get {
                return ResourceManager.GetString("StrRecoverStatusNotFound", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusRemove { 
            get {
                return ResourceManager.GetString("StrRecoverStatusRemove", resourceCulture);
            }
        }
        
        public static string StrRecoverUnsavedChanges { 
            get {
                return ResourceManager.GetString("StrRecoverUnsavedChanges", resourceCulture);
            }
        }
        
        public static string StrRecoveryError { 
            get {
                return ResourceManager.GetString("StrRecoveryError", resourceCulture);
            }
        }

        public static string StrRectangle { 
            get {
                return ResourceManager.GetString("StrRectangle", resourceCulture);
            }
        }
        
        public static string StrRectangleProperties { 
            get {
                return ResourceManager.GetString("StrRectangleProperties", resourceCulture);
            }
        }
        
        public static string StrRectangleSketchToScaleProperties { 
            get {
                return ResourceManager.GetString("StrRectangleSketchToScaleProperties", resourceCulture);
            }
        }

        public static string StrRed { 
            get {
                return ResourceManager.GetString("StrRed", resourceCulture);
            }
        }
        
        public static string StrRedactColorColon { 
            get {
                return ResourceManager.GetString("StrRedactColorColon", resourceCulture);
            }
        }
        
        public static string StrRedactionCodeColon { 
            get {
                return ResourceManager.GetString("StrRedactionCodeColon", resourceCulture);
            }
        }
        
        public static string StrRedactionCodeEditor { 
            get {
                return ResourceManager.GetString("StrRedactionCodeEditor", resourceCulture);
            }
        }

        public static string StrRedactionFilters { 
            get {
                return ResourceManager.GetString("StrRedactionFilters", resourceCulture);
            }
        }
        
        public static string StrRedactionFiltersMayNotRemoveAllContentMarkedFor { 
            get {
                return ResourceManager.GetString("StrRedactionFiltersMayNotRemoveAllContentMarkedFor", resourceCulture);
            }
        }

        public static string StrRedactionOptions { 
            get {
                return ResourceManager.GetString("StrRedactionOptions", resourceCulture);
            }
        }
        
        public static string StrRedactionProgress { 
            get {
                return ResourceManager.GetString("StrRedactionProgress", resourceCulture);
            }
        }
        
        public static string StrRedactProperties { 
            get {
                return ResourceManager.GetString("StrRedactProperties", resourceCulture);
            }
        }
        
        public static string StrRedirectLinksBookmarksSlipSheet { 
            get {
                return ResourceManager.GetString("StrRedirectLinksBookmarksSlipSheet", resourceCulture);
            }
        }
        
        public static string StrRedo { 
            get {
                return ResourceManager.GetString("StrRedo", resourceCulture);
            }
        }
        
        public static string StrRedOrange { 
            get {
                return ResourceManager.GetString("StrRedOrange", resourceCulture);
            }
        }
        
        public static string StrReduce3DContentDPI { 
            get {
                return ResourceManager.GetString("StrReduce3DContentDPI", resourceCulture);
            }
        }
        
        public static string StrReduceFileSizeCustomSettings { 
            get {
                return ResourceManager.GetString("StrReduceFileSizeCustomSettings", resourceCulture);
            }
        }
        
        public static string StrReduceFileSizeEllipsis { 
            get {
                return ResourceManager.GetString("StrReduceFileSizeEllipsis", resourceCulture);
            }
        }
        
        public static string StrReduceFileSizeMantainRevisionsQuestion { 
            get {
                return ResourceManager.GetString("StrReduceFileSizeMantainRevisionsQuestion", resourceCulture);
            }
        }
        
        public static string StrReduceFileSizeResults { 
            get {
                return ResourceManager.GetString("StrReduceFileSizeResults", resourceCulture);
            }
        }
        
        public static string StrReduceIconSize { 
            get {
                return ResourceManager.GetString("StrReduceIconSize", resourceCulture);
            }
        }
        
        public static string StrReduceThumbnailSize { 
            get {
                return ResourceManager.GetString("StrReduceThumbnailSize", resourceCulture);
            }
        }
        
        public static string StrReducing { 
            get {
                return ResourceManager.GetString("StrReducing", resourceCulture);
            }
        }
        
        public static string StrReducingFileSize { 
            get {
                return ResourceManager.GetString("StrReducingFileSize", resourceCulture);
            }
        }
        
        public static string StrReenable { 
            get {
                return ResourceManager.GetString("StrReenable", resourceCulture);
            }
        }
        
        public static string StrRefineColors { 
            get {
                return ResourceManager.GetString("StrRefineColors", resourceCulture);
            }
        }
        
        public static string StrRefinedTemplate { 
            get {
                return ResourceManager.GetString("StrRefinedTemplate", resourceCulture);
            }
        }

        public static string StrRefreshingHierarchy { 
            get {
                return ResourceManager.GetString("StrRefreshingHierarchy", resourceCulture);
            }
        }
        
        public static string StrRefreshingSessionDocumentsDot3X { 
            get {
                return ResourceManager.GetString("StrRefreshingSessionDocumentsDot3X", resourceCulture);
            }
        }
        
        public static string StrRegion { 
            get {
                return ResourceManager.GetString("StrRegion", resourceCulture);
            }
        }
        
        public static string StrRegister { 
            get {
                return ResourceManager.GetString("StrRegister", resourceCulture);
            }
        }
        
        public static string StrRegisterAmp { 
            get {
                return ResourceManager.GetString("StrRegisterAmp", resourceCulture);
            }
        }
        
        public static string StrReinstallPrinter { 
            get {
                return ResourceManager.GetString("StrReinstallPrinter", resourceCulture);
            }
        }
        
        public static string StrReLabel { 
            get {
                return ResourceManager.GetString("StrReLabel", resourceCulture);
            }
        }
        
        public static string StrRelative { 
            get {
                return ResourceManager.GetString("StrRelative", resourceCulture);
            }
        }
        
        public static string StrRelativePath { 
            get {
                return ResourceManager.GetString("StrRelativePath", resourceCulture);
            }
        }
        
        public static string StrRelativeToTargetPage { 
            get {
                return ResourceManager.GetString("StrRelativeToTargetPage", resourceCulture);
            }
        }
        
        public static string StrReleaseCheckout { 
            get {
                return ResourceManager.GetString("StrReleaseCheckout", resourceCulture);
            }
        }
        
        public static string StrReleaseNotes { 
            get {
                return ResourceManager.GetString("StrReleaseNotes", resourceCulture);
            }
        }
        
        public static string StrRememberLastPage { 
            get {
                return ResourceManager.GetString("StrRememberLastPage", resourceCulture);
            }
        }
        
        public static string StrRememberPassword { 
            get {
                return ResourceManager.GetString("StrRememberPassword", resourceCulture);
            }
        }
        
        public static string StrRememberPassword1 { 
            get {
                return ResourceManager.GetString("StrRememberPassword1", resourceCulture);
            }
        }
        
        public static string StrRememberSelection { 
            get {
                return ResourceManager.GetString("StrRememberSelection", resourceCulture);
            }
        }
        
        public static string StrRemindMeLater { 
            get {
                return ResourceManager.GetString("StrRemindMeLater", resourceCulture);
            }
        }

        public static string StrRemoteDirColon { 
            get {
                return ResourceManager.GetString("StrRemoteDirColon", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentCannotOpenBFXInvalidProvider { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentCannotOpenBFXInvalidProvider", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidBFXVersion { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidBFXVersion", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidFileResponse { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidFileResponse", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidFileResponseVersion { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidFileResponseVersion", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidFileUrl { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidFileUrl", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidLoggingResponse { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidLoggingResponse", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidLoggingResponseNoResult { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidLoggingResponseNoResult", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidLoggingResponseVersion { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidLoggingResponseVersion", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidPostResponse { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidPostResponse", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidPostResponseNoResult { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidPostResponseNoResult", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidPostResponseVersion { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidPostResponseVersion", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidRemotePackage { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidRemotePackage", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidRemotePackageID { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidRemotePackageID", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentInvalidRemotePackageVersion { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentInvalidRemotePackageVersion", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentSaveFailedFileClosed { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentSaveFailedFileClosed", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentSaveFailedUserCancelled { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentSaveFailedUserCancelled", resourceCulture);
            }
        }
        
        public static string StrRemoteDocumentSaveFailedWebError { 
            get {
                return ResourceManager.GetString("StrRemoteDocumentSaveFailedWebError", resourceCulture);
            }
        }
        
        public static string StrRemoteFileDownload { 
            get {
                return ResourceManager.GetString("StrRemoteFileDownload", resourceCulture);
            }
        }
        
        public static string StrRemoteFileDownloadFileName { 
            get {
                return ResourceManager.GetString("StrRemoteFileDownloadFileName", resourceCulture);
            }
        }
        
        public static string StrRemoteFileSaveProgress { 
            get {
                return ResourceManager.GetString("StrRemoteFileSaveProgress", resourceCulture);
            }
        }
        
        public static string StrRemotePackageFailedPassword { 
            get {
                return ResourceManager.GetString("StrRemotePackageFailedPassword", resourceCulture);
            }
        }
        
        public static string StrRemotePackageFailedURL { 
            get {
                return ResourceManager.GetString("StrRemotePackageFailedURL", resourceCulture);
            }
        }
        
        public static string StrRemotePackagePosting { 
            get {
                return ResourceManager.GetString("StrRemotePackagePosting", resourceCulture);
            }
        }
        
        public static string StrRemotePackageSaveCancelled { 
            get {
                return ResourceManager.GetString("StrRemotePackageSaveCancelled", resourceCulture);
            }
        }
        
        public static string StrRemotePackageUnknownSize { 
            get {
                return ResourceManager.GetString("StrRemotePackageUnknownSize", resourceCulture);
            }
        }
        
        public static string StrRemotePackageWaiting { 
            get {
                return ResourceManager.GetString("StrRemotePackageWaiting", resourceCulture);
            }
        }
        
        public static string StrRemovableDisk { 
            get {
                return ResourceManager.GetString("StrRemovableDisk", resourceCulture);
            }
        }
        
        public static string StrRemove { 
            get {
                return ResourceManager.GetString("StrRemove", resourceCulture);
            }
        }
        
        public static string StrRemoveCaption { 
            get {
                return ResourceManager.GetString("StrRemoveCaption", resourceCulture);
            }
        }
        
        public static string StrRemoveConfirm { 
            get {
                return ResourceManager.GetString("StrRemoveConfirm", resourceCulture);
            }
        }
        
        public static string StrRemoved { 
            get {
                return ResourceManager.GetString("StrRemoved", resourceCulture);
            }
        }
        
        public static string StrRemoved1Page { 
            get {
                return ResourceManager.GetString("StrRemoved1Page", resourceCulture);
            }
        }
        
        public static string StrRemovedX { 
            get {
                return ResourceManager.GetString("StrRemovedX", resourceCulture);
            }
        }
        
        public static string StrRemovedXOnPageY { 
            get {
                return ResourceManager.GetString("StrRemovedXOnPageY", resourceCulture);
            }
        }
        
        public static string StrRemovedXPages { 
            get {
                return ResourceManager.GetString("StrRemovedXPages", resourceCulture);
            }
        }
        
        public static string StrRemoveFileFromSession { 
            get {
                return ResourceManager.GetString("StrRemoveFileFromSession", resourceCulture);
            }
        }
        
        public static string StrRemoveFromBatchJob { 
            get {
                return ResourceManager.GetString("StrRemoveFromBatchJob", resourceCulture);
            }
        }
        
        public static string StrRemoveFromList { 
            get {
                return ResourceManager.GetString("StrRemoveFromList", resourceCulture);
            }
        }
        
        public static string StrRemoveHiddenContent { 
            get {
                return ResourceManager.GetString("StrRemoveHiddenContent", resourceCulture);
            }
        }
        
        public static string StrRemoveICCColorProfiles { 
            get {
                return ResourceManager.GetString("StrRemoveICCColorProfiles", resourceCulture);
            }
        }
        
        public static string StrRemoveLinesUsingColon { 
            get {
                return ResourceManager.GetString("StrRemoveLinesUsingColon", resourceCulture);
            }
        }
        
        public static string StrRemoveLink { 
            get {
                return ResourceManager.GetString("StrRemoveLink", resourceCulture);
            }
        }
        
        public static string StrRemovePagesColon { 
            get {
                return ResourceManager.GetString("StrRemovePagesColon", resourceCulture);
            }
        }
        
        public static string StrRemoveScale { 
            get {
                return ResourceManager.GetString("StrRemoveScale", resourceCulture);
            }
        }
        
        public static string StrRemoveTextClipping { 
            get {
                return ResourceManager.GetString("StrRemoveTextClipping", resourceCulture);
            }
        }
        
        public static string StrRemoveTextClipping1 { 
            get {
                return ResourceManager.GetString("StrRemoveTextClipping1", resourceCulture);
            }
        }
        
        public static string StrRemovingDefaultDecodeParams { 
            get {
                return ResourceManager.GetString("StrRemovingDefaultDecodeParams", resourceCulture);
            }
        }
        
        public static string StrRemovingFreeXRefs { 
            get {
                return ResourceManager.GetString("StrRemovingFreeXRefs", resourceCulture);
            }
        }
        
        public static string StrRemovingICC { 
            get {
                return ResourceManager.GetString("StrRemovingICC", resourceCulture);
            }
        }

        public static string strRename { 
            get {
                return ResourceManager.GetString("strRename", resourceCulture);
            }
        }
        
        public static string StrRenameEllipsis { 
            get {
                return ResourceManager.GetString("StrRenameEllipsis", resourceCulture);
            }
        }
        
        public static string StrRenameFieldMsg { 
            get {
                return ResourceManager.GetString("StrRenameFieldMsg", resourceCulture);
            }
        }
        
        public static string StrRenameFilesAndFolders { 
            get {
                return ResourceManager.GetString("StrRenameFilesAndFolders", resourceCulture);
            }
        }
        
        public static string StrRenameGroup { 
            get {
                return ResourceManager.GetString("StrRenameGroup", resourceCulture);
            }
        }
        
        public static string StrRenameItems { 
            get {
                return ResourceManager.GetString("StrRenameItems", resourceCulture);
            }
        }
        
        public static string StrRenameLayer { 
            get {
                return ResourceManager.GetString("StrRenameLayer", resourceCulture);
            }
        }
        
        public static string StrRenameLayerGroup { 
            get {
                return ResourceManager.GetString("StrRenameLayerGroup", resourceCulture);
            }
        }
        
        public static string StrRenameOutputFileEllipsis { 
            get {
                return ResourceManager.GetString("StrRenameOutputFileEllipsis", resourceCulture);
            }
        }
        
        public static string StrRenamePhoto { 
            get {
                return ResourceManager.GetString("StrRenamePhoto", resourceCulture);
            }
        }
        
        public static string StrRenameView { 
            get {
                return ResourceManager.GetString("StrRenameView", resourceCulture);
            }
        }
        
        public static string StrRenameViewport { 
            get {
                return ResourceManager.GetString("StrRenameViewport", resourceCulture);
            }
        }
        
        public static string StrRenderingColon { 
            get {
                return ResourceManager.GetString("StrRenderingColon", resourceCulture);
            }
        }
        
        public static string StrRenderingEngineColon { 
            get {
                return ResourceManager.GetString("StrRenderingEngineColon", resourceCulture);
            }
        }
        
        public static string StrRenderingIntentUnknown { 
            get {
                return ResourceManager.GetString("StrRenderingIntentUnknown", resourceCulture);
            }
        }
        
        public static string StrRenderingIntentUnknownAndRemoved { 
            get {
                return ResourceManager.GetString("StrRenderingIntentUnknownAndRemoved", resourceCulture);
            }
        }
        
        public static string StrRenderingModeColon { 
            get {
                return ResourceManager.GetString("StrRenderingModeColon", resourceCulture);
            }
        }
        
        public static string StrRenderingRateColon { 
            get {
                return ResourceManager.GetString("StrRenderingRateColon", resourceCulture);
            }
        }
        
        public static string StrRenderingSpeedColon { 
            get {
                return ResourceManager.GetString("StrRenderingSpeedColon", resourceCulture);
            }
        }
        
        public static string StrRenderingStyleColon { 
            get {
                return ResourceManager.GetString("StrRenderingStyleColon", resourceCulture);
            }
        }
        
        public static string StrRenderMode { 
            get {
                return ResourceManager.GetString("StrRenderMode", resourceCulture);
            }
        }
        
        public static string StrRenderModeColon { 
            get {
                return ResourceManager.GetString("StrRenderModeColon", resourceCulture);
            }
        }
        
        public static string StrRenderOptions { 
            get {
                return ResourceManager.GetString("StrRenderOptions", resourceCulture);
            }
        }
        
        public static string StrRenderProgressDialog { 
            get {
                return ResourceManager.GetString("StrRenderProgressDialog", resourceCulture);
            }
        }

        public static string StrRenumberWhenMarkupsDeleted { 
            get {
                return ResourceManager.GetString("StrRenumberWhenMarkupsDeleted", resourceCulture);
            }
        }
        
        public static string StrReopenFilesFromLastSession { 
            get {
                return ResourceManager.GetString("StrReopenFilesFromLastSession", resourceCulture);
            }
        }
        
        public static string StrReopenFilesFromLastSessionOnStartup { 
            get {
                return ResourceManager.GetString("StrReopenFilesFromLastSessionOnStartup", resourceCulture);
            }
        }
        
        public static string StrReorder3DViews { 
            get {
                return ResourceManager.GetString("StrReorder3DViews", resourceCulture);
            }
        }
        
        public static string StrReorderBookmarks { 
            get {
                return ResourceManager.GetString("StrReorderBookmarks", resourceCulture);
            }
        }
        
        public static string StrReorderCalculationFields { 
            get {
                return ResourceManager.GetString("StrReorderCalculationFields", resourceCulture);
            }
        }
        
        public static string StrReorderFlags { 
            get {
                return ResourceManager.GetString("StrReorderFlags", resourceCulture);
            }
        }
        
        public static string StrReorderFormCalculationFields { 
            get {
                return ResourceManager.GetString("StrReorderFormCalculationFields", resourceCulture);
            }
        }
        
        public static string StrReorderFormFields { 
            get {
                return ResourceManager.GetString("StrReorderFormFields", resourceCulture);
            }
        }
        
        public static string StrReorderLayers { 
            get {
                return ResourceManager.GetString("StrReorderLayers", resourceCulture);
            }
        }
        
        public static string StrReorderPages { 
            get {
                return ResourceManager.GetString("StrReorderPages", resourceCulture);
            }
        }
        
        public static string StrRepair { 
            get {
                return ResourceManager.GetString("StrRepair", resourceCulture);
            }
        }
        
        public static string StrRepairFonts { 
            get {
                return ResourceManager.GetString("StrRepairFonts", resourceCulture);
            }
        }
        
        public static string StrRepairFontsOnOpen { 
            get {
                return ResourceManager.GetString("StrRepairFontsOnOpen", resourceCulture);
            }
        }
        
        public static string StrRepairPageContent { 
            get {
                return ResourceManager.GetString("StrRepairPageContent", resourceCulture);
            }
        }
        
        public static string StrRepairPdfEllipsis { 
            get {
                return ResourceManager.GetString("StrRepairPdfEllipsis", resourceCulture);
            }
        }
        
        public static string StrRepairPDFReportDescription { 
            get {
                return ResourceManager.GetString("StrRepairPDFReportDescription", resourceCulture);
            }
        }
        
        public static string StrRepairPDFReportQuestion { 
            get {
                return ResourceManager.GetString("StrRepairPDFReportQuestion", resourceCulture);
            }
        }
        
        public static string StrRepairPDFSaveBackup { 
            get {
                return ResourceManager.GetString("StrRepairPDFSaveBackup", resourceCulture);
            }
        }
        
        public static string StrRepairReportCombineImages { 
            get {
                return ResourceManager.GetString("StrRepairReportCombineImages", resourceCulture);
            }
        }
        
        public static string StrRepairReportDuplcateParentMessage { 
            get {
                return ResourceManager.GetString("StrRepairReportDuplcateParentMessage", resourceCulture);
            }
        }
    }
}
