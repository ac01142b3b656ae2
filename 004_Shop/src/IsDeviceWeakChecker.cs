/*
 * Decides once, on first use, whether the device is weak: battery below 0.3 or at most 1500 MB of
 * memory marks it weak, and a user-chosen quality overrides every earlier check, weak at level 0
 * or below.
 */
using UnityEngine;

public static partial class IsDeviceWeakChecker
{
	private static int androidAPILevel;

	public static bool IsDeviceWeak
	{
		get;
		private set;
	}

	static IsDeviceWeakChecker()
	{
		IsDeviceWeak = SystemInfo.batteryLevel < 0.3f;
		int systemMemorySize = SystemInfo.systemMemorySize;
		if (systemMemorySize == 0 || systemMemorySize <= 1500)
		{
			IsDeviceWeak = true;
		}
		CheckProcessorCount();
		CheckAndroidDevice();
		if (DataManager.Instance.Quality.IsQualitySelectedByUser)
		{
			IsDeviceWeak = DataManager.Instance.Quality.ProjectQualityLevel <= 0;
		}
	}
}
