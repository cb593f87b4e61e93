/*
 * Opens a GuestPurchaseModal inside the parent frame and passes itself as the purchaser. "More"
 * presses go to the parent frame's OpenCurrencyFrame, depending on whether that frame is a
 * GuestFrame or a GatchaMailFrame.
 */
using UnityEngine;
using TalnoRa;
using TalnoRa.Constants;
using Lanretor.UI;

public class BuyingPanel : MonoBehaviour, ICurrencyPurchase {

	public GameObject modalPrefab;
	public Frame parentFrame;
	public Vector3 scale = Vector3.one;

	#region ICurrencyPurchase implementation

	protected void ShowPurchaseModal( CurrencyType type )
	{
		GameObject modalObject = Instantiate (modalPrefab);
		modalObject.transform.SetParent (parentFrame.transform);
		modalObject.transform.localScale = scale;
		// With zero offsets, the modal's edges sit on its anchors inside the parent.
		modalObject.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		modalObject.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
		   
		var modal = modalObject.GetComponent<GuestPurchaseModal> ();

		modal.purchaser = this;

		modal.SetFrame (parentFrame);
		modal.SetPurchaseData (type);
	}

	public void DidPressMore( CurrencyType type )
	{

		// The as-cast is null for other frame types, so for any other parent frame a press does
		// nothing.
		if (parentFrame as GuestFrame) {
			((GuestFrame)parentFrame).OpenCurrencyFrame (type);
		}
		else if(parentFrame as GatchaMailFrame)
		{
			((GatchaMailFrame)parentFrame).OpenCurrencyFrame (type);
		}

	}

	#endregion

}
