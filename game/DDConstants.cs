/// <summary>
/// Holds shared names: resource keys indexed by the integer value of DDGame.Actor (an empty sound
/// key means that actor has no sound set), a layer value, and object tags.
/// </summary>
public class DDConstants
{
	public class ResourceID
	{
		public static string[] ActorFX = { "MaleFX", "FemaleFX", "SentryFX", "BlackGuardFX", "RinzlerFX", "CluFX" };
		public static string[] ActorSFX = { "", "FemaleSFX", "SentrySFX", "BlackGuardSFX", "RinzlerSFX", "" };
	}

	public const int DiscGeometryLayer = 1024;
	public const string WallTag = "Wall";
	public const string FloorTag = "Floor";
	public const string PlayerTag = "Player";
	public const string DiscTag = "Disc";
	public const string PowerUpTag = "PowerUp";
}
