/// <summary>
/// Maps each of the eight compass directions to its opposite, so NorthEast becomes SouthWest; any
/// other value falls to the default and yields None.
/// </summary>
public class DDUtil
{
	public static Gladiator.Direction InvertDirection(Gladiator.Direction dir)
	{
		switch (dir)
		{
			case Gladiator.Direction.North:	return Gladiator.Direction.South;
			case Gladiator.Direction.NorthEast:	return Gladiator.Direction.SouthWest;
			case Gladiator.Direction.NorthWest:	return Gladiator.Direction.SouthEast;
			case Gladiator.Direction.South:	return Gladiator.Direction.North;
			case Gladiator.Direction.SouthEast:	return Gladiator.Direction.NorthWest;
			case Gladiator.Direction.SouthWest:	return Gladiator.Direction.NorthEast;
			case Gladiator.Direction.East:	return Gladiator.Direction.West;
			case Gladiator.Direction.West:	return Gladiator.Direction.East;
			default:
				return Gladiator.Direction.None;
		}
	}
}
