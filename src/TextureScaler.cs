using UnityEngine;

/// <summary>
/// Resizes a readable texture in place by resampling its pixels.
/// </summary>
public static class TextureScaler {

	/// <summary>
	/// Each new pixel samples the old texture at the same relative position: the nearest pixel
	/// for Point, a bilinear blend otherwise.
	/// </summary>
	public static void scale(Texture2D tex, int width, int height, FilterMode mode) {
		int sourceWidth = tex.width;
		int sourceHeight = tex.height;
		Color[] pixels = new Color[width * height];

		for (int y = 0; y < height; y++) {
			float v = (y + 0.5f) / height;
			for (int x = 0; x < width; x++) {
				float u = (x + 0.5f) / width;
				if (mode == FilterMode.Point) {
					pixels[y * width + x] = tex.GetPixel((int)(u * sourceWidth), (int)(v * sourceHeight));
				}
				else {
					pixels[y * width + x] = tex.GetPixelBilinear(u, v);
				}
			}
		}

		tex.Resize(width, height);
		tex.SetPixels(pixels);
		tex.Apply(true);
	}
}
