/*
 * Menu entry of type Badguy whose click coroutine waits for UIBadman.Show and does nothing else.
 */
using System;
using System.Collections;


public class MenuBadguyData : MenuFunctionData
{
	public MenuBadguyData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Badguy;
	}

    public override IEnumerator OnClick()
    {
        yield return UIBadman.Show();
    }
}
