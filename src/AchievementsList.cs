/*
 * A Unity asset that holds the configured achievements and counts how many of them can be claimed
 * but have not been.
 */
using UnityEngine;
using Bribedex;

[CreateAssetMenu(fileName = "AchievementsList", menuName = "ScriptableObjects/AchievementsList")]
public class AchievementsList : ScriptableObject {
  [SerializeField] AchievementsData[] achievementsList;

  public AchievementsData[] GetAchievementsList() {
    return achievementsList;
  }

  public int CountUnclaimedAchievements() {
    int result = 0;
    foreach (AchievementsData data in this.achievementsList) {
      // An achievement counts when its saved level is still 0 and the stat named by conditionKey
      // has reached amountRequired.
      if (PlayerSaveData.Instance.GetAchievementLevel(data.key) == 0 && PlayerSaveData.Instance.GetStatInt(data.conditionKey) >= data.amountRequired) {
        result++;
      }
    }
    return result;
  }
}
