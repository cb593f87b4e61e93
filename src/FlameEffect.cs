/*
 * Rune effect that, on PlayEffect, plays two particle systems and fades the inherited sprite's
 * alpha from 0 to 1 over one second, then waits a frame plus two seconds and destroys its
 * GameObject.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

using UnityEngine;
using System.Collections;

public class FlameEffect : RuneEffect {

	[SerializeField] ParticleSystem startEffect;
    [SerializeField] ParticleSystem burst;
    Coroutine routine;
    public override void PlayEffect()
    {
        base.PlayEffect();
        routine = StartCoroutine(ShowSprite());
        startEffect.Play();
        burst.Play();
    }

    IEnumerator ShowSprite()
    {
        float progress = 0;
        float targetTime = 1;
        while(progress < targetTime)
        {
            progress += Time.deltaTime;
            // The clamp keeps alpha at 1 when the last frame's deltaTime overshoots; at 60 frames
            // per second the fade takes about 60 frames.
            float currentProgress = Mathf.Clamp(progress / targetTime, 0, 1);
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentProgress);
            yield return null;
        }
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
        yield return null;
        yield return new WaitForSeconds(2);
        Destroy(this.gameObject);
    }
}
