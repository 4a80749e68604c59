/*
 * Holds a union's material counts as a list of type and count entries, filled from JSON or
 * replaced, merged or reduced by other lists. Types are handled as enum values 1 to 3, and the
 * names used as JSON keys come from the union manager's utility lookup. AddMaterailList and
 * SubMaterailList do not edit the current list but build and assign a new three-entry list each
 * time.
 */
using System.Collections.Generic;
using LitJson;

public class UnionMaterailData
{

    private List<UnionMaterailItemData> _materails;

    public List<UnionMaterailItemData> Materails { get { return _materails; } }
    public UnionMaterailData(JsonData json = null)
    {
        _materails = new List<UnionMaterailItemData>();
        if (json != null)
        {
            InitMaterailList(json);
        }
    }

    public void SetMaterailList(JsonData json = null)
    {
        InitMaterailList(json);
    }

    private void InitMaterailList(JsonData json = null)
    {
        _materails.Clear();
        // Each pass maps i to type i + 1 and reads that type's name as the key, so i = 0 reads
        // type 1; a missing key or null json gives a count of 0.
        for(int i = 0; i < 3; i ++)
        {
            UnionMaterailItemData info = new UnionMaterailItemData();
            string MaterailDesc = CSharpSingleton<UnionManager>.Instance.UUtils.GetMaterailDesc((UnionMaterailType)(i + 1));
            int num = JsonUtils.GetInt(json, MaterailDesc,0);
            info.InitData(MaterailDesc,num);
            _materails.Add(info);
        }
    }

    /// <summary>
    /// Assigns the caller's list reference itself, so changes the caller makes to that list show up
    /// here until Add, Sub or a JSON load replaces it.
    /// </summary>
    public void SetMaterailList(List<UnionMaterailItemData> list)
    {
        _materails = list;
    }

    /// <summary>
    /// Sums every entry of a type from both lists, which merges duplicates and drops types outside
    /// 1 to 3: own type 1 = 2 with added entries 3 and 4 gives 9.
    /// </summary>
    public void AddMaterailList(List<UnionMaterailItemData> addList)
    {
        List<UnionMaterailItemData> newList = new List<UnionMaterailItemData>();
        for (int i = 0; i < 3; i++)
        {
            UnionMaterailType type = (UnionMaterailType)(i + 1);
            newList.Add(new UnionMaterailItemData(type, GetMaterailNumByList(type, addList) + GetMaterailNumByList(type, _materails)));
        }
        _materails = newList;
    }

    public void SubMaterailList(List<UnionMaterailItemData> subList)
    {
        List<UnionMaterailItemData> newList = new List<UnionMaterailItemData>();
        for(int i = 0; i < 3; i ++)
        {
            UnionMaterailType type = (UnionMaterailType)(i + 1);
            // Stores the plain difference per type, for example own 5 minus 7 subtracted gives -2.
            newList.Add(new UnionMaterailItemData(type , GetMaterailNumByList(type,_materails) - GetMaterailNumByList(type,subList)  ));
        }
        _materails = newList;
    }

    public int GetMaterailNum (UnionMaterailType type)
    {
        return GetMaterailNumByList(type, _materails);
    }

    /// <summary>
    /// Adds up all entries whose type matches and returns 0 for an empty list or no match.
    /// </summary>
    private int GetMaterailNumByList(UnionMaterailType type,List<UnionMaterailItemData> list)
    {
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (type == list[i].type)
            {
                num += list[i].Num;
            }
        }
        return num;
    }

    /// <summary>
    /// True if at least one entry has a positive count; an empty list gives false.
    /// </summary>
    public bool IsHaveMaterail()
    {
        bool isHave = false;
        for(int i = 0; i < _materails.Count; i ++)
        {
            if(_materails[i].Num > 0)
            {
                isHave = true;
            }
        }
        return isHave;
    }
    public void Clear()
    {
        _materails.Clear();
    }
}
