/*
 * Picks a graphics quality level from saved PlayerPrefs or from device hardware, then adjusts it
 * between sessions from measured frame rate. The level getter decides once per process and
 * persists QualityLevel. RecordFPS samples a minute of frames and overwrites QualityLevel only
 * after the same result repeats across sessions, tracked in NewQualityLevel and
 * SetQualityLevelTimes. Other helpers set anti-aliasing from the level and scale the screen toward
 * 640x960.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeviceQuality
{
	public enum Level
	{
		Undefine,
		Low,
		Medium,
		High
	}

	private static Level mLevel;

	static DeviceQuality()
	{
	}

	public static Level level
	{
		get
		{
			if (mLevel == Level.Undefine)
			{
				mLevel = Level.High;
				if (UnityEngine.PlayerPrefs.HasKey("QualityLevel"))
				{
					mLevel = (Level)UnityEngine.PlayerPrefs.GetInt("QualityLevel");
					return mLevel;
				}
				// Screen area relative to 1280x720; for example, 1920x1080 gives 2.25.
				float num = (float)(Screen.width * Screen.height) / 1280f / 720f;
				// Any weak spec means Low. High needs 1600 MB RAM, 4 cores and over 400 MB
				// graphics memory after scaling by area: at 2.25 the divisor is 1.3125, so 600 MB
				// gives about 457 and passes.
				if (SystemInfo.systemMemorySize < 800 || SystemInfo.processorCount <= 3 || SystemInfo.graphicsMemorySize < 300 || SystemInfo.supportsStencil <= 0 || !SystemInfo.supportsImageEffects)
				{
					mLevel = Level.Low;
				}
				else if (SystemInfo.systemMemorySize >= 1600 && SystemInfo.processorCount >= 4 && (float)SystemInfo.graphicsMemorySize / (1f + (num - 1f) * 0.25f) > 400f)
				{
					mLevel = Level.High;
				}
				else
				{
					mLevel = Level.Medium;
				}
				if (Debug.enabled)
				{
					Debug.Log("[DeviceQuality] Level:" + mLevel);
				}
				// Once saved, later sessions read the stored level and skip detection; the repeat
				// counter starts at 1.
				UnityEngine.PlayerPrefs.SetInt("QualityLevel", (int)mLevel);
				UnityEngine.PlayerPrefs.SetInt("SetQualityLevelTimes", 1);
			}
			return mLevel;
		}
	}

	public static IEnumerator RecordFPS()
	{
		float duration = 60f;
		List<int> frames = new List<int>();
		// Waits 10 s before sampling, then records a rounded-up per-frame FPS for 60 s.
		yield return new WaitForSeconds(10f);
		float startTime = Time.time;
		do
		{
			frames.Add(Mathf.CeilToInt(1f / Time.deltaTime));
			yield return null;
		}
		while (Time.time - startTime < duration);
		Level newLevel = Level.High;
		int sum = 0;
		int maxFrame = 0;
		for (int i = 0; i < frames.Count; i++)
		{
			int frame = frames[i];
			sum += frame;
			if (frame > maxFrame)
			{
				maxFrame = frame;
			}
		}
		// An integer average under 85% of target drops one level, and under 60% drops two: with
		// target 30 and average 20, 20 < 25.5 but not < 18, so Medium.
		if (sum / frames.Count < Config.TargetFrameRate * 0.85f)
		{
			newLevel--;
		}
		if (sum / frames.Count < Config.TargetFrameRate * 0.6f)
		{
			newLevel--;
		}
		if (Debug.enabled)
		{
			Debug.Log("Next Login QualityLevel: " + newLevel);
			Debug.Log("MaxFrame: " + maxFrame);
			Debug.Log("AverageFrame: " + sum / frames.Count);
		}
		Level savedNewLevel = (Level)UnityEngine.PlayerPrefs.GetInt("NewQualityLevel");
		int times;
		// A result that differs from the last recorded one restarts the count at 1. A matching
		// result increments it, and at 3 or more, with the applied level differing, QualityLevel
		// is replaced and the count resets to 0.
		if (savedNewLevel != newLevel)
		{
			UnityEngine.PlayerPrefs.SetInt("NewQualityLevel", (int)newLevel);
			times = 1;
		}
		else
		{
			Level currentLevel = (Level)UnityEngine.PlayerPrefs.GetInt("QualityLevel");
			times = UnityEngine.PlayerPrefs.GetInt("SetQualityLevelTimes");
			times++;
			if (times >= 3 && currentLevel != savedNewLevel)
			{
				UnityEngine.PlayerPrefs.SetInt("QualityLevel", (int)newLevel);
				times = 0;
			}
		}
		// The frame-rate cap applies at once, but the stored level is read only by the next
		// session's getter, because mLevel is cached.
		Application.targetFrameRate = ((newLevel != Level.Low) ? Config.TargetFrameRate : Config.LowDeviceFrameRate);
		UnityEngine.PlayerPrefs.SetInt("SetQualityLevelTimes", times);
	}

	public static void SetAntiAliasing()
	{
		QualitySettings.antiAliasing = ((level >= Level.Medium) ? 2 : 0);
	}

	/// <summary>
	/// Divides both sides by the smaller ratio to 640x960: 1080x1920 gives min(1.6875, 2), so the
	/// result is 640x1138.
	/// </summary>
	public static void ReduceResolution()
	{
		float num = Mathf.Min((float)Screen.width / 640f, (float)Screen.height / 960f);
		Screen.SetResolution(Mathf.RoundToInt((float)Screen.width / num), Mathf.RoundToInt((float)Screen.height / num), fullscreen: true);
	}

	/// <summary>
	/// Yields frames until width reaches 640, height reaches 960, or half a second passes, then
	/// waits for the end of frame.
	/// </summary>
	public static IEnumerator WaitForCompletion()
	{
		float startTime = Time.time;
		do
		{
			yield return 0;
		}
		while (Screen.width != 640 && Screen.height != 960 && Time.time - startTime < 0.5f);
		yield return new WaitForEndOfFrame();
	}

	private void LogSystemInfo()
	{
		Debug.Log("SystemInfo.deviceModel=" + SystemInfo.deviceModel);
		Debug.Log("SystemInfo.deviceName=" + SystemInfo.deviceName);
		Debug.Log("SystemInfo.deviceType=" + SystemInfo.deviceType);
		Debug.Log("SystemInfo.graphicsDeviceID=" + SystemInfo.graphicsDeviceID);
		Debug.Log("SystemInfo.graphicsDeviceName=" + SystemInfo.graphicsDeviceName);
		Debug.Log("SystemInfo.graphicsDeviceVendor=" + SystemInfo.graphicsDeviceVendor);
		Debug.Log("SystemInfo.graphicsDeviceVendorID=" + SystemInfo.graphicsDeviceVendorID);
		Debug.Log("SystemInfo.graphicsDeviceVersion=" + SystemInfo.graphicsDeviceVersion);
		Debug.Log("SystemInfo.graphicsMemorySize=" + SystemInfo.graphicsMemorySize);
		Debug.Log("SystemInfo.graphicsShaderLevel=" + SystemInfo.graphicsShaderLevel);
		Debug.Log("SystemInfo.maxTextureSize=" + SystemInfo.maxTextureSize);
		Debug.Log("SystemInfo.npotSupport=" + SystemInfo.npotSupport);
		Debug.Log("SystemInfo.operatingSystem=" + SystemInfo.operatingSystem);
		Debug.Log("SystemInfo.processorCount=" + SystemInfo.processorCount);
		Debug.Log("SystemInfo.processorType=" + SystemInfo.processorType);
		Debug.Log("SystemInfo.supportedRenderTargetCount=" + SystemInfo.supportedRenderTargetCount);
		Debug.Log("SystemInfo.supports3DTextures=" + SystemInfo.supports3DTextures);
		Debug.Log("SystemInfo.supportsAccelerometer=" + SystemInfo.supportsAccelerometer);
		Debug.Log("SystemInfo.supportsComputeShaders=" + SystemInfo.supportsComputeShaders);
		Debug.Log("SystemInfo.supportsGyroscope=" + SystemInfo.supportsGyroscope);
		Debug.Log("SystemInfo.supportsImageEffects=" + SystemInfo.supportsImageEffects);
		Debug.Log("SystemInfo.supportsInstancing=" + SystemInfo.supportsInstancing);
		Debug.Log("SystemInfo.supportsLocationService=" + SystemInfo.supportsLocationService);
		Debug.Log("SystemInfo.supportsRenderTextures=" + SystemInfo.supportsRenderTextures);
		Debug.Log("SystemInfo.supportsRenderToCubemap=" + SystemInfo.supportsRenderToCubemap);
		Debug.Log("SystemInfo.supportsShadows=" + SystemInfo.supportsShadows);
		Debug.Log("SystemInfo.supportsSparseTextures=" + SystemInfo.supportsSparseTextures);
		Debug.Log("SystemInfo.supportsStencil=" + SystemInfo.supportsStencil);
		Debug.Log("SystemInfo.systemMemorySize=" + SystemInfo.systemMemorySize);
	}
}
