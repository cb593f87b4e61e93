/*
 * Shows one map sprite and animates it in one of two ways. LoadMapSprite sets the image and places
 * it at the instance position, and it must run before AnimateOut, which reads that instance.
 * Bounce bobs the sprite up and down around where it stands, with no end. AnimateOut moves it from
 * the instance position to its off position while bobbing, then destroys it. Both share one
 * routine slot, so starting either stops the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;
using UnityEngine;

public class MapSprite : MonoBehaviour {

    public SpriteRenderer spriteRenderer;

    Coroutine routine;

    /// <summary>
    /// Progress added per second; 0.5 makes the move-out last about two seconds.
    /// </summary>
    public float speed = 0.5f;

    public void LoadMapSprite(MapSpriteInstance spriteInstance, AssetLocation location) {
        instance = spriteInstance;
        spriteRenderer.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(location.assetName, typeof(Sprite));
        transform.position = spriteInstance.position;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
    }

    public void AnimateOut() {
        if (routine != null) {
            StopCoroutine(routine);
        }
        // A random amplitude of 0.005 to 0.01 and a random rate of 2.5 to 3.5 keep sprites from
        // bobbing in step.
        routine = StartCoroutine(MoveOutRoutine(UnityEngine.Random.Range(0.005f, 0.01f), UnityEngine.Random.Range(2.5f, 3.5f)));
    }

    IEnumerator MoveOutRoutine(float movementValue, float movementScale) {
        Vector3 start = instance.position;
        Vector3 end = instance.offPosition;
        float duration = 0.0f;
        float progress = 0.0f;
        // The last frame can push progress past 1; Lerp clamps it, and the position is then set to
        // end exactly.
        while (progress < 1.0f) {
            duration += Time.deltaTime;
            progress += Time.deltaTime * speed;
            Vector3 lerped = Vector3.Lerp(start, end, progress);
            // Amplitude 0.01, rate 3 and elapsed 0.5 seconds give sin(1.5) ≈ 0.997, so y rises
            // about 0.00997.
            lerped.y += movementValue * Mathf.Sin(duration * movementScale);
            transform.position = lerped;
            yield return null;
        }
        transform.position = end;
        routine = null;
        Destroy(gameObject);
    }

    public void Bounce(float offset) {
        if (routine != null) {
            StopCoroutine(routine);
        }
        routine = StartCoroutine(AnimateMovement(offset, UnityEngine.Random.Range(0.005f, 0.01f), UnityEngine.Random.Range(2.5f, 3.5f)));
    }

    IEnumerator AnimateMovement(float offset, float movementValue, float movementScale) {
        Vector3 startPosition = transform.position;
        float duration = 0.0f;
        // The loop only stops when another animation replaces it or the object goes away.
        while (true) {
            // offset shifts the sine phase, so sprites given different offsets start at different
            // points of the cycle.
            transform.position = startPosition + new Vector3(0.0f, movementValue * Mathf.Sin(offset + duration * movementScale), 0.0f);
            duration += Time.deltaTime;
            yield return null;
        }
    }

    MapSpriteInstance instance;
}
