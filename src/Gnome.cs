using UnityEngine;

/// <summary>
/// The tutorial's guide character. Emotions and actions are animator triggers named by the
/// tutorial data; talking is a bool the mouth animation follows.
/// </summary>
public class Gnome : MonoBehaviour {

	[SerializeField]
	private Animator animator;

	public void SetEmotion(string emotion) {
		animator.SetTrigger(emotion);
	}

	public void SetAction(string action) {
		animator.SetTrigger(action);
	}

	public void Talk() {
		animator.SetBool("Talk", true);
	}

	public void NoTalk() {
		animator.SetBool("Talk", false);
	}
}
