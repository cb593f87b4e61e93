/*
 * A modal with a second button, whose label can be set as plain text or as a localization key.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class ChoiceModal : BasicModal {

    [SerializeField] protected Text button2Text;

    public virtual void SetString(string title, string description, string yesButton, string noButton)
    {
        SetString(title, description, yesButton);
        button2Text.text = noButton;
    }

    public virtual void SetLocalizedString(string title, string description, string yesButton, string noButton)
    {
        SetLocalizedString(title, description, yesButton);

        if(noButton != null)
            button2Text.GetComponent<LocalizedText>().SetKey(noButton);
    }

    /// <summary>
    /// Unlike the base class, this Close only notifies the delegate and leaves the GameObject in
    /// place.
    /// </summary>
    public override void Close()
    {
        if (modalDelegate != null)
            modalDelegate.DidCloseModal(this);
    }
}
