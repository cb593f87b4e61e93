using UnityEngine;

/// <summary>
/// The seasonal gift a customer leaves beside the tip. Tapping either one collects both: the gift
/// flies to the event panel as a particle and counts when it lands.
/// </summary>
public class EventDrop : MonoBehaviour, IGenericButtonDelegate, ICoinParticleDelegate
{
	public Tip tipSibling;
	public GenericButton button;

	[SerializeField]
	private GameObject dropParticle;

	private bool pressed;

	void Awake() {
		button.buttonDelegate = this;
	}

	public bool IsEasterEggPressed() {
		return pressed;
	}

	public void EasterEggPressed() {
		if (pressed) {
			return;
		}
		pressed = true;

		GameObject particle = Instantiate(dropParticle);
		particle.transform.position = transform.position;
		CoinParticle coinParticle = particle.GetComponent<CoinParticle>();
		coinParticle.SetValuesSpecialDrop(1f);
		coinParticle.controller = this;

		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new EasterEggPressEvent());
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new EggParticleSpawnEvent(particle, transform.position));

		if (tipSibling != null && !tipSibling.IsTipPressed()) {
			tipSibling.TipPressed();
		}
		Destroy(gameObject);
	}

	public void ParticleGone() {
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new EasterEggParticleGoneEvent());
	}

	public void DidPressButton(GenericButton button) {
		EasterEggPressed();
	}

	public void OnHighlightButton(GenericButton button) { }
	public void OnUnhighlightButton(GenericButton button) { }
}
