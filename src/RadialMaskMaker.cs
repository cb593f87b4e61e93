/*
 * Builds a radial gradient texture on Awake and puts it on the mesh renderer's material as its
 * main texture. Each pixel blends from startColor at the center point toward endColor with
 * distance, and reaches endColor at half the texture width away.
 */
using UnityEngine;

public class RadialMaskMaker : MonoBehaviour
{
    [SerializeField] Texture2D mask;
    [SerializeField] MeshRenderer meshRenderer;

    public Vector2 dimensions = new Vector2(512f, 512f);
    public Vector2 center = new Vector2(0.5f, 0.3f);
    
    float maskThreshold = 2f;

    [SerializeField] Color startColor = Color.white;
    [SerializeField] Color endColor = Color.black;

    private void Awake()
    {
        GenerateTexture();
        meshRenderer.material.mainTexture = mask;
    }


    void GenerateTexture()
    {
        mask = new Texture2D((int)dimensions.x, (int)dimensions.y, TextureFormat.ARGB32, false);
        mask.anisoLevel = 0;

        Vector2 actualCenter = new Vector2(dimensions.x * center.x, dimensions.y * center.y);
        for (int y=0; y<dimensions.y; y++)
        {
            for (int x=0; x<dimensions.x; x++)
            {
                float dist = Vector2.Distance(actualCenter, new Vector2(x, y));
                
                // The fade is linear against the width. With width 512, a pixel 128 away gives
                // (0.5 - 0.25) * 2 = 0.5. Color.Lerp clamps the blend, so pixels farther out stay
                // endColor.
                float alpha = (0.5f - (dist / dimensions.x)) * maskThreshold;

                mask.SetPixel(x, y, Color.Lerp(endColor, startColor, alpha));
            }
        }
        mask.Apply();
    }
}
