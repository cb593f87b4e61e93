/// <summary>
/// Two tool kinds, SunScroll and GoblinScroll; SunScroll is the default 0.
/// </summary>
public enum ToolCategory {
	SunScroll,
	GoblinScroll
}
