/*
 * Flies a coin or special-drop effect along a curved path and pays out when it lands. The caller
 * sets the amounts with SetValues or SetValuesSpecialDrop and then calls AnimateTo. The coroutine
 * plays the click and trail particles and moves along a cubic Bézier curve to the end point over
 * the given time. It then credits earnings and tip, or a special drop, through GameManager, tells
 * the controller the particle is gone, and destroys itself two seconds later.
 */
using UnityEngine;
using System.Collections;
using Bribedex;

public class CoinParticle : MonoBehaviour
{

    public ICoinParticleDelegate controller;

	[SerializeField]
	ParticleSystem[] clickParticles;

	[SerializeField]
	ParticleSystem[] moveParticles;

    // Sound clips
    [SerializeField]
    AudioSource audioSource;

    [SerializeField]
    AudioClip collectTipClip;

    [SerializeField]
    AudioClip coinIncreaseClip;
	
    float earnings;
    float tip;
    float specialDrops;

    public void SetValues(float earnings, float tip) {
        Lanretor.AssetLoader.ParticleAssetPlacer particle = GetComponent<Lanretor.AssetLoader.ParticleAssetPlacer>();
        if(particle) {
            particle.ReplaceAssets(null);
        }
        this.earnings = earnings;
        this.tip = tip;
    }

    public void SetValuesSpecialDrop(float specialDrops) {
        Lanretor.AssetLoader.ParticleAssetPlacer particle = GetComponent<Lanretor.AssetLoader.ParticleAssetPlacer>();
        if(particle) {
            particle.ReplaceAssets(null);
        }
        this.specialDrops = specialDrops;
    }

    public void AnimateTo(Vector3 startPosition, Vector3 endPosition, float time) {
		StartCoroutine(Animate(startPosition, endPosition, time));
	}
	
	IEnumerator Animate(Vector3 startPosition, Vector3 endPosition, float time) {
        foreach(ParticleSystem system in clickParticles) {
			system.Play();
		} 

        yield return new WaitForSeconds(0.01f);

        foreach(ParticleSystem system in moveParticles) {
            system.Play();
		} 
		
		float currentTime = 0.0f;
        float progress = 0.0f;

        // calculate controls
        Vector3 dir = startPosition-endPosition;
        dir.Normalize();
        // Perpendicular to the path in the XY plane; randomSign picks which side the arc bends
        // toward.
        Vector3 normal = new Vector3(-dir.y,  dir.x);
        float randomSign = UnityEngine.Random.Range(0,2) == 0 ? -1 : 1;
        float distance = Vector3.Distance(startPosition, endPosition);

        const float FACTOR = 0.4f;
        // The control points sit at one and two thirds of the straight line and are pushed to
        // opposite sides, by 0.4 × 2/3 and 0.4 × 1/3 of the distance. This gives an S-shaped
        // curve. For a distance of 10, the offsets are about 2.67 and 1.33 units.
        Vector3 cp1 = Vector3.Lerp(startPosition, endPosition, 0.3333f) + 
            normal * randomSign * distance * FACTOR * 0.6666666f;
        Vector3 cp2 = Vector3.Lerp(startPosition, endPosition, .6666f) + 
            - normal * randomSign * distance * FACTOR * 0.3333333f;

        audioSource.clip = collectTipClip;
        AudioManager.PlaySFX(audioSource);
        while(currentTime < time) {
            transform.position = Bribedex.Math.Bezier.CubicBezier(startPosition, 
                                                    cp1, 
                                                    cp2, 
                                                    endPosition, 
                                                    progress);

            // Progress is recomputed after each frame's wait, and the loop ends once currentTime
            // reaches time.
            yield return null;

			currentTime += Time.deltaTime;
			progress = currentTime / time;
		}
		yield return null;
        // Only positive amounts are paid out, so one particle credits coins, a special drop, or
        // both, depending on which setters were called.
        if(earnings > 0) { Singleton<GameManager>.Instance.Earn(earnings, tip); }
        if(specialDrops > 0) { Singleton<GameManager>.Instance.SpecialDropEarned();}
        foreach(ParticleSystem system in moveParticles) {
            system.Stop();  
        }

        audioSource.clip = coinIncreaseClip;
        AudioManager.PlaySFX(audioSource);
        controller.ParticleGone();
        // Waits two seconds so the stopped particles and the coin sound can play out before the
        // object is destroyed.
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
	}
}
