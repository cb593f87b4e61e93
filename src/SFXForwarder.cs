/*
 * On each call, finds the object tagged AudioManager and has its AudioManager play the
 * button-press sound.
 */
using UnityEngine;
using Bribedex;

public class SFXForwarder : MonoBehaviour {
  public void PlayButtonPress() {
    GameObject audiomanager = GameObject.FindWithTag("AudioManager");
    AudioManager am = audiomanager.GetComponent<AudioManager>();
    am.PlayButtonPress();
  }
}  //  class SFXForwarder : MonoBehaviour 
