/*
 * Exposes leaderboard queries by forwarding each call to the leaderboardService field of an API
 * instance. init stores the DLLHelper and fetches that field, and it must run before any query
 * because every method dereferences both. Each query comes as a family of overloads that drop
 * trailing parameters one at a time. Every overload builds an argument array and a Type array of
 * the same length and order, so shorter overloads send fewer values instead of filling in defaults
 * here. Results come back only through the callback, never as a return value.
 */
using System;
using MinigameAPI;

namespace MinigameAPI
{
	public class LeaderboardService
	{
		/// <summary>
		/// Shared by every query, and set only by init.
		/// </summary>
		private DLLHelper         __dllHelper;
		/// <summary>
		/// The service object read from the API instance. Every query targets it, and it stays null
		/// until init runs.
		/// </summary>
		private object            __leaderboardServiceInstance;
			
		public LeaderboardService() 
		{
		}
		
		/// <summary>
		/// Calling this again replaces both stored references, so later queries go to the new
		/// object.
		/// </summary>
		public void init(object apiInstance, DLLHelper dllHelper)
		{
			__dllHelper = dllHelper;
						
			__leaderboardServiceInstance = __dllHelper.getField(
										apiInstance,
										"MinigameAPI.MinigameAPI",
										"leaderboardService"
									);
		}
		
		/// <summary>
		/// Full form of getMyHighScores: the callback, then time period, level, game mode and score
		/// type. The argument and Type arrays must stay aligned position by position. Reordering
		/// one array without the other would pair a value with the wrong declared type.
		/// </summary>
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int level, string gameMode, string scoreType)
		{			
			__dllHelper.callMethod(
						__leaderboardServiceInstance,
						"MinigameAPI.LeaderboardService",
						"getMyHighScores",
						new object[] { callback, timePeriod, level, gameMode, scoreType },
						new Type[] { typeof(MinigameAPIClasses.myHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(string), typeof(string) }
					);
		}
		
		/// <summary>
		/// Drops scoreType. Nothing is substituted for it here; the call simply carries four
		/// values.
		/// </summary>
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int level, string gameMode)
		{			
			__dllHelper.callMethod(
						__leaderboardServiceInstance,
						"MinigameAPI.LeaderboardService",
						"getMyHighScores",
						new object[] { callback, timePeriod, level, gameMode },
						new Type[] { typeof(MinigameAPIClasses.myHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(string) }
					);
		}
		
		/// <summary>
		/// Drops gameMode as well, sending only the callback, time period and level.
		/// </summary>
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int level)
		{			
			__dllHelper.callMethod(
						__leaderboardServiceInstance,
						"MinigameAPI.LeaderboardService",
						"getMyHighScores",
						new object[] { callback, timePeriod, level },
						new Type[] { typeof(MinigameAPIClasses.myHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int) }
					);
		}
		
