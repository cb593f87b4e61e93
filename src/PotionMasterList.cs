/*
 * Builds random potion orders out of bit-flag fills. Each single bit (1, 2, 4, 8, 16) stands for
 * one dispenser, and a combined value such as 3 is a fill containing bits 1 and 2. OnEnable
 * indexes all recipes by FillValue. SetAvailableFills must run before RandomFill,
 * GetAvailableDispensers, GetAvailableFills or IsFillAvailable, because it sets the unlocked list
 * and the table RandomFill reads its result from.
 */
using UnityEngine;
using System.Collections;
using Lanretor;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "PotionMasterList", menuName = "ScriptableObjects/PotionMasterList")]
public class PotionMasterList : ScriptableObject {

	[SerializeField]
	private Fill[] recipes;
	private Hashtable recipeTable;
	private List<Fill> availableFills;
	private Hashtable availableFillTable;
	private List<short> unlockedFills;

	[SerializeField]
	private List<ColorblindPattern> colorPatterns;

	[SerializeField]
	private Fill badFill;

	void OnEnable() {
		recipeTable = new Hashtable ();
		foreach (Fill currentFill in recipes) {
			recipeTable.Add (currentFill.FillValue, currentFill);
		}
	}

	/// <summary>
	/// Unknown keys fall back to badFill, since the Hashtable returns null for a missing key.
	/// </summary>
	public Fill FillForKey(short key) {
		Fill fill = (Fill)recipeTable [key];
		if (fill != null) {
			return fill;
		}
		return badFill;
	}

	/// <summary>
	/// preferenceList needs at least five weights (one per dispenser bit), and addOnsTaken needs
	/// three flags once complexity exceeds 1.
	/// </summary>
	public FillExtended RandomFill(int complexity, int[] preferenceList, bool[] addOnsTaken) {
		FillExtended fillDetail = new FillExtended ();
		// Slots 0-4 weight the dispenser bits; slots 5-7 weight condiment, garnish and rune, and
		// start at 0.
		int[] tempPrefList = new int[8];
		for (int i = 0; i < 5; i++) {
			tempPrefList [i] = preferenceList[i];
		}
		for (int i = 0; i < 3; i++) {
			tempPrefList [i + 5] = 0;
		}

		List<short> testList = new List<short> ();
		for(int i=0;i<unlockedFills.Count;i++) {
			testList.Add(unlockedFills[i]);
		}

		// Bits 4, 8 and 16 lose their weight when that single-dispenser fill is not unlocked.
		if (!testList.Contains ((short)4)) {
			tempPrefList [2] = 0;
		}
		if (!testList.Contains ((short)8)) {
			tempPrefList [3] = 0;		
		}
		if (!testList.Contains ((short)16)) {
			tempPrefList [4] = 0;	
		}
		
		short[] roundingValues = new short[] { 1, 2, 4, 8, 16 };
		short fillIndex = 0;
		for (int i = 0; i < complexity; i++) {
			// Add-ons become pickable only from the second pick on, each at weight 20 unless
			// already taken.
			if(i == 1) {
				for(int x=0;x<3;x++) {
					if(!addOnsTaken[x]) {
						tempPrefList[x+5] = 20;
					}
				}
			}
			int RNG = Balance.WeightedRandomizer (tempPrefList);
			// Example with unlocked {1,2,3,5}: picking bit 1 keeps {1,3,5} and zeroes weights for
			// 8 and 16; picking bit 2 next leaves {3}, so the result is fill 3.
			if (RNG < 5) {
				short roundedValue = roundingValues [RNG];
				testList = RemoveIncompatibleFills (testList, roundedValue);
				tempPrefList = AdjustPreferenceList (tempPrefList, testList);
				tempPrefList [RNG] = 0;
				fillIndex |= roundedValue;
				// Once one candidate remains, that whole value replaces the accumulated bits.
				if (testList.Count == 1) {
					fillIndex = testList [0];
					break;
				}
				if(CheckPrefListIfEmpty(tempPrefList)) {
					break;
				}
			} else if (RNG == 5) {
				fillDetail.condiment = true;
			} else if (RNG == 6) {
				fillDetail.garnish = true;
			} else if (RNG == 7) {
				fillDetail.rune = true;
			}
		}
		// If fillIndex is not among the available fills, fill is null.
		fillDetail.fill = (Fill)availableFillTable [fillIndex];
		return fillDetail;
	}

