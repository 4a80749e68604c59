/*
 * Menu entry of type Shop that waits one frame and then shows the shop with argument 3.
 */
using System;
using System.Collections;


public class MenuShopData : MenuFunctionData
{
	public MenuShopData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Shop;
	}

    public override IEnumerator OnClick()
    {
        yield return null;

        UIShop.Show(3);
    }
}
