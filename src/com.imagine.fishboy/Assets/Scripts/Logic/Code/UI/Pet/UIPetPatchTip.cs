/*
 * Shows the message after a successful fusion, with text taken from a language key built from the
 * integer passed as the open parameter.
 */
using UnityEngine;
using UnityEngine.UI;

// 体积熔合成功后的提示
public class UIPetPatchTip : UIWin
{
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _content.text = Language.GetText(string.Format("UI.Pet.chipTip{0}", (int)openParams), true); // openParams为PatchType的int值
    }

    [SerializeField] private Text _content;
}
