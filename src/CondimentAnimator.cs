/*
 * Keeps a set of child sprite renderers in step. SetSprite and SetSortOrder store a value and
 * apply it to every renderer in the list. AddSprite creates a child renderer at the parent's
 * origin. BobRoutine moves a transform up and down on a cosine wave. Awake creates the lists, so
 * the setters must run after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CondimentAnimator : MonoBehaviour {
    List<SpriteRenderer> spriters;
    CondimentFillData currentData;
    int sortOrder;
    int fillAmount;
    List<Coroutine> coroutines;
    Sprite sprite;
    List<CondimentFillData> fillData;

    void Awake() {
        spriters = new List<SpriteRenderer>();
        coroutines = new List<Coroutine>();
    }
    public void SetSprite(Sprite sprite) {
        this.sprite = sprite;
        foreach(SpriteRenderer spriter in spriters) {
            spriter.sprite = sprite;
        }
    }

    public void SetCondimentFill(List<CondimentFillData> fillData) {
        this.fillData = fillData;
    }

    public void SetSortOrder(int sortOrder) {
        this.sortOrder = sortOrder;
        foreach(SpriteRenderer spriter in spriters) {
            spriter.sortingOrder = this.sortOrder;
        }
    }

    private SpriteRenderer AddSprite(int sortOrder, Sprite sprite, string spriteName) {
        GameObject spriteObj = new GameObject(spriteName, typeof(SpriteRenderer));
        spriteObj.transform.SetParent(gameObject.transform);
        spriteObj.transform.localPosition = new Vector3(0, 0, 0);
        SpriteRenderer spriteRenderer = spriteObj.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingOrder = sortOrder;

        return spriteRenderer;
    }

    private IEnumerator BobRoutine(Transform objTransform, float bobAmount, float offset) {
        float totalTime = offset;
        Vector3 currentPosition = objTransform.localPosition;
        while(true) {
            // The angle advances 3 radians per second, so one full bob takes about 2.1 s. offset
            // shifts the phase, and the angle wraps at 2π so it stays small.
            float y = Mathf.Cos(totalTime)*bobAmount;
            objTransform.localPosition = new Vector3(currentPosition.x, currentPosition.y + y, currentPosition.z);
            totalTime += Time.deltaTime * 3;
            if(totalTime > 2 * Mathf.PI) {
                totalTime -= 2 * Mathf.PI;
            }
            yield return null;
        }
    }
}
