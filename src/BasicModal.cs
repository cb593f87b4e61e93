/*
 * A modal with a title, a description and a button label. It reports confirm and close to an
 * IModal delegate. Text can be set as plain strings or as localization keys, and Close notifies
 * the delegate and then destroys the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class BasicModal : MonoBehaviour {

    
    [SerializeField] protected Text title;
    [SerializeField] protected Text description;
    [SerializeField] protected Text buttonText;
    public GameObject closeButton;
    public GameObject confirmButton;
    public IModal modalDelegate;

    public virtual void ActivateClose(bool enabled)
    {
        closeButton.SetActive(enabled);
    }
    public virtual void SetString(string title, string description, string button)
    {
        this.title.text = title;
        this.description.text = description;
        this.buttonText.text = button;
    }

    /// <summary>
    /// A null argument leaves that text unchanged. Each Text needs a LocalizedText component on the
    /// same GameObject.
    /// </summary>
    public virtual void SetLocalizedString(string title, string description, string button)
    {
        if (title != null)
            this.title.GetComponent<LocalizedText>().SetKey(title);

        if(description != null)
            this.description.GetComponent<LocalizedText>().SetKey(description);

        if (button != null)
            this.buttonText.GetComponent<LocalizedText>().SetKey(button);
    }

    public virtual void Confirm()
    {
        if (modalDelegate != null)
            modalDelegate.DidPressConfirm(this);
    }

    /// <summary>
    /// The delegate is told before Destroy, which Unity carries out at the end of the frame.
    /// </summary>
    public virtual void Close()
    {
        if(modalDelegate != null)
            modalDelegate.DidCloseModal(this);

        Destroy(this.gameObject);
    }

}
