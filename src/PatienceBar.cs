/*
 * Shows patience by scaling a sprite bar along its y axis, while level tracking comes from
 * PatienceBarBase.
 */
using UnityEngine;

public class PatienceBar : PatienceBarBase
{
    [SerializeField]
    private SpriteRenderer barSprite;

    private Color happyColor = Color.green;
    private Color angerColor = Color.red;

    private float maxBarLength;

    private void Awake()
    {
        // The y scale at Awake counts as full length, so SetProgress(0.5) on a bar that starts at
        // y scale 2 sets it to 1.
        maxBarLength = transform.localScale.y;
    }

    public override void ChangeLevel(int level)
    {
        base.ChangeLevel(level);
    }

    private void ChangeColor(Color color)
    {
        barSprite.color = color;
    }

    public override void SetProgress(float percentage)
    {
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(scale.x, maxBarLength * percentage, scale.z);
    }
}
