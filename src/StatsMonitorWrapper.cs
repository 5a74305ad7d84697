/*
 * Creates a hidden wrapper object on first access and keeps it across scene loads. Setup spawns
 * the StatsMonitor prefab and destroys the wrapper, so the next access builds a new one.
 */
using UnityEngine;

public class StatsMonitorWrapper : MonoBehaviour
{
	private static StatsMonitorWrapper _instance = null;

	public static StatsMonitorWrapper instance {
		get {
			if (_instance == null) {
				GameObject newWrapper = new GameObject ("Stats Monitor Wrapper");			
				DontDestroyOnLoad (newWrapper);
				_instance = newWrapper.AddComponent<StatsMonitorWrapper> ();
			}
			return _instance;
		}
	}

	[RuntimeInitializeOnLoadMethod (RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void Load ()
	{
		
	}

	public void Setup ()
	{
		print ("Stats Monitor Wrapper Setup!");
		GameObject monitor = Instantiate (Resources.Load<GameObject> ("Prefabs/StatsMonitor"));
		monitor.name = "Stats Monitor";
		Destroy (gameObject);
	}
}
