/// <summary>
/// Three tool states; ReadyToUse is value 0 and so the default.
/// </summary>
public enum ToolStatus {
	ReadyToUse,
	EffectActive,
	OnCooldown
}
