/// <summary>
/// Stores source and target aspect dimensions and derives each ratio as width divided by height.
/// </summary>
[System.Serializable]
public class AspectRatioConfig
{
  public float sourceAspectWidth;
  public float sourceAspectHeight;

  public float targetAspectWidth;
  public float targetAspectHeight;
  public float targetAspectUnitHeight;

  /// <summary>
  /// For example, 16 and 9 give about 1.778.
  /// </summary>
  public float SourceAspectRatio { get { return sourceAspectWidth / sourceAspectHeight; } }
  public float TargetAspectRatio { get { return targetAspectWidth / targetAspectHeight; } }
}
