/*
 * Writes the customer count carried by each CustomerServeEvent into a text label while the panel
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;
using TalnoRa.Constants;

public class CustomerPanel : MonoBehaviour 
{
	[SerializeField]
	private Text customerText;

	void OnEnable()
	{
		EventManager.Instance.AddListener<CustomerServeEvent> (DidServeCustomer);
	}

	void OnDisable()
	{
		// Removal is skipped when no EventManager instance exists.
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<CustomerServeEvent> (DidServeCustomer);
		}
	}

	private void DidServeCustomer(CustomerServeEvent serveEvent)
	{
		int customers = serveEvent.customers;

		customerText.text = string.Empty + customers;
	}
}
