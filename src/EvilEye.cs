using UnityEngine;

/// <summary>
/// Hovers over a customer and annoys them (rating pinned, patience drains twice as fast) until
/// the player taps it away or the customer leaves.
/// </summary>
public class EvilEye : MonoBehaviour, IGenericButtonDelegate, ICustomerEvilEyeDelegate
{
	public GenericButton button;

	private Customer customer;

	void Awake() {
		button.buttonDelegate = this;
	}

	public void SetCustomerToAnnoy(Customer customer) {
		this.customer = customer;
		customer.customerEyeDelegate = this;
		customer.AnnoyedByEvilEye(true);
	}

	public void CustomerHasLeft() {
		customer = null;
		Destroy(gameObject);
	}

	public void DidPressButton(GenericButton button) {
		if (customer == null) {
			return;
		}
		customer.customerEyeDelegate = null;
		customer.AnnoyedByEvilEye(false);

		GameManager.Instance.GetGoblinManager().EvilEyeKicked(customer);
		GameManager.Instance.EvilEyeKicked();
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("EVIL_EYE_KICKED"));

		customer = null;
		Destroy(gameObject);
	}

	public void OnHighlightButton(GenericButton button) { }
	public void OnUnhighlightButton(GenericButton button) { }
}
