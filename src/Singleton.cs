using UnityEngine;

/// <summary>
/// Base of the game's engines. instance is the T found in the scene or, when there is none, a T on
/// a new GameObject that is kept across scene loads. Subclasses keep their own Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			// A destroyed instance compares equal to null, so it is found or created again.
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));
				if (_instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
