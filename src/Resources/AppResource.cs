// SKELETON: replaced by the settings issue.
namespace DeskNotes.Resources {
	internal class AppResource {
		internal static string APP_RESTART, APP_TITLE, ConfirmOverwriteDataFiles, DEFAULT_ARCHIVE_CATEGORY, EMAIL_ERROR, EMAIL_SUBJECT,
			ERROR_INIT_DATA, ERROR_WRITE_SETTINGS, FileExists, LastModification, OutlookCopy, OutlookCopyRemoved, OutlookError,
			OutlookMergedText, OutlookSync;
	}
}
