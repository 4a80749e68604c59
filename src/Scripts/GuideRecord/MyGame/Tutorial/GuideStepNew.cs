/*
 * Integer ids for guide steps, numbered 0 through 19 in declaration order, so steps can be stored
 * and compared as plain ints.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideStepNew
{
    /// <summary>
    /// Init equals an int field's default value, so a step that was never set reads as Init.
    /// </summary>
    public const int Init = 0;
    public const int Build = 1;
    public const int Build_1 = 2;
    public const int Build_2 = 3;
    public const int WheelAnimator = 4;
    public const int WheelAnimator2 = 5;
    public const int WheelAnimator3 = 6;
    public const int Build_3 = 7;
    public const int BeAttacked = 8;
    public const int Repair = 9;
    public const int Attack = 10;
    public const int Shield = 11;
    public const int WheelRating1 = 12;
    public const int Revenge = 13;
    public const int Build_4 = 14;
    public const int Build_5 = 15;
    public const int Handbook = 16;
    public const int WheelRating2 = 17;
    public const int Steal = 18;
    public const int WheelMoney = 19;
}
