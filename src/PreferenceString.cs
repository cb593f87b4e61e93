/*
 * Parses a slash-separated list of integers, and parses it again on every GetPreferenceList call.
 */
using UnityEngine;

[System.Serializable]
public class PreferenceString  {
  public string prefString;
  int[] prefList;

  public PreferenceString(string pref) {
    this.prefString = pref;
  }

  public void Parse() {
    // For example, "3/1/2" gives {3, 1, 2}, while a non-numeric part makes int.Parse throw.
    string[] split = this.prefString.Split('/');
    this.prefList = new int[split.Length];
    for (int i = 0; i < split.Length; i++) {
      this.prefList[i] = int.Parse(split[i]);
    }
  }

  public int[] GetPreferenceList() {
    this.Parse();
    return this.prefList;
  }
}  //  class PreferenceString 
