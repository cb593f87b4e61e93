/*
 * A credits screen. On Start it fills a text with rich-text credits, and it closes the frame on a
 * back press or on a second tap that lands soon after the first. Showing and hiding come from the
 * fade-in frame base class, and the show and hide overrides here only call through to it. Closing
 * always goes through the frame manager's HideCurrent, so the frame does not hide itself directly.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class AboutFrame : Lanretor.UI.FadeInFrame {

    public ScrollRect scrollRect;
    public Text creditsText;

    Coroutine lastRoutine;

    protected override void WillShow ()
    {
        base.WillShow ();

    }

    protected override void DidShow ()
    {
        base.DidShow ();
    }

    protected override void DidHide()
    {
        base.DidHide();
    }

    /// <summary>
    /// Time.time of the previous tap, in seconds. It starts at 0 until the first tap.
    /// </summary>
    float lastTapTime;
    /// <summary>
    /// The window in seconds within which a second tap counts as a double tap.
    /// </summary>
    float doubleTapTime = 0.2f;

    public void DidTap()
    {
        // Example: a tap at 5.00 s and another at 5.15 s gives 5.15 < 5.20, so the frame hides. A
        // second tap at 5.30 s does nothing and only moves the reference point.
        if (Time.time < lastTapTime + doubleTapTime) {
            PPFrameManager.Instance.HideCurrent ();
        }

        // This updates on every tap, including the one that hid the frame, so each tap is compared
        // only with the tap just before it.
        lastTapTime = Time.time;

    }

    /// <summary>
    /// Back skips the double-tap check and closes at once.
    /// </summary>
    public override void DidPressBack ()
    {
        PPFrameManager.Instance.HideCurrent ();
    }

    void Start()
    {
        // The credits are built once, in Start, with Unity rich-text size and color tags. Section
        // headings are looked up through LanguageManager under "Credits." keys, while the names
        // are literal text. A language change after Start is not reflected until the text is
        // rebuilt. The leading newlines pad the top of the text.
        creditsText.text = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n \n\n\n"
            + " <size=92><color=#82D6FA>P</color><color=#4471B4>O</color><color=#C23361>T</color><color=#87205D>I</color><color=#e9aD4c>O</color><color=#C54A1D>N</color><color=#E6D02E>P</color><color=#CD8C24>U</color><color=#A254FA>N</color><color=#5e2da8>C</color><color=#71B757>H</color></size>\n\n\n"
            + LanguageManager.Instance.GetTextValue("Credits.By the crazy creatures at Lanretor")
            + "\n\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Game Designer") +"</size></color>\n"
            + "Alex Rivera\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Developers") +"</size></color>\n"
            + "Sam Porter\n"
            + "Dana Brooks\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Art Director") +"</size></color>\n"
            + "Robin Hale\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Artists") +"</size></color>\n"
            + "Robin Hale\n"
            + "Kim Foster\n"
            + "Pat Morgan\n"
            + "Jordan Ellis\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Sound Designer") +"</size></color>\n"
            + "Casey Reed\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Voiceover Talents") +"</size></color>\n"
            + "Jordan Ellis\n"
            + "Sam Porter\n"
            + "Robin Hale\n"
            + "Casey Reed\n"
            + "Taylor Quinn\n"
            + "Morgan Blake\n"
            + "Dana Brooks\n"
            + "Jamie Cole\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.QA Testers") +"</size></color>\n"
            + "Alex Rivera\n"
            + "Morgan Blake\n"
            + "Taylor Quinn\n"
            + "Avery Stone\n"
            + "Riley Grant\n"
            + "Drew Parker\n"
            + "Cameron Wells\n"
            + "Skyler Hayes\n"
            + "Reese Carter\n"
            + "Quinn Harper\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Beta Testers") +"</size></color>\n"
            + "Emery Lane\n"
            + "Hayden Price\n"
            + "Logan Frost\n"
            + "Peyton Ward\n"
            + "Rowan Fisher\n"
            + "Sawyer Knox\n"
            + "Finley Moss\n"
            + "Harley Dunn\n"
            + "Marlow Vaughn\n"
            + "Sidney Rhodes\n"
            + "Blair Hollis\n"
            + "\n"
            + "<color=#00FF1EFF><size=64>"+ LanguageManager.Instance.GetTextValue("Credits.Special Thanks To") +"</size></color>\n"
            + "Sunny Corner Burritos\n"
            + "Big Lou's Table Tennis Hall\n"
            + "Harbor Bean Cafe\n"
            + "Auntie Mei's Noodle Stand\n"
            + "Greenleaf Grocery\n"
            + "Terry Nolan\n"
            + "© 2016 Lanretor Inc. All Rights Reserved.";
    }
}
