namespace PriveLio
{
	/*
	 * The services the game reaches through one place: the sign-in platform (a stand-in that refuses),
	 * the shop's catalogue and the ads (a stand-in that shows none).
	 */
	public static class Context
	{
		static readonly SocialPlatformBase	socialPlatform = new SocialPlatformBase();

		public static readonly Shop			UncleBill = new Shop();
		public static readonly AdManager	AdManager = new AdManager();

		public static SocialPlatformBase SocialPlatformBase
		{
			get { return socialPlatform; }
		}
	}
}
