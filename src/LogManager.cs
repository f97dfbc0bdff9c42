/*
 * Wraps Unity's Debug logging so messages, warnings, errors and exceptions are written only when
 * Config.TEST_MODE is on and Config.DISABLE_LOG is off.
 */
using UnityEngine;

public class LogManager
{
	public static void Log(object message) {
		if(Config.TEST_MODE && !Config.DISABLE_LOG) {
			Debug.Log(message);
		}
	}

	public static void LogException(System.Exception e) {
		if(Config.TEST_MODE && !Config.DISABLE_LOG) {
			Debug.LogException(e);
		}
	}

	public static void LogWarning(object e) {
		if(Config.TEST_MODE && !Config.DISABLE_LOG) {
			Debug.LogWarning(e);
		}
	}

	public static void LogError(object e) {
		if(Config.TEST_MODE && !Config.DISABLE_LOG) {
			Debug.LogError(e);
		}
	}
}
