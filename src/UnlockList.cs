/*
 * Applies save-data unlocks when conditions on other save keys are met. UnlockCondition pairs a
 * trigger condition with the key changes it grants.
 */
using UnityEngine;

[System.Serializable]
public class UnlockCondition {
	public string isUnlockedKey;
	public ConditionPair conditionPair;
	public ConditionPair[] unlocks;
}

[CreateAssetMenu(fileName = "UnlockList", menuName = "ScriptableObjects/UnlockList")]
public class UnlockList : ScriptableObject {

	[SerializeField]
	private UnlockCondition[] unlocks;

	/// <summary>
	/// Returns true when at least one condition fired during this pass.
	/// </summary>
	public bool CheckUnlocks() {
		bool foundMatch = false;
		foreach (UnlockCondition unlockSet in unlocks) {
			ConditionPair pair = unlockSet.conditionPair;
			// With both keys set, a condition fires when pair.key's level is at least pair.level
			// and isUnlockedKey is still 0. With pair {X, 3}, a saved X of 4 fires it.
			if (pair.key != System.String.Empty && unlockSet.isUnlockedKey != System.String.Empty) {
				if (PlayerSaveData.Instance.LevelForKey (pair.key) >= pair.level && PlayerSaveData.Instance.LevelForKey (unlockSet.isUnlockedKey) == 0) {
					foundMatch = true;
					foreach (ConditionPair cPair in unlockSet.unlocks) {
						// Increase adds cPair.level to the key; any other type overwrites it.
						if (cPair.type == UnlockType.Increase) {
							PlayerSaveData.Instance.IncrementKey (cPair.key, cPair.level);
						} else {
							PlayerSaveData.Instance.SetKeyValue(cPair.key, cPair.level);
						}
					}
				}
			} else if ((unlockSet.isUnlockedKey == System.String.Empty) && PlayerSaveData.Instance.LevelForKey (pair.key) == pair.level) {
				foundMatch = true;
				foreach (ConditionPair cPair in unlockSet.unlocks) {
					PlayerSaveData.Instance.SetKeyValue(cPair.key, cPair.level);
				}
			}
		}
		return foundMatch;
	}


}
