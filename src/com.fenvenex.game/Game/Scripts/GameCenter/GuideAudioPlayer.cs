/*
 * Plays guide, pet, build-finish and activity voice clips through the shared AudioPlayer, lowering
 * the background music before a clip starts and raising it again through a static callback when
 * the clip reports completion. One lazily created instance tracks two playback ids: one for guide
 * and activity clips and one for pet and build-finish clips. Most play methods stop the previous
 * clip on the same id first. Activity clips are gated by a per-name counter in UserPrefs, so each
 * name plays at most twice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 新手引导音频播放
/// </summary>
public class GuideAudioPlayer
{
    /// <summary>
    /// Created on first access to Instance, then reused for every later call.
    /// </summary>
    private static GuideAudioPlayer mInstance = null;
    //说话人ids
    private Dictionary<int, int[]> petAudioList;

    /// <summary>
    /// Playback id of the current guide or activity clip; 0 means there is nothing to stop.
    /// </summary>
    private int currentNewGuideAudioId;

    /// <summary>
    /// Playback id of the current pet or build-finish clip; 0 means there is nothing to stop.
    /// </summary>
    private int currentPetAudioId;

    public GuideAudioPlayer()
    {
        currentNewGuideAudioId = 0;

        // Only pet ids 1 through 7 are registered; PlayPetAudio with any other id throws
        // KeyNotFoundException from the dictionary indexer.
        petAudioList = new Dictionary<int, int[]>();
        int[] pet1 = new int[] { 1, 2, 3, 4 };
        petAudioList.Add(1, pet1);

        int[] pet2 = new int[] { 1, 2, 3, 4 };
        petAudioList.Add(2, pet2);

        int[] pet3 = new int[] { 1, 2, 3 };
        petAudioList.Add(3, pet3);

        int[] pet4 = new int[] { 1, 2, 3, 4, 5 };
        petAudioList.Add(4, pet4);

        int[] pet5 = new int[] { 1, 2, 3 };
        petAudioList.Add(5, pet5);

        int[] pet6 = new int[] { 1, 2, 3, 4 };
        petAudioList.Add(6, pet6);

        int[] pet7 = new int[] { 1, 2, 3 };
        petAudioList.Add(7, pet7);
    }

    public static GuideAudioPlayer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GuideAudioPlayer();
            }

            return mInstance;
        }
    }


    /// <summary>
    /// 根据人物ID进行摸了播报
    /// </summary>
    /// <param name="petid"></param>
    public void PlayPetAudio(int petid)
    {
        StopPetAudio();

        // The int overload of Random.Range excludes its max, so pet 3 (three entries) gets index
        // 1, 2 or 3, giving for example pet_3_2.mp3.
        int index = UnityEngine.Random.Range(1, petAudioList[petid].Length + 1);

        AudioPlayer.Instance.DownMusic(1f);
        // PlayAudioCallBack raises the music again once this clip ends.
        currentPetAudioId = AudioPlayer.Instance.PlayGuide("pet_" + petid + "_" + index + ".mp3", PlayAudioCallBack, 0);
    }
    /// <summary>
    /// 活动播报
    /// </summary>
    /// <param name="name">活动调用方法</param>
    public void PlayActAudio(string name, float delay = 0)
    {
        // The check also increments the stored counter, so every call that passes uses up one of
        // the two plays.
        if (IsActPrefsKeys(name))
        {
            PlayAudio(name);
        }
    }

    /// <summary>
    /// 停止活动播报音效
    /// </summary>
    public void StopActAudio()
    {
        StopAudio();
    }

    /// <summary>
    /// Read-only version of the check in IsActPrefsKeys: it returns true while the stored count is
    /// below 2 but never increments it.
    /// </summary>
    public bool IsActAudioKeys(string name)
    {
        int Times = UserPrefs.GetInt("ActivityAudio" + name, 0);
        if (Times < 2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断活动是非第一次播报
    /// </summary>
    /// <param name="name"></param>
    private bool IsActPrefsKeys(string name)
    {
        // The key is "ActivityAudio" + name. The first call moves the count from 0 to 1 and the
        // second from 1 to 2, both returning true; later calls return false.
        int Times = UserPrefs.GetInt("ActivityAudio" + name, 0);
        if (Times < 2)
        {
            UserPrefs.SetInt("ActivityAudio" + name, Times + 1);
            return true;
        }
        return false;
    }

    public void StopPetAudio()
    {
        if (currentPetAudioId == 0)
        {
            return;
        }
        AudioPlayer.Instance.Stop(currentPetAudioId);
        currentPetAudioId = 0;
    }

    public void PlayBuildFinishAudio()
    {
        // Range(1, 5) yields 1 to 4, which picks one of four NoviceGuide_34 clips.
        int index = UnityEngine.Random.Range(1, 5);
        AudioPlayer.Instance.DownMusic(1f);
        // Overwrites currentPetAudioId without calling StopPetAudio, so a later StopPetAudio stops
        // only this newest clip.
        currentPetAudioId = AudioPlayer.Instance.PlayGuide("NoviceGuide_34_" + index + ".mp3", PlayAudioCallBack);
    }

    /// <summary>
    /// spine过程关闭背景音乐,并且播放点击音效
    /// </summary>
    /// <param name="name"></param>
    public void PlayGuideSpineAudio(string name)
    {
        StopAudio();

        AudioPlayer.Instance.DownMusic(0);
        // No completion callback is passed, so the music stays lowered until PlayGuideSpineFinish
        // calls PlayAudioCallBack.
        currentNewGuideAudioId = AudioPlayer.Instance.PlayGuide(name);
    }

    public void PlayGuideSpineFinish()
    {
        PlayAudioCallBack(true);
    }

    public void PlayAudio(string name, float delay = 0)
    {
        // A null or empty name returns before StopAudio, so the current clip keeps playing.
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        StopAudio();

        AudioPlayer.Instance.DownMusic(1f);
        currentNewGuideAudioId = AudioPlayer.Instance.PlayGuide(name, PlayAudioCallBack, delay);
    }

    //只处理app后台
    public void PlayAudioOutDown(string name)
    {
        StopAudio();

        AudioPlayer.Instance.DownMusic(1f);
        // This works like PlayAudio but passes no callback, so the music is not raised when this
        // clip ends.
        currentNewGuideAudioId = AudioPlayer.Instance.PlayGuide(name);
    }

    /// <summary>
    /// The isOk flag is ignored, so the music is raised whether or not playback succeeded.
    /// </summary>
    private static void PlayAudioCallBack(bool isOk)
    {
        AudioPlayer.Instance.UpMusic();
    }

    public void StopAudio()
    {
        if (currentNewGuideAudioId == 0)
        {
            return;
        }

        AudioPlayer.Instance.Stop(currentNewGuideAudioId);
        currentNewGuideAudioId = 0;
    }
}
