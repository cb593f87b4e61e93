/// <summary>
/// justOnce marks a grant for this one request only, not a lasting permission.
/// </summary>
public class PermissionGrantedEvent : GameEvent {
	public bool justOnce;

	public PermissionGrantedEvent() {
	}

	public PermissionGrantedEvent(bool justOnce) {
		this.justOnce = justOnce;
	}
}
