/// <summary>
/// Six possible save-load outcomes; Error comes first, so it is the default value 0.
/// </summary>
public enum LoadSaveAction {
	Error,
	ReplaceSave,
	ResetSave,
	LinkFacebook,
	DoNothing,
	UpdateSavefile
}
