using System.Collections.Generic;

/// <summary>
/// Names the asset bundles an object needs before its scene is shown.
/// </summary>
public interface IFrameLoad
{
	List<string> AssetsToLoad();
}
