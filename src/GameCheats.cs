/*
 * Keeps a shared auto-complete flag and a root-object toggle, but destroys its own GameObject as
 * soon as Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCheats : MonoBehaviour
{
    /// <summary>
    /// Static, so the value is shared by every instance and outlives this destroyed object.
    /// </summary>
    public static bool autoComplete;

    public GameObject root;

    private void Awake() => Destroy(gameObject);
	public void ToggleCheats() => root.SetActive(!root.activeSelf);
	public void ToggleAutoComplete(bool value) => autoComplete = value;
}
