/*
 * Spawns an emoji prefab under a given parent and starts its animation for an EmojiStatus, picks a
 * status's animation name at random from fixed lists, and waits out an emoji's own destroy
 * routine. EmojiHelper is not a MonoBehaviour, so both coroutines run through CoroutineProxy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmojiHelper
{
    private static readonly List<string> _attackDefineEmojiNameList = new List<string>
    {
        "daxiao",
        "huaixiao"
    };

    private static readonly List<string> _attackDamageEmojiNameList = new List<string>
    {
        "shengqi",
        "zhuakuang"
    };

    private static readonly List<string> _attackDestroyEmojiNameList = new List<string>
    {
        "daku",
    };

    private static readonly List<string> _stealEmojiNameList = new List<string>
    {
        "daku",
        "shengqi",
        "zhuakuang"
    };

    public static GameObject LoadItem(Transform parentTrans, Vector3 position, EmojiStatus status)
    {
        //引导时禁用该表情
        if (Global.userData.IsOnNoviceGuide)
        {
            // Callers get null while the novice guide is active and must not use the result then.
            return null;
        }

		GameObject emojiGO = GameObject.Instantiate(Global.assets.emojiPrefab);
        Transform emojiTrans = emojiGO.transform;
        emojiTrans.SetParent(parentTrans);
        // SetParent keeps the world pose by default, so local position, rotation and scale are set
        // afterwards to place the emoji relative to the parent.
        emojiTrans.localPosition = position;
        emojiTrans.localRotation = Quaternion.identity;
        emojiTrans.localScale = Vector3.one;

        CoroutineProxy.Start(emojiGO.GetComponent<EmojiItem>().PlayAnimation(status));

        return emojiGO;
    }

    public static string GetAnimationName(EmojiStatus status)
    {
        // Random.Range with int bounds excludes the upper bound, so a two-name list gives index 0
        // or 1 with equal odds; the one-entry destroy list always gives "daku", and statuses not
        // listed get an empty string.
        switch (status)
        {
            case EmojiStatus.AttackDefend:
                return _attackDefineEmojiNameList[UnityEngine.Random.Range(0, _attackDefineEmojiNameList.Count)];
            case EmojiStatus.AttackDamage:
                return _attackDamageEmojiNameList[UnityEngine.Random.Range(0, _attackDamageEmojiNameList.Count)];
            case EmojiStatus.AttackDestroy:
                return _attackDestroyEmojiNameList[UnityEngine.Random.Range(0, _attackDestroyEmojiNameList.Count)];
            case EmojiStatus.Steal:
                return _stealEmojiNameList[UnityEngine.Random.Range(0, _stealEmojiNameList.Count)];
            case EmojiStatus.Help:
                return "weixiao";
            default:
                return string.Empty;
		}
	}

	public static IEnumerator DestroyItem(GameObject emojiGO)
	{
		if (null != emojiGO)
		{
            // Waits for EmojiItem's own destroy coroutine and then a further 0.1 s; a null object
            // ends at once.
            yield return CoroutineProxy.Start(emojiGO.GetComponent<EmojiItem>().DestroyItem());

            yield return new WaitForSeconds(0.1f);
        }
	}
}
