/*
 * Proxies user queries to a user service object read from a reflected API instance, passing each
 * caller's callback through DLLHelper so results arrive whenever that object invokes it.
 */
using UnityEngine;
using System;

namespace MinigameAPI {
	public class UserService {
		DLLHelper __dllHelper;
		object __userServiceInstance;

		public UserService () {
		}

		public void init (object apiInstance, DLLHelper dllHelper) {
			this.__dllHelper = dllHelper;
			// init must run first, because both query methods use this stored instance and helper.
			this.__userServiceInstance = this.__dllHelper.getField(apiInstance, "MinigameAPI.MinigameAPI", "userService");
		}

		//interfaces
		public void getUsername (global::MinigameAPIClasses.usernameDelegate usernameCallback) {
			object[] parms = new object[1];
			parms[0] = usernameCallback;
			Type[] parm_types = new Type[1];
			// The delegate type in this list selects which getUsername overload is invoked.
			parm_types[0] = typeof(global::MinigameAPIClasses.usernameDelegate);
			this.__dllHelper.callMethod(this.__userServiceInstance, "MinigameAPI.UserService", "getUsername", parms, parm_types);
		}

		public void getUserId (global::MinigameAPIClasses.userIdDelegate userIdCallback) {
			object[] parms = new object[1];
			parms[0] = userIdCallback;
			Type[] parm_types = new Type[1];
			parm_types[0] = typeof(global::MinigameAPIClasses.userIdDelegate);
			this.__dllHelper.callMethod(this.__userServiceInstance, "MinigameAPI.UserService", "getUserId", parms, parm_types);
		}
	}
}
