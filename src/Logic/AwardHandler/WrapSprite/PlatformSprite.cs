/// <summary>
/// Sprite variant that looks names up in the I18N Platform subcategory.
/// </summary>
public class PlatformSprite : VariantSprite
{
	protected override string GetSpritePath()
	{
		return GameAssets.PlatformPath;
	}

	protected override string GetSubCategory()
	{
		return "Platform";
	}

	/// <summary>
	/// Unlike the base, there is no GameAssets fallback, so an I18N miss assigns nothing.
	/// </summary>
	public override void SetSprite (string spriteName, bool setNativeSize = true)
	{
		UnloadSprite ();
		_sprite = LoadI18NSprite(spriteName);
		if (_sprite != null) {
			_loadFromI18N = true;
			image.sprite = _sprite;
			if (setNativeSize) 
				image.SetNativeSize ();
		}
	}
}
