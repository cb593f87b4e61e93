/*
 * Asset holding the mixing cup variants per level, a standalone cup, and indexed table and cup
 * symbol arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor.AssetLocation;

[CreateAssetMenuAttribute(fileName = "MixingCupList", menuName = "ScriptableObjects/MixingCupList")]
public class MixingCupList : ScriptableObject {

	[SerializeField]
	private List<MixingCupData> mixingCups;
	[SerializeField]
	private MixingCupData mixingCup;
	[SerializeField]
	private TableSymbolAsset[] tableSymbols;
	[SerializeField]
	private CupSymbolAsset[] cupSymbols;

	/// <summary>
	/// Levels are 1-based: level 1 maps to mixingCups[0], and level 0 or a level past the list
	/// gives null.
	/// </summary>
	public MixingCupData DataForLevel(int level) {
		int key = level - 1;
		if (key < 0 || key >= mixingCups.Count) {
			return null;
		}
		return mixingCups [key];
	}

	public MixingCupData MixingCupAsset() {
		return mixingCup;
	}

	/// <summary>
	/// No bounds check, so an index outside tableSymbols throws IndexOutOfRangeException;
	/// GetCupSymbol behaves the same.
	/// </summary>
	public TableSymbolAsset GetTableSymbol(int index) {
		return tableSymbols [index];
	}

	public CupSymbolAsset GetCupSymbol(int index) {
		return cupSymbols [index];
	}

}
