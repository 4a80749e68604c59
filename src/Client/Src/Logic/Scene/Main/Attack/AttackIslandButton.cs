/*
 * Attack variant of the island button. OnShow reads a Sprite and a canAttack flag from args and
 * wires the click either to a top tip or to the base OnClickInternal. When an icon is given, it is
 * greyed when attacking is not allowed, and bubble and gold effects show while UISkillSelector
 * reports pet 6 in use. HideEffects turns those effects off along with the base effects.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using zFrame;
using zFrame.UI;

public class AttackIslandButton : IslandButton
{
    [SerializeField]
    protected GameObject effectBubble;
    [SerializeField]
    protected GameObject effectGold;

    protected override void OnShow(params System.Object[] args)
    {
        base.OnShow(args);

        // args must hold a Sprite (or null) at index 0 and a bool at index 1; otherwise these
        // casts throw.
        Sprite icon = (Sprite) args[0];
        bool canAttack = (bool) args[1];

        // Clearing first keeps repeated OnShow calls from stacking handlers.
        button.onClick.RemoveAllListeners();
        if (canAttack)
        {
            button.onClick.AddListener(OnClickBoom); // name is boom but it's ok, don't mind it.
        }
        else
        {
            button.onClick.AddListener(OnClickInternal);
        }

        // With a null icon, the previous sprite, grey state and effects are left as they were.
        if(icon != null)
        {
            this.icon.sprite = icon;
            Utils.SetImageGreyStatus(this.icon, !canAttack);
            if (UISkillSelector.IsUsingPet(6))
            {
                if (effectBubble != null)
                {
                    effectBubble.SetActive(true);
                }

                if (effectGold != null)
                {
                    effectGold.SetActive(true);
                }
            }
        }
    }

    private void OnClickBoom()
    {
        TopTip.Show(Language.GetText("Carnival.Bomb.installed", true));
    }

    protected override void HideEffects()
    {
        base.HideEffects();

        if (effectBubble != null)
        {
            effectBubble.SetActive(false);
        }

        if (effectGold != null)
        {
            effectGold.SetActive(false);
        }
    }
}
