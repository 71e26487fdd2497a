/*
 * Forwards start and end calls for games and levels, and free-form event strings, to the
 * metagameService field of an API instance. init must run first to store the DLLHelper and fetch
 * that field. startGame, endGame, startLevel and endLevel each come as four overloads. Each takes
 * level and totalScore, optionally followed by levelScore, gameMode and scoreType in that order.
 * Every overload forwards exactly the values it received, with a parallel Type array, to the
 * method of the same name on MinigameAPI.MetagameService. No method here takes a callback or
 * returns a result.
 */
using System;
using UnityEngine;
using MinigameAPI;

namespace MinigameAPI
{
	public class MetagameService
	{
		/// <summary>
		/// Used by every call; it is null until init runs, so any earlier call throws.
		/// </summary>
		private DLLHelper         __dllHelper;
		/// <summary>
		/// The object all calls target, read once from the API instance in init.
		/// </summary>
		private object            __metagameServiceInstance;
		
		public MetagameService() 
		{
		}
		
		/// <summary>
		/// Calling this again replaces both references, so later calls go to the new object.
		/// </summary>
		public void init(object apiInstance, DLLHelper dllHelper)
		{
			__dllHelper = dllHelper;
						
			__metagameServiceInstance = __dllHelper.getField(
										apiInstance,
										"MinigameAPI.MinigameAPI",
										"metagameService"
									);
		}
		
		/// <summary>
		/// The three ints are positional. Swapping totalScore and levelScore still matches the Type
		/// array and compiles, but it sends the values in the wrong slots.
		/// </summary>
		public void startGame(int level, int totalScore, int levelScore, string gameMode, string scoreType)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startGame",
						new object[] { level, totalScore, levelScore, gameMode, scoreType },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string), typeof(string) }
					);
		}
		
		/// <summary>
		/// Drops scoreType, so the call carries four values.
		/// </summary>
		public void startGame(int level, int totalScore, int levelScore, string gameMode)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startGame",
						new object[] { level, totalScore, levelScore, gameMode },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string) }
					);
		}
		
		/// <summary>
		/// Example: startGame(2, 1500, 300) sends {2, 1500, 300} typed {int, int, int}.
		/// </summary>
		public void startGame(int level, int totalScore, int levelScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startGame",
						new object[] { level, totalScore, levelScore },
						new Type[] { typeof(int), typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Shortest form: only level and totalScore are sent.
		/// </summary>
		public void startGame(int level, int totalScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startGame",
						new object[] { level, totalScore },
						new Type[] { typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Uses the same argument layout as startGame but targets endGame.
		/// </summary>
		public void endGame(int level, int totalScore, int levelScore, string gameMode, string scoreType)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endGame",
						new object[] { level, totalScore, levelScore, gameMode, scoreType },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string), typeof(string) }
					);
		}
		
		/// <summary>
		/// Drops scoreType.
		/// </summary>
		public void endGame(int level, int totalScore, int levelScore, string gameMode)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endGame",
						new object[] { level, totalScore, levelScore, gameMode },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string) }
					);
		}
		
		/// <summary>
		/// Drops gameMode as well.
		/// </summary>
		public void endGame(int level, int totalScore, int levelScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endGame",
						new object[] { level, totalScore, levelScore },
						new Type[] { typeof(int), typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Sends only level and totalScore.
		/// </summary>
		public void endGame(int level, int totalScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endGame",
						new object[] { level, totalScore },
						new Type[] { typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Uses the same argument layout as startGame but targets startLevel.
		/// </summary>
		public void startLevel(int level, int totalScore, int levelScore, string gameMode, string scoreType)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startLevel",
						new object[] { level, totalScore, levelScore, gameMode, scoreType },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string), typeof(string) }
					);
		}
		
		/// <summary>
		/// Drops scoreType.
		/// </summary>
		public void startLevel(int level, int totalScore, int levelScore, string gameMode)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startLevel",
						new object[] { level, totalScore, levelScore, gameMode },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string) }
					);
		}
		
		public void startLevel(int level, int totalScore, int levelScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startLevel",
						new object[] { level, totalScore, levelScore },
						new Type[] { typeof(int), typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Unlike the other overloads, this one writes a line to the Unity log on every call before
		/// forwarding.
		/// </summary>
		public void startLevel(int level, int totalScore)
		{
			Debug.Log("MetagameService startLevel()");
			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"startLevel",
						new object[] { level, totalScore },
						new Type[] { typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Uses the same argument layout as startGame but targets endLevel.
		/// </summary>
		public void endLevel(int level, int totalScore, int levelScore, string gameMode, string scoreType)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endLevel",
						new object[] { level, totalScore, levelScore, gameMode, scoreType },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string), typeof(string) }
					);
		}
		
		public void endLevel(int level, int totalScore, int levelScore, string gameMode)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endLevel",
						new object[] { level, totalScore, levelScore, gameMode },
						new Type[] { typeof(int), typeof(int), typeof(int), typeof(string) }
					);
		}
		
		public void endLevel(int level, int totalScore, int levelScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endLevel",
						new object[] { level, totalScore, levelScore },
						new Type[] { typeof(int), typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Sends only level and totalScore.
		/// </summary>
		public void endLevel(int level, int totalScore)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"endLevel",
						new object[] { level, totalScore },
						new Type[] { typeof(int), typeof(int) }
					);
		}
		
		/// <summary>
		/// Sends one string with no check here, so whatever pEvent holds, including null, is passed
		/// on as typeof(string).
		/// </summary>
		public void submitGameEvent(string pEvent)
		{			
			__dllHelper.callMethod(
						__metagameServiceInstance,
						"MinigameAPI.MetagameService",
						"submitGameEvent",
						new object[] { pEvent },
						new Type[] { typeof(string) }
					);
		}
	}
}
