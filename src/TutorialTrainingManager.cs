/*
 * Shows a loading spinner by enabling its container and rotating the indicator in a coroutine,
 * keeping at most one rotation running; InteractablePair attaches a UI Selectable to a tutorial
 * event pair.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Bribedex;

[Serializable]
public class InteractablePair : TutorialEventPair
{
    public Selectable obj;
}

public class LoadingIndicator : MonoBehaviour {
    [SerializeField]
    GameObject loadingContainer;
    [SerializeField]
    RectTransform loadingIndicator;

    Coroutine routine;

    public void ShowLoading() {
        // Stopping the earlier spin first keeps repeated ShowLoading calls from stacking rotation
        // coroutines.
        if (routine != null)
            StopCoroutine(routine);
        loadingContainer.SetActive(true);
        routine = StartCoroutine(Actions.RotateAroundAxis(loadingIndicator, new Vector3(0, 0, -1), 500, 9999999f));
    }

    public void HideLoading() {
        if (routine != null) {
            StopCoroutine(routine);
            routine = null;
        }
        loadingContainer.SetActive(false);
    }
}
