/*
 * Abstract image wrapper that sets the sibling Image's sprite by name. It asks the I18N manager
 * first and falls back to GameAssets under the subclass path. It records which source supplied the
 * sprite, so UnloadSprite releases it the same way on replacement and on destroy. Start applies
 * the serialized spriteName.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public abstract class VariantSprite : MonoBehaviour
{
	public string spriteName;

	protected Image image
	{
		get
		{
			return _image ?? (_image = GetComponent<Image>());
		}
	}

	protected Sprite _sprite;
	protected Image _image;
	protected bool _loadFromI18N = false;

	protected abstract string GetSpritePath();


	protected abstract string GetSubCategory();

	void Start()
	{
		if (!string.IsNullOrEmpty(spriteName))
			SetSprite(spriteName, true);
	}

	void OnDestroy()
	{
		UnloadSprite();
	}

	protected Sprite LoadI18NSprite(string spriteName)
	{
		return CSharpSingleton<I18NManager>.Instance.QuerySprite(spriteName, "Sprite", GetSubCategory());
	}

	public virtual void SetSprite(string spriteName, bool setNativeSize = true)
	{
		UnloadSprite();
		_sprite = LoadI18NSprite(spriteName);
		if (_sprite == null)
		{
			// Path and name are joined with no separator, so the path must end with one where
			// needed.
			_sprite = GameAssets.Load<Sprite>(GetSpritePath() + spriteName);
		}
		else
		{
			_loadFromI18N = true;
		}
		if (_sprite != null)
		{
			image.sprite = _sprite;

			if (setNativeSize)    {
				image.SetNativeSize();
			}
		}
	}

	protected void UnloadSprite()
	{
		if (_sprite != null)
		{
			if (_loadFromI18N)
			{
				CSharpSingleton<I18NManager>.Instance.ReturnBackRes(_sprite);
			}
			else
			{
				image.sprite = null;
				GameAssets.Unload(_sprite);
				_sprite = null;
			}
		}
		_loadFromI18N = false;
	}
}
