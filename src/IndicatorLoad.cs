/*
 * Shows a loading indicator and spins it with a coroutine around the negative z axis. Starting
 * stops any spin already running so only one runs at a time, and stopping ends it and hides the
 * indicator.
 */
using UnityEngine;
using Bribedex;

public class IndicatorLoad: MonoBehaviour {

    [SerializeField] private RectTransform loadingIndicator;

    private Coroutine routine;

    protected void StartIndicator() {
        if(routine != null) {
            StopCoroutine(routine);
        }

        loadingIndicator.gameObject.SetActive(true);
        routine = StartCoroutine(loadingIndicator.RotateAroundAxis(new Vector3(0f, 0f, -1f), 500f, 9999999f));    
    }

    protected void StopIndicator() {
        if(routine != null) {
            StopCoroutine(routine);
            routine = null;
        }

        loadingIndicator.gameObject.SetActive(false); 
    }
}
