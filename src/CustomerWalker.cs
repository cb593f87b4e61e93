/*
 * Moves a customer in a straight line with a hopping bounce and footstep sounds. SetData stores
 * the start, seat and exit points. WalkIn goes from start to seat and ends in the Wait state, and
 * WalkOut goes from seat to exit and ends in Exit. The responder gets WillBeginWalking with the
 * previous state and DidFinishWalking with the new one.
 */
using UnityEngine;
using System.Collections;

public class CustomerWalker : MonoBehaviour
{
    public float walkSpeed = 5.0f;
    private CustomerWalkState state;
    public ICustomerWalk responder;

    private Vector3 _startPos;
    private Vector3 _targetPos;
    private Vector3 _endPos;

    private float _curr;
    private float _mult;

    public float bounceWidth = 1;

    [SerializeField]
    private AudioSource footsteps;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public void SetData(Vector3 startPosition, Vector3 targetPosition, Vector3 endPosition)
    {
        _startPos = startPosition;
        _targetPos = targetPosition;
        _endPos = endPosition;
    }

    public void WalkIn()
    {
        _curr = 0;

        StartCoroutine(WalkTo(_startPos, _targetPos, CustomerWalkState.Wait));
    }

    public void WalkOut()
    {
        _curr = 0;

        StartCoroutine(WalkTo(_targetPos, _endPos, CustomerWalkState.Exit));
    }

    /// <summary>
    /// Example: a distance of 10 at walkSpeed 5 lasts 2 seconds, and with bounceWidth 1 that makes
    /// 10 hops, so bounceMax is 0.1 and bounceMult is 10. At progress 0.25 the hop phase wraps to
    /// 0.05, sin(pi * 0.5) is 1, and the lift is the full 0.1 units.
    /// </summary>
    IEnumerator WalkTo(Vector3 from, Vector3 to, CustomerWalkState state)
    {
        if (responder != null)
        {
            responder.WillBeginWalking(this.state);
        }

        float walkDistance = Vector3.Distance(from, to);
        float duration = walkDistance / walkSpeed;

        _mult = 1.0f / duration;

        int bounceCount = Mathf.RoundToInt(walkDistance / bounceWidth);

        // Keeps at least one hop, since a distance under half a bounce width rounds to zero.
        bounceCount = Mathf.Max(bounceCount, 1);

        float bounceMax = 1.0f/ (float) bounceCount;

        float bounceMult = 1.0f / bounceMax;

        float bounceProgress = 0.0f;


        float footSpacing = 0.3f;
        // A footstep plays every 0.3 seconds of walking, and leftover time carries into the next
        // interval.
        float footstepTimer = footSpacing;
        while (_curr < duration)
        {
            float progress = _curr * _mult;

            var targetPosition = Vector3.Lerp(from, to, progress);

            _curr += Time.deltaTime;


            bounceProgress = progress;

            while (bounceProgress > bounceMax)
            {
                bounceProgress -= bounceMax;
            }

            float offset = 0.1f * Mathf.Sin(Mathf.PI * bounceProgress * bounceMult);

            if (offset < 0.0f)
            {
                offset *= -1.0f;
            }

            targetPosition.y += offset;

            transform.position = targetPosition;

            footstepTimer -= Time.deltaTime;
            if (footstepTimer < 0)
            {
                AudioManager.PlaySFX(footsteps);
                footstepTimer += footSpacing;
            }
            
            yield return null;
        }
        yield return null;

        // The loop ends on elapsed time, not position, so the walker is snapped to the exact
        // target and loses any bounce offset.
        transform.position = to;
        this.state = state;
        if (responder != null)
        {
            responder.DidFinishWalking(this.state);
        }
    }
}
