using System;
using UnityEngine;

/// <summary>
/// A potion colour. FillValue is a bit set over the five base colours (1, 2, 4, 8, 16), so a mix
/// is the OR of its parts. Two fills are equal when their FillValue is, whatever price, patience
/// or discard cost they carry. unlockKey, when set, is the save key a mix needs above 0 to be
/// available.
/// </summary>
[Serializable]
public class Fill
{
	[SerializeField]
	private short fillValue;
	[SerializeField]
	private Color primary;
	[SerializeField]
	private Color secondary;

	public string unlockKey;

	public short FillValue {
		get { return fillValue; }
	}

	public Color Primary {
		get { return primary; }
	}

	public Color Secondary {
		get { return secondary; }
	}

	public float fillPrice { get; set; }
	public float patienceRefill { get; set; }
	public float discardCost { get; set; }

	/// <summary>
	/// The number of base colours in the fill: 1 for a pure colour, 2 for a mix of two.
	/// </summary>
	public int GetComplexity() {
		int complexity = 0;
		for (int bits = fillValue & 31; bits != 0; bits >>= 1) {
			complexity += bits & 1;
		}
		return complexity;
	}

	public Fill Copy() {
		return (Fill)MemberwiseClone();
	}

	public override bool Equals(object obj) {
		Fill other = obj as Fill;
		return !ReferenceEquals(other, null) && other.fillValue == fillValue;
	}

	public override int GetHashCode() {
		return fillValue;
	}

	public static bool operator ==(Fill a, Fill b) {
		if (ReferenceEquals(a, b)) {
			return true;
		}
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
			return false;
		}
		return a.fillValue == b.fillValue;
	}

	public static bool operator !=(Fill a, Fill b) {
		return !(a == b);
	}
}
