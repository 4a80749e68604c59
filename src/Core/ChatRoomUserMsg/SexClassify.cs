using UnityEngine;
using UnityEngine.UI;

public class SexClassify : MonoBehaviour
{
    public enum Sex
    {
        male = 0,
        Male = 0,
        M = 0,
        Man = 0,
        MAN = 0,
        boy = 0,
        female = 1,
        Female = 1,
        F = 1,
        Woman = 1,
        WOMAN = 1,
        girl = 1,
    }

    public void SetSex(Sex sex)
    {
        GetComponent<Image>().sprite = Global.assets.nickAssets.GetSexIcon(sex);
    }
}
