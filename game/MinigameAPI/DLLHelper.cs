/*
 * Reflection helper over one assembly: init stores the assembly, and the other methods look types
 * up by name in it to create instances, read fields or invoke methods.
 */
using System;
using System.Reflection;	

namespace MinigameAPI {
	public class DLLHelper {

		Assembly __assembly;

		public DLLHelper () {
		}

		public void init (Assembly assembly) {
			this.__assembly = assembly;
		}

		public object createInstance (string type) {
			return this.__assembly.CreateInstance(type);
		}

		public object getField (object instance, string type, string field) {
			Type t = this.__assembly.GetType(type);
			// DeclaredOnly limits lookup to fields declared on that exact type, public or not, so
			// inherited fields are not found.
			return t.InvokeMember(field, BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, instance, null);
		}

		public object callMethod (object instance, string type, string method, object[] parms, Type[] parmTypes) {
			Type t = this.__assembly.GetType(type);
			MethodInfo mInfo = t.GetMethod(method, parmTypes);
			return mInfo.Invoke(instance, parms);
		}
	}
}
