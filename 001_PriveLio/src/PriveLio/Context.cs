namespace PriveLio
{
	/*
	 * The services the game reaches through one place: the sign-in platform (a stand-in that refuses).
	 */
	public static class Context
	{
		static readonly SocialPlatformBase	socialPlatform = new SocialPlatformBase();

		public static SocialPlatformBase SocialPlatformBase
		{
			get { return socialPlatform; }
		}
	}
}
