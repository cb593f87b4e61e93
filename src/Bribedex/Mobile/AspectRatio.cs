/*
 * Four screen aspect ratios. The leading underscores let the names start with digits.
 */
namespace Bribedex.Mobile {
	public enum AspectRatio {
		_4x3,
		_3x2,
		_16x10,
		_16x9
	}
}
