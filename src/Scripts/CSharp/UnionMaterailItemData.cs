/*
 * Pairs one material type with a count, set either directly or from a material name that InitData
 * turns into a type through UUtils.
 */
using LitJson;

public class UnionMaterailItemData
{

    public UnionMaterailType type;
    public int Num;

    public UnionMaterailItemData()
    {

    }

    public UnionMaterailItemData(UnionMaterailType materail,int num)
    {
        type = materail;
        Num = num;
    }

    public void InitData(string materail,int num)
    {
        type = CSharpSingleton<UnionManager>.Instance.UUtils.GetMaterailType(materail);
        Num = num;
    }
}
