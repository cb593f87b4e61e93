/*
 * Speech bubble above a customer: it pops in and out by scale, shows either the ordered items or a
 * hider while the order is unknown, and passes patience values to its bar. Show and Hide each stop
 * the running scale coroutine before starting their own. Both begin from the current x scale, so a
 * reversed animation continues from where the last one stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;

using Bribedex;
using SmartLocalization;

public class OrderBubble : MonoBehaviour
{
    [SerializeField]
    PatienceBarFill patienceBar;

    [SerializeField]
    private GameObject orderParent;

    [SerializeField]
    private GameObject orderHider;

    [SerializeField]
    private ImageAssetPlacer placer;

    [SerializeField]
    private GameObject decor;

    private Coroutine routine;

    public void Show()
    {
        placer.ReplaceAssets(null);

        if (routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }

        routine = StartCoroutine(ShowRoutine());
    }

    public void HideInstantly()
    {
        transform.localScale = Vector3.zero;
    }

    public void Hide()
    {

        if (routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }

        routine = StartCoroutine(HideRoutine());
    }

    IEnumerator ShowRoutine()
    {
        // At a rate of 10 per second, growing from scale 0 to 1 takes about 0.1 seconds, and
        // starting from 0.5 takes half that.
        float progress = transform.localScale.x;

        float increaseRate = 10.0f;

        while (progress < 1.0f)
        {
            progress += Time.deltaTime * increaseRate;

            progress = Mathf.Min(1.0f, progress);

            transform.localScale = new Vector3(progress, progress, progress);

            yield return null;
        }

        yield return null;

        transform.localScale = Vector3.one;

        // Clearing the handle marks that no scale animation is running.
        routine = null;

    }

    IEnumerator HideRoutine()
    {
        float progress = transform.localScale.x;

        float increaseRate = 10.0f;

        while (progress > 0.0f)
        {
            progress -= Time.deltaTime * increaseRate;

            progress = Mathf.Max(0.0f, progress);

            transform.localScale = new Vector3(progress, progress, progress);

            yield return null;
        }

        yield return null;

        transform.localScale = Vector3.zero;

        routine = null;
    }


    public void SetVisible(bool isVisible)
    {
    }

    public void SetPatience(float patience)
    {
        // The bar is optional, and without one patience updates are ignored.
        if (patienceBar != null)
        {
            patienceBar.SetProgress(patience);
        }
    }

    public void SetPatienceLevel(int level)
    {
        if (patienceBar != null)
        {
            patienceBar.ChangeLevel(level);
        }
    }
    
    public void AddObjectForKey(GameObject obj, OrderData key)
    {
        // SetParent keeps world scale by default, so localScale is reset to 1 to size the item in
        // the bubble's own space.
        obj.transform.SetParent(orderParent.transform);
        obj.transform.localScale = Vector3.one;
    }

    public void Clean()
    {
    }

    /// <summary>
    /// Hides the item list behind the hider until MakeOrderKnown reverses it.
    /// </summary>
    public void MakeOrderUnknown()
    {
        orderParent.SetActive(false);
        orderHider.SetActive(true);
    }

    public void MakeOrderKnown()
    {
        orderParent.SetActive(true);
        orderHider.SetActive(false);
    }

    public void SetDecorVisibility(bool visible)
    {
        decor.SetActive(visible);
    }
}
