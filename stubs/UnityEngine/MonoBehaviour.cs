// Stand-in for UnityEngine.MonoBehaviour: lifecycle messages (called by Engine) and coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.Method(this, methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Coroutines.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, r => r.handle == routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, r => r.methodName == methodName);
		public void StopAllCoroutines() => Coroutines.Stop(this, r => true);
	}
}
