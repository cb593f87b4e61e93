using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the cost popups (ExpenseSprite) for money spent at a dispenser or grill. A popup hands
/// itself back through DidAnimate when its animation ends and is reused for the next expense.
/// </summary>
public class ExpenseSpriter : MonoBehaviour
{
	[SerializeField]
	private GameObject expensePrefab;
	[SerializeField]
	private Transform container;

	private List<GameObject> idle = new List<GameObject>();

	public void MakeExpense(string text, Vector3 position) {
		idle.RemoveAll(go => go == null);
		GameObject expense;
		if (idle.Count > 0) {
			expense = idle[idle.Count - 1];
			idle.RemoveAt(idle.Count - 1);
		} else {
			expense = Instantiate(expensePrefab, container);
		}
		expense.transform.position = position;
		expense.GetComponent<ExpenseSprite>().SetValue(text);
		expense.SetActive(true);
	}

	public void DidAnimate(GameObject expense) {
		expense.SetActive(false);
		if (!idle.Contains(expense)) {
			idle.Add(expense);
		}
	}
}