	/// <summary>
	/// Keeps only values that contain every bit of preferred, e.g. preferred 2 keeps 3 and 6 but
	/// drops 5.
	/// </summary>
	public List<short> RemoveIncompatibleFills(List<short> availableList, short preferred) {
		List<short> newList = new List<short> ();
		foreach (short currentFill in availableList) {
			if ((currentFill & preferred) == preferred) {
				newList.Add (currentFill);
			}
		}
		return newList;
	}

	/// <summary>
	/// Zeroes the weight of any bit that no remaining fill contains; the passed array is changed in
	/// place and also returned.
	/// </summary>
	public int[] AdjustPreferenceList(int[] preferenceList, List<short> availableList) {
		short[] roundingValues = new short[] { 1, 2, 4, 8, 16 };
		for (int i = 0; i < roundingValues.Length; i++) {
			bool found = true;
			for(int y=0;y<availableList.Count;y++) {
				if((roundingValues[i] & availableList[y]) == roundingValues[i] ) {
					found = false;
					break;
				}
			}
			if (found) {
				preferenceList [i] = 0;
			}
		}
		return preferenceList;
	}

	public bool CheckPrefListIfEmpty(int[] prefList) {
		for (int i = 0; i < prefList.Length; i++) {
			if(prefList[i] > 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Keeps a reference to the caller's list rather than a copy. Every key must exist in recipes,
	/// or the null entry throws when its FillValue is read below. Duplicate keys make Hashtable.Add
	/// throw.
	/// </summary>
	public void SetAvailableFills(List<short> availableList) {
		unlockedFills = availableList;
		availableFills = new List<Fill> ();	
		foreach (short currentKey in availableList) {
			availableFills.Add((Fill)recipeTable [currentKey]);
		}
		availableFillTable = new Hashtable ();
		foreach (Fill availableFill in availableFills) {
			availableFillTable.Add (availableFill.FillValue, availableFill);
		}
	}

	/// <summary>
	/// Counts which of the five single-bit fills are unlocked, giving 0 to 5.
	/// </summary>
	public int GetAvailableDispensers() {
		int dispenserCount = 0;
		if (unlockedFills.Contains ((short)1)) {
			dispenserCount++;
		}
		if (unlockedFills.Contains ((short)2)) {
			dispenserCount++;
		}
		if (unlockedFills.Contains ((short)4)) {
			dispenserCount++;
		}
		if (unlockedFills.Contains ((short)8)) {
			dispenserCount++;
		}
		if (unlockedFills.Contains ((short)16)) {
			dispenserCount++;
		}
		return dispenserCount;
	}

	/// <summary>
	/// A pattern is included when its index shares any bit with fillValue, e.g. 5 matches patterns
	/// whose index contains bit 1 or bit 4.
	/// </summary>
	public List<Texture> TexturesForFillValue(short fillValue) {
		List<Texture> textures = new List<Texture> ();
		foreach (ColorblindPattern pattern in colorPatterns) {
			if ((fillValue & pattern.index) > 0) {
				textures.Add(pattern.texture);
			}
		}
		return textures;
	}

	public List<short> GetAvailableFills() {
		return unlockedFills;
	}

	public bool IsFillAvailable(short fillIndex) {
		foreach (short unlockedIndex in unlockedFills) {
			if (unlockedIndex == fillIndex) {
				return true;
			}
		}
		return false;
	}
}
