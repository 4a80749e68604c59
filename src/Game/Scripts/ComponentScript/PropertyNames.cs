/*
 * Defines string keys for game properties as constants, and exposes all of them as one list that
 * is built on first request. The constant names do not always match their string values, so
 * comparisons must use the value. The returned list is the same shared instance on every call, so
 * changing it changes it for all callers.
 */
using System.Collections.Generic;

public class PropertyNames
{
    public const string Heart = "heart";
    public const string Speaker = "speaker";
    public const string Vip = "vip";
    public const string Wanted = "tongjiling";
    public const string Money = "money";
    public const string Energy = "tili";
    public const string Summon = "summon";
    public const string Shell = "dungeongun";
    public const string Diamond = "diamond";
    public const string Piece = "piece";
    public const string MiniShield = "miniShield";
    public const string Broken = "broken";
    public const string ShotBird = "snowBall";
    public const string MagicStick = "magicBottle";
    public const string PowPic = "powPic";
    public const string FunProp_Mercy = "mercy";
    public const string FunProp_Police = "police";
    public const string FunProp_Protect = "umbrella";
    public const string ShotBirdProp = "baby";
    public const string PetPatchGoldFish = "pet1";
    public const string PetPatchEel = "pet2";
    public const string PetPatchTurtle = "pet3";
    public const string PetPatchOctopus = "pet4";
    public const string PetPatchStarFish = "pet5";
    public const string PetPatchShark = "pet6";
    public const string PetPatchManta = "pet7";

	public const string CarnivalPiece = "carnivalPiece";
	public const string RepairCard = "repairCard";
    public const string UnionContribution = "contribution";
    public const string WheelSkin = "wheelSkin";
    
    public const string RandomPetPiece = "petPiece";
    public const string RandomProp = "propRand";
    
    public const string WheelSkinBox = "skinBox";

    private static List<string> s_nameList;

    public static List<string> GetPropertyNames()
    {
        // The list is built only once; a constant added to the class appears in GetPropertyNames
        // only if it is also added below.
        if (s_nameList == null)
        {
            s_nameList = new List<string>();

            // All 33 constants are added, but not in declaration order: PowPic follows the three
            // FunProp keys, and the last group runs from RandomPetPiece to WheelSkin. Callers that
            // rely on positions must follow this order.
            s_nameList.Add(Heart);
            s_nameList.Add(Speaker);
            s_nameList.Add(Vip);
            s_nameList.Add(Wanted);
            s_nameList.Add(Money);
            s_nameList.Add(Energy);
            s_nameList.Add(Summon);
            s_nameList.Add(Shell);
            s_nameList.Add(Diamond);
            s_nameList.Add(Piece);
            s_nameList.Add(MiniShield);
            s_nameList.Add(Broken);
            s_nameList.Add(ShotBird);
            s_nameList.Add(MagicStick);
            s_nameList.Add(FunProp_Mercy);
            s_nameList.Add(FunProp_Police);
            s_nameList.Add(FunProp_Protect);
            s_nameList.Add(PowPic);
            s_nameList.Add(ShotBirdProp);
            s_nameList.Add(PetPatchGoldFish);
            s_nameList.Add(PetPatchEel);
            s_nameList.Add(PetPatchTurtle);
            s_nameList.Add(PetPatchOctopus);
            s_nameList.Add(PetPatchStarFish);
            s_nameList.Add(PetPatchShark);
            s_nameList.Add(PetPatchManta);
            s_nameList.Add(RandomPetPiece);
            s_nameList.Add(RandomProp);
            s_nameList.Add(UnionContribution);
            s_nameList.Add(RepairCard);
            s_nameList.Add(CarnivalPiece);
            s_nameList.Add(WheelSkinBox);
            s_nameList.Add(WheelSkin);
        }

        return s_nameList;
    }
}
