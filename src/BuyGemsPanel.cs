/*
 * Shows two saved quantities, read under booster quantity keys, in the ruby and sapphire texts.
 * The buy button only writes a log message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyGemsPanel : MonoBehaviour {

    [SerializeField] private Text rubyCountText;
    [SerializeField] private Text sapphireCountText;
    [SerializeField] private Button buyGemsButton;

    public void SetData()
    {
        rubyCountText.text = PlayerSaveData.Instance.LevelForKey("BOOSTER1_QUANTITY") + "";
        sapphireCountText.text = PlayerSaveData.Instance.LevelForKey("BOOSTER2_QUANTITY") + "";
    }

    public void DidPressBuyButton()
    {
        Debug.Log("YOU BOUGHT GEMS!! THANKS!!");
    }
}
