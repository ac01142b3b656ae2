using UnityEngine;

public static partial class IsDeviceWeakChecker
{
	private const int MIN_PROCESSOR_COUNT = 4;
	private const int MIN_ANDROID_API_LEVEL = 24;

	/// <summary>
	/// Fewer than four cores is weak.
	/// </summary>
	private static void CheckProcessorCount()
	{
		if (SystemInfo.processorCount < MIN_PROCESSOR_COUNT)
		{
			IsDeviceWeak = true;
		}
	}

	/// <summary>
	/// On Android the API level is read from the OS name ("... API-28 ..."); below 24 is weak.
	/// </summary>
	private static void CheckAndroidDevice()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		var os = SystemInfo.operatingSystem;
		int index = os.IndexOf("API-");
		if (index < 0)
		{
			return;
		}

		int end = index + 4;
		while (end < os.Length && char.IsDigit(os[end]))
		{
			end++;
		}

		if (int.TryParse(os.Substring(index + 4, end - index - 4), out androidAPILevel) && androidAPILevel < MIN_ANDROID_API_LEVEL)
		{
			IsDeviceWeak = true;
		}
	}
}
