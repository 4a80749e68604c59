/*
 * Owns one instance of each union sub-model, such as ranking, applications, sign-in, recruiting
 * and level-up. All of them are created in the constructor and handed out through getters. The
 * fields are private and only assigned there, so every call to a getter returns the same live
 * object, and state changed by one caller is seen by all others. The four join and exit events
 * carry no arguments, and this class never raises them.
 */
using System;
using UnityEngine;


public class UnionModel : CSharpSingleton<UnionManager>
{
    private UnionInformation _selfInformation;
    private UnionApply _unionApply;
    private UnionBackReward _unionBack;
    private UnionPastRankInfo _unionPastRank;
    private UnionRank _unionRank;
    private UnionCreateModfiy _unionCreate;
    private UnionSign _unionSign;
    private UnionRecruit _unionRecruit;
    private UnionLevelUp _unionLevelUp;
    

    /// <summary>
    /// These are parameterless Action events, so subscribers learn only that a change happened and
    /// must query the sub-models for details.
    /// </summary>
    public event Action OnJoinUnionEvent;

    public event Action OnExitUnionEvent;

    public event Action OnUnionMemberJoinChangedEvent;

    public event Action OnUnionMemberExitChangedEvent;

    /// <summary>
    /// Every field is assigned here, so no getter returns null once the model is constructed.
    /// </summary>
    public UnionModel()
    {
        _unionRank = new UnionRank();
        _unionApply = new UnionApply();
        _unionBack = new UnionBackReward();
        _unionPastRank = new UnionPastRankInfo();
        _selfInformation = new UnionInformation();
        _unionCreate = new UnionCreateModfiy();
        _unionSign = new UnionSign();
        _unionRecruit = new UnionRecruit();
        _unionLevelUp = new UnionLevelUp();
    }
   
    public UnionApply GetUnionApply()
    {
        return _unionApply;
    }

    public UnionInformation GetUnionInfomation()
    {
        return  _selfInformation;
    }

    public UnionBackReward GetUnionBack()
    {
        return _unionBack;
    }

    public UnionPastRankInfo GetUnionPastRank()
    {
        return _unionPastRank;
    }

    public UnionRank GetUnionRank()
    {
        return _unionRank;
    }

    public UnionCreateModfiy GetUnionCreateModfiy()
    {
        return _unionCreate;
    }

    public UnionSign GetUnionSign()
    {
        return _unionSign;
    }

    public UnionRecruit GetUnionRecruit()
    {
        return _unionRecruit;
    }

    public UnionLevelUp GetUnionLevelUp()
    {
        return _unionLevelUp;
    }
}
