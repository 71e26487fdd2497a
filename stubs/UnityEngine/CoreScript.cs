// Stand-in for the engine's script runtime pieces (Unity's Boo and UnityScript support): truth
// tests of converted scripts and UnityScript's dynamic Array.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// null, false, zero and "" are false; so is a destroyed engine Object.
		public static bool ToBool(object o)
		{
			switch (o)
			{
				case null: return false;
				case bool b: return b;
				case string s: return s.Length > 0;
				case UnityEngine.Object u: return u;
				case System.IConvertible c when o.GetType().IsPrimitive || o is decimal: return c.ToDouble(null) != 0;
				default: return true;
			}
		}
	}
}

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public void Push(object value) { items.Add(value); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
