/// <summary>
/// An event with no data; its type alone identifies it to listeners.
/// </summary>
public class CloseFacebookFrameEvent : GameEvent {
}
