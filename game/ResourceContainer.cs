/// <summary>
/// A group of resources held together (MatchMgr keeps one).
/// </summary>
public class ResourceContainer
{
}
