// Stand-in for the portal's shared classes: the delegates and enums the portal toolkit and the game share.
using System.Collections;

public static class MinigameAPIClasses
{
	// Page/toolkit answers; "No error" means success.
	public delegate void apiInitDelegate(string err);
	public delegate void storeDataDelegate(string err);
	public delegate void retrieveDataDelegate(string data, string err);
	public delegate void usernameDelegate(string username);
	public delegate void userIdDelegate(string userId);
	public delegate void assetPathDelegate(string path);

	// Registered at init (callbacksToRegister); the toolkit finds them by type.
	public delegate void destroyDelegate();
	public delegate void pauseDelegate(bool isPaused);
	public delegate void volumeDelegate(float volume);

	// Leaderboard answers: a list of Hashtables (rank, username, userId, score, level, gameMode, scoreType, date).
	public delegate void myHighScoresDelegate(ArrayList scores, string err);
	public delegate void topHighScoresDelegate(ArrayList scores, string err);
	public delegate void myFriendsHighScoresDelegate(ArrayList scores, string err);
	public delegate void myNearestHighScoresDelegate(ArrayList scores, string err);

	public enum LeaderboardTimePeriod { Daily, Weekly, Monthly, AllTime }

	public class TrackEvent
	{
	}
}
