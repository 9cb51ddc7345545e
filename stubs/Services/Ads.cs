// Stand-in for the ad service: no banner is shown and no ad plays.
public static class BannerAnchor
{
	/// <summary>Whether a banner is on screen: never, here.</summary>
	public static bool BannerActive;
}

namespace PriveLio
{
	/// <summary>The ad manager: there is nothing to stop.</summary>
	public class AdManager
	{
		public void Stop() { }
		// No ad is ever shown.
		public int ImpressionCount { get { return 0; } }
	}
}

public static class AdManagerV3
{
	public static int GetBannerHeightInPixel() { return 0; }
}

/// <summary>Stand-in for a component that renders a camera into a texture: nothing is rendered.</summary>
public class RenderTextureCamera : UnityEngine.MonoBehaviour { }
