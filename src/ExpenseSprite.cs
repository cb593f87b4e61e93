/*
 * Shows an expense value in a text label and, when DidFinishAnimation is called, hands its
 * GameObject back to the ExpenseSpriter found by tag in Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class ExpenseSprite : MonoBehaviour {
    [SerializeField]
    Text text;

    [SerializeField]
    Animator animator;

    ExpenseSpriter expenseSpriter;

    void Awake()
    {
        expenseSpriter = GameObject.FindWithTag("ExpenseSpriter").GetComponent<ExpenseSpriter>();
    }

    public void SetValue(string value)
    {
        text.text = value;
    }

    public void DidFinishAnimation()
    {
        expenseSpriter.DidAnimate(gameObject);
    }

}