		/// <summary>
		/// Shortest form: only the callback and time period are sent.
		/// </summary>
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod)
		{			
			__dllHelper.callMethod(
						__leaderboardServiceInstance,
						"MinigameAPI.LeaderboardService",
						"getMyHighScores",
						new object[] { callback, timePeriod },
						new Type[] { typeof(MinigameAPIClasses.myHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod) }
					);
		}
		
		/// <summary>
		/// Full form of getTopNHighScores, with n before level and a trailing bool descendingFlag.
		/// Both n and level are int, so only their position tells them apart. Swapping them in both
		/// arrays still compiles but sends the values in the wrong slots.
		/// </summary>
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level, string gameMode, string scoreType, bool descendingFlag)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getTopNHighScores",
							  new object[] { callback, timePeriod, n, level, gameMode, scoreType, descendingFlag },
							  new Type[] { typeof(MinigameAPIClasses.topHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int), typeof(string), typeof(string), typeof(bool) }
							);
		}
		
		/// <summary>
		/// Omits descendingFlag, leaving six values.
		/// </summary>
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level, string gameMode, string scoreType)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getTopNHighScores",
							  new object[] { callback, timePeriod, n, level, gameMode, scoreType },
							  new Type[] { typeof(MinigameAPIClasses.topHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int), typeof(string), typeof(string) }
							);
		}
		
		/// <summary>
		/// Omits scoreType as well, leaving five values.
		/// </summary>
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level, string gameMode)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getTopNHighScores",
							  new object[] { callback, timePeriod, n, level, gameMode },
							  new Type[] { typeof(MinigameAPIClasses.topHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int), typeof(string) }
							);
		}
		
		/// <summary>
		/// Example: getTopNHighScores(cb, period, 10, 3) sends {cb, period, 10, 3} typed
		/// {topHighScoresDelegate, LeaderboardTimePeriod, int, int}. Apart from the delegate type
		/// and method name, this has the same shape as the four-argument getMyNearestHighScores.
		/// </summary>
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getTopNHighScores",
							  new object[] { callback, timePeriod, n, level },
							  new Type[] { typeof(MinigameAPIClasses.topHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int) }
							);
		}
		
		/// <summary>
		/// Sends only the callback, time period and n.
		/// </summary>
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getTopNHighScores",
							  new object[] { callback, timePeriod, n },
							  new Type[] { typeof(MinigameAPIClasses.topHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int) }
							);
		}
		
		/// <summary>
		/// Full form of getFriendsHighScores. Its parameter order matches getMyHighScores, and it
		/// differs only in the delegate type and the method name.
		/// </summary>
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int level, string gameMode, string scoreType)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getFriendsHighScores",
							  new object[] { callback, timePeriod, level, gameMode, scoreType },
							  new Type[] { typeof(MinigameAPIClasses.myFriendsHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(string), typeof(string) }
							);
		}
		
		/// <summary>
		/// Drops scoreType.
		/// </summary>
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int level, string gameMode)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getFriendsHighScores",
							  new object[] { callback, timePeriod, level, gameMode },
							  new Type[] { typeof(MinigameAPIClasses.myFriendsHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(string) }
							);
		}
		
		/// <summary>
		/// Drops gameMode as well.
		/// </summary>
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int level)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getFriendsHighScores",
							  new object[] { callback, timePeriod, level },
							  new Type[] { typeof(MinigameAPIClasses.myFriendsHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int) }
							);
		}
		
		/// <summary>
		/// Sends only the callback and time period.
		/// </summary>
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getFriendsHighScores",
							  new object[] { callback, timePeriod },
							  new Type[] { typeof(MinigameAPIClasses.myFriendsHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod) }
							);
		}
		
		/// <summary>
		/// Full form of getMyNearestHighScores: n, then level, game mode and score type, laid out
		/// like getTopNHighScores without descendingFlag. The int n and int level are told apart
		/// only by position.
		/// </summary>
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level, string gameMode, string scoreType)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getMyNearestHighScores",
							  new object[] { callback, timePeriod, n, level, gameMode, scoreType },
							  new Type[] { typeof(MinigameAPIClasses.myNearestHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int), typeof(string), typeof(string) }
							);
		}
		
		/// <summary>
		/// Drops scoreType.
		/// </summary>
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level, string gameMode)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getMyNearestHighScores",
							  new object[] { callback, timePeriod, n, level, gameMode },
							  new Type[] { typeof(MinigameAPIClasses.myNearestHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int), typeof(string) }
							);
		}
		
		/// <summary>
		/// Drops gameMode as well.
		/// </summary>
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n, int level)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getMyNearestHighScores",
							  new object[] { callback, timePeriod, n, level },
							  new Type[] { typeof(MinigameAPIClasses.myNearestHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int), typeof(int) }
							);
		}
		
		/// <summary>
		/// Shortest form: the callback, time period and n.
		/// </summary>
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, MinigameAPIClasses.LeaderboardTimePeriod timePeriod, int n)
		{
			__dllHelper.callMethod(
							  __leaderboardServiceInstance,
							  "MinigameAPI.LeaderboardService",
							  "getMyNearestHighScores",
							  new object[] { callback, timePeriod, n },
							  new Type[] { typeof(MinigameAPIClasses.myNearestHighScoresDelegate), typeof(MinigameAPIClasses.LeaderboardTimePeriod), typeof(int) }
							);
		}
	}
}
