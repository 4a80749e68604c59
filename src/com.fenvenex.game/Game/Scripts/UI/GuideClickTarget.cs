/*
 * Describes where a guide pointer points: a Transform, a scale applied to the pointer's
 * localScale, and an offset in the target's local space (added to the rect center for UI targets).
 * GuideClickKeys holds string identifiers for guide click steps.
 */
using UnityEngine;

public class GuideClickTarget 
{
    public Transform transform;
    /// <summary>
    /// This 1.0 only holds when the constructor is bypassed; the constructor always overwrites it
    /// with its own argument.
    /// </summary>
    public float scale = 1.0f;
    public Vector3 localOffset;

    /// <summary>
    /// The default scale here is 1.5, so a target built without a scale argument enlarges the
    /// pointer by half.
    /// </summary>
    public GuideClickTarget(Transform transform, float scale=1.5f, Vector3 localOffset = default(Vector3))
    {
        this.transform = transform;
        this.scale = scale;
        this.localOffset = localOffset;
    }
}

/// <summary>
/// Each constant's value is the same text as its own name, so renaming a constant without changing
/// its string keeps the old key value.
/// </summary>
public class GuideClickKeys
{
    public const string Wheel = "Wheel";
    public const string BuildButton = "BuildButton";
	public const string BuyBuilding = "BuyBuilding";
    public const string RevengeTab = "RevengeTab";
    public const string AttackFriendsTab = "AttackFriendsTab";
    public const string RevengeButton = "RevengeButton";
    public const string AttackSelect = "AttackSelect";
    public const string ConfirmButton = "ConfirmButton";
    public const string FreeEnergyButton = "FreeEnergyButton";
    public const string InviteFriendButton = "InviteFriendButton";
    public const string RepairButton = "RepairButton";
    public const string HandbookOpenBtn = "HandbookOpenBtn";
    public const string HandbookRewadBtn = "HandbookRewadBtn";
    public const string TaskButton = "TaskButton";
    public const string MainTaskRewardBtn = "MainTaskRewardBtn";
    public const string MainMenuBtn = "MainMenuBtn";
    public const string MainMenuFriendBtn = "MainMenuFriendBtn";
    public const string SendEnergyBtn = "SendEnergyBtn";
    public const string ActivityUnlockBtn = "ActivityUnlockBtn";
    public const string SelectSharkSkill = "SelectSharkSkill";
    public const string PetButton = "PetButton";
    public const string PetCarryArea = "PetCarryArea";
    public const string PetClickPet = "PetClickPet";
    public const string PetCard = "PetCard";
    public const string PetEngery = "PetEngery";
    public const string PetLeveUp = "PetLeveUp";
    public const string PetFirstClose = "PetFirstClose";
    public const string PetSecondClose = "PetSecondClose";
    public const string UnionButton = "UnionButton";
    public const string UIInformConfirmButton = "UIInformConfirmButton";
}
