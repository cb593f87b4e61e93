/*
 * Concrete tutorial list asset whose entries are plain tutorial conditions, with no fields beyond
 * TutorialCondition's.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialCollection", menuName = "ScriptableObjects/TutorialCollection")]
public class TutorialCollection : TutorialList<TutorialInstanceCondition>
{

}

[System.Serializable]
public class TutorialInstanceCondition : TutorialCondition
{

}
