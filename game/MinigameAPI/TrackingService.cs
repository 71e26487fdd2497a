/*
 * Forwards tracking events to a tracking service object held inside a reflected API instance,
 * reaching both only through DLLHelper by type and member name.
 */
using UnityEngine;
using System;

namespace MinigameAPI {
	public class TrackingService {
		DLLHelper __dllHelper;
		object __trackingServiceInstance;

		public TrackingService () {
		}

		public void init (object apiInstance, DLLHelper dllHelper) {
			this.__dllHelper = dllHelper;
			this.__trackingServiceInstance = this.__dllHelper.getField(apiInstance, "MinigameAPI.MinigameAPI", "trackingService");
		}

		//interfaces
		public void track (global::MinigameAPIClasses.TrackEvent trackingEvent) {
			object[] parms = new object[1];
			parms[0] = trackingEvent;
			Type[] parm_types = new Type[1];
			parm_types[0] = typeof(global::MinigameAPIClasses.TrackEvent);
			// The single TrackEvent parameter type picks which track overload runs.
			this.__dllHelper.callMethod(this.__trackingServiceInstance, "MinigameAPI.TrackingService", "track", parms, parm_types);
		}
	}
}
