using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What is published, as the editor sees it: the bundles with their assets and the streamed
/// players with their scenes. ResourceMgr registers these directly when running in the editor.
/// </summary>
[System.Serializable]
public class PublishData
{
	public List<Bundle> bundles;
	public List<Player> streamedPlayers;

	[System.Serializable]
	public class Bundle
	{
		public List<Object> assets;
	}

	[System.Serializable]
	public class Player
	{
		public List<Level> levels;
	}

	[System.Serializable]
	public class Level
	{
		public Object scene;
	}
}
