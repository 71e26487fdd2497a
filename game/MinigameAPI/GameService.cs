/*
 * Forwards game-level requests to the gameService field of an API instance, and init must run
 * first to store the DLLHelper and fetch that field. Each method packs its arguments into an
 * object array, builds a Type array that matches it, and passes both to DLLHelper.callMethod under
 * the type name MinigameAPI.GameService.
 */
using System;
using MinigameAPI;

namespace MinigameAPI
{
	public class GameService
	{
		private DLLHelper         __dllHelper;
		private object            __gameServiceInstance;

		public GameService() 
		{
		}
		
		public void init(object apiInstance, DLLHelper dllHelper)
		{
			__dllHelper = dllHelper;
						
			__gameServiceInstance = __dllHelper.getField(
										apiInstance,
										"MinigameAPI.MinigameAPI",
										"gameService"
									); 
		}
		
		public void getAssetPath(MinigameAPIClasses.assetPathDelegate callback)
		{
			__dllHelper.callMethod(
						__gameServiceInstance,
						"MinigameAPI.GameService",
						"getAssetPath",
						new object[] { callback },
						new Type[] { typeof(MinigameAPIClasses.assetPathDelegate) }
					);
		}
		
		public void getVolume()
		{
			__dllHelper.callMethod(
						__gameServiceInstance,
						"MinigameAPI.GameService",
						"getVolume",
						new object[] { },
						new Type[] {  }
					);
		}
		
		/// <summary>
		/// The float is boxed into the argument array, and typeof(float) sits in the same position
		/// of the Type array.
		/// </summary>
		public void notifySiteThatGameVolumeHasChanged(float volume)
		{
			__dllHelper.callMethod(
						__gameServiceInstance,
						"MinigameAPI.GameService",
						"notifySiteThatGameVolumeHasChanged",
						new object[] { volume },
						new Type[] { typeof(float) }
					);
		}
	}
}
