/*
 * Drives the glow of a coal during cooking. StartCooking runs CoalRoutine, which turns on sparks
 * and smoke and fades the burning overlay in over coalOnTime. It then pulses the overlay's alpha
 * between minAlpha and maxAlpha until duration has passed, fades it out over coalOffTime, and
 * hides the effects again. Start sets the overlay to offAlpha and hides the effects before any
 * cooking begins.
 */
using UnityEngine;
using System.Collections;

public class Coal : MonoBehaviour {
	[SerializeField]
	SpriteRenderer normalSprite;

    [SerializeField]
    SpriteRenderer burningSprite;

    [SerializeField]
    ParticleSystem flyingSparks;

    [SerializeField]
    ParticleSystem smoke;

    float offAlpha;
    float currentAlpha;
    float minAlpha = 0.7f;
    float maxAlpha = 1.0f;

    // higher speed -> faster fade
    float speed = 0.4f;

    /// <summary>
    /// Fade-in and fade-out lengths in seconds. The fade-in counts toward duration, so the pulse
    /// lasts duration minus coalOnTime, and the fade-out is added after it.
    /// </summary>
    float coalOnTime = 0.3f;
    float coalOffTime = 0.3f;

    #region UNITY - Monobehaviors
    void Start () {
        Color color = burningSprite.color;
        color.a = offAlpha;
        burningSprite.color = color;

        flyingSparks.gameObject.SetActive(false);
        smoke.gameObject.SetActive(false);
	}
    #endregion

    #region Cooking Calls
    public void StartCooking(float duration) {
        StartCoroutine(CoalRoutine(duration));
    }
    public void EndCooking() {
    }
    #endregion

    #region Coroutines
    public IEnumerator CoalRoutine(float duration)
	{
        float runningTime = 0;
        float postCookTime = 0;
        Color color = burningSprite.color;

        flyingSparks.gameObject.SetActive(true);
        smoke.gameObject.SetActive(true);

        // Animate coals into cooking
        while(runningTime < coalOnTime) {
            // Linear fade-in; at 0.15 s of 0.3 s, alpha is 0.5.
            color.a = maxAlpha * (runningTime / coalOnTime);
            burningSprite.color = color;
            runningTime += Time.deltaTime;
            yield return null;
        }

        // final setting to make sure max alpha is set appropriately
        color.a = maxAlpha;
        burningSprite.color = color;

        while(runningTime < duration) {
            // Alpha falls at speed per second, so going from 1.0 to 0.7 takes about 0.75 s, and it
            // rises back the same way. Both inner loops also check duration, so the pulse can stop
            // partway through a swing.
            while(burningSprite.color.a > minAlpha && runningTime < duration) {
                color.a -= Time.deltaTime*speed;
                burningSprite.color = color;
                runningTime += Time.deltaTime;
                yield return null;
            }

            while(burningSprite.color.a < maxAlpha && runningTime < duration) {
                color.a += Time.deltaTime*speed;
                burningSprite.color = color;
                runningTime += Time.deltaTime;
                yield return null;
            }
        }

        //Animate Coals out of cooking
        while(postCookTime < coalOffTime) {
            // Fades from minAlpha whatever alpha the pulse ended on; at 0.15 s alpha is 0.35.
            color.a = minAlpha * ((coalOffTime - postCookTime) / coalOffTime);
            burningSprite.color = color;
            postCookTime += Time.deltaTime;
            yield return null;
        }


        //cleans up dangling states
        color.a = offAlpha;
        burningSprite.color = color;
        flyingSparks.gameObject.SetActive(false);
        smoke.gameObject.SetActive(false);
	}
    #endregion

}
