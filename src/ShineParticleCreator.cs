/*
 * Creates one shine particle at Start, parented to this object at its local origin with unit
 * scale.
 */
using UnityEngine;

public class ShineParticleCreator : MonoBehaviour
{

    public GameObject shineParticle;
    void Start()
    {
        GameObject particle = Instantiate(shineParticle);
        particle.transform.SetParent(this.gameObject.transform);
        particle.transform.localPosition = Vector3.zero;
        particle.transform.localScale = Vector3.one;
    }
}
