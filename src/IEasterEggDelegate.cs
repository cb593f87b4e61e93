/// <summary>
/// Callbacks for an easter egg being pressed and for it going away.
/// </summary>
public interface IEasterEggDelegate {
  void EasterEggPressed();
  void EasterEggGone();
}
