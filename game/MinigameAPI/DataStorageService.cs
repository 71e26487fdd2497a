/*
 * Forwards storage calls to the dataStorageService field of an API instance. init must run first
 * because it stores the DLLHelper and fetches that field. storeData and retrieveData then pass
 * their arguments and callbacks to the methods of the same name on that object, so results arrive
 * through the callbacks rather than as return values.
 */
using System;
using MinigameAPI;

namespace MinigameAPI
{
	public class DataStorageService
	{
		private DLLHelper         __dllHelper;
		private object            __dataStorageServiceInstance;

		public DataStorageService() 
		{
		}
		
		public void init(object apiInstance, DLLHelper dllHelper)
		{
			__dllHelper = dllHelper;
						
			__dataStorageServiceInstance = __dllHelper.getField(
										apiInstance,
										"MinigameAPI.MinigameAPI",
										"dataStorageService"
									); 
		}
		
		public void storeData(string data, MinigameAPIClasses.storeDataDelegate callback)
		{
			__dllHelper.callMethod(
						__dataStorageServiceInstance,
						"MinigameAPI.DataStorageService",
						"storeData",
						new object[] { data, callback },
						new Type[] { typeof(string), typeof(MinigameAPIClasses.storeDataDelegate) }
					);
		}
	
		public void retrieveData(MinigameAPIClasses.retrieveDataDelegate callback)
		{
			__dllHelper.callMethod(
						__dataStorageServiceInstance,
						"MinigameAPI.DataStorageService",
						"retrieveData",
						new object[] { callback },
						new Type[] { typeof(MinigameAPIClasses.retrieveDataDelegate) }
					);
		}
	}
}
