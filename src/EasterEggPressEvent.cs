/// <summary>
/// An event with no data that EventDrop raises on the first press of its gift.
/// </summary>
public class EasterEggPressEvent : GameEvent {
}
