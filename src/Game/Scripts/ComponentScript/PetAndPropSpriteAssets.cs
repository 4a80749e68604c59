/*
 * Looks up pet and prop icons, using 100 as the split: numbers below 100 pick from petIconSprites
 * and numbers of 100 or more pick from propIconSprites. GetSprite indexes directly, so type value
 * 103 gives propIconSprites[3]. GetSpriteByName parses the name as an integer to choose the array,
 * then searches that array for a sprite with the same name.
 */
using UnityEngine;

/// <summary>
/// 宠物和道具 图片资源
/// </summary>
public class PetAndPropSpriteAssets : MonoBehaviour
{
	public Sprite[] petIconSprites;
	public Sprite[] propIconSprites;

	/// <summary>
	/// 获取道具或者宠物图片
	/// </summary>
	public Sprite GetSprite(ConfirmMsgType type)
	{
		int propBase = 100;

		int index = (int)type;

		return index >= propBase ? propIconSprites[index % propBase] : petIconSprites[index];
	}

	/// <summary>
	/// 获取道具或者宠物图片
	/// </summary>
	/// <returns></returns>
	public Sprite GetSpriteByName(string spriteName)
	{
		var basePropId = 100;
		// int.Parse throws FormatException when the name is not an integer.
		return GetSpriteByName(int.Parse(spriteName) >= basePropId ? propIconSprites : petIconSprites, spriteName);
	}

	private Sprite GetSpriteByName(Sprite[] sprites, string spriteName)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			// Empty slots are skipped. If no sprite has a matching name, null is returned.
			if (null == sprites[i])
			{
				continue;
			}
			if (string.Equals(sprites[i].name, spriteName))
			{
				return sprites[i];
			}
		}
		return null;
	}
}
