/*
 * Extends TutorialEventPair with a GameObject field; [Serializable] lets Unity save its fields.
 */
using System;
using UnityEngine;

[Serializable]
public 
class GameObjectPair : TutorialEventPair {
	public GameObject obj;
}
