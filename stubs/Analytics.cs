// Stand-in for Unity Analytics (Unity is not here): an event is printed by its name and sent
// nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics event: " + customEventName);
		}
	}
}
