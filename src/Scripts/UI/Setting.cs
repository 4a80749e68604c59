/*
 * Caches sound, music and vibration settings from PlayerPrefs, using -1 as "not loaded yet".
 * Volume getters return 0 while the matching off flag is set. Setters save changed values
 * immediately and push them to AudioPlayer.
 */
using Deploy;
using UnityEngine;

public static class Settings 
{
	public const float defaultSound = 0.8f;
	public const float defaultMusic = 0.8f;

	private static float mSound = -1;
	public static float sound
	{
		get
		{
			// Loaded on first read, so PlayerPrefs is read only once per setting.
			if (mSound == -1)
				mSound = PlayerPrefs.HasKey("sound") ? PlayerPrefs.GetFloat("sound") : defaultSound;
			return soundOff ? 0 : mSound;
		}
		set
		{
            value = Mathf.Clamp01(value);
			// Values are clamped to 0..1 first. Zero is ignored, so muting goes through soundOff.
			// Example: 1.5 is stored as 1, while 0 keeps the old level.
			if (mSound == value || value == 0)
				return;
			mSound = value;
			PlayerPrefs.SetFloat("sound", mSound);
			PlayerPrefs.Save();
			// Passes the getter's result, so the player still receives 0 while soundOff is set.
			AudioPlayer.Instance.ChangeSoundVolume( sound );
		}
	}

	private static int mSoundOff = -1;
	public static bool soundOff
	{
		get
		{
			if (mSoundOff == -1)
				mSoundOff = PlayerPrefs.HasKey("soundOff") ? PlayerPrefs.GetInt("soundOff") : 0;
			return mSoundOff != 0;
		}
		set
		{
			// Comparing through the getter loads the cached value before it is overwritten.
			if (soundOff == value) return;
			mSoundOff = value ? 1 : 0;
			PlayerPrefs.SetInt("soundOff", mSoundOff);
			PlayerPrefs.Save();
			AudioPlayer.Instance.ChangeSoundVolume(sound);
            
		}
	}


	private static float mMusic = -1;
	public static float music
	{
		get
		{
			if (mMusic == -1)
				mMusic = PlayerPrefs.HasKey("music") ? PlayerPrefs.GetFloat("music") : defaultMusic;
			return musicOff ? 0 : mMusic;
		}
		set
		{
            value = Mathf.Clamp01(value);
            // Same rule as sound: zero and unchanged values are ignored.
            if (mMusic == value || value == 0)
				return;
			mMusic = value;
			PlayerPrefs.SetFloat("music", mMusic);
			PlayerPrefs.Save();
			AudioPlayer.Instance.ChangeMusicVolume(music);
		}
	}

	private static int mMusicOff = -1;
	public static bool musicOff
	{
		get
		{
			if (mMusicOff == -1)
				mMusicOff = PlayerPrefs.HasKey("musicOff") ? PlayerPrefs.GetInt("musicOff") : 0;
			return mMusicOff != 0;
		}
		set
		{
			if (musicOff == value) return;
			mMusicOff = value ? 1 : 0;
			PlayerPrefs.SetInt("musicOff", mMusicOff);
			PlayerPrefs.Save();
			AudioPlayer.Instance.ChangeMusicVolume(music);
		}
	}

	private static int mVibrate = -1;
	public static bool vibrate
	{
		get
		{
			if (mVibrate == -1)
				mVibrate = PlayerPrefs.HasKey("vibrate") ? PlayerPrefs.GetInt("vibrate") : 1;
			return mVibrate != 0;
		}
		set
		{
			if (vibrate == value) return;
			mVibrate = value ? 1 : 0;
			PlayerPrefs.SetInt("vibrate", mVibrate);
			PlayerPrefs.Save();
		}
	}

}
