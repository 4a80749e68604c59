using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRewardDetail : MonoBehaviour
{
    [SerializeField]
    private Text[] _names;
    [SerializeField]
    private Text[] _damages;

    public void Show(DungeonFriendsInfo info, Vector3 pos)
    {
        for (int i = 0; i < _names.Length; i++)
        {
            bool has = i < info.damageList.Count;
            _names[i].gameObject.SetActive(has);
            _damages[i].gameObject.SetActive(has);
            if (has)
            {
                _names[i].text = Utils.ShortenNick(info.damageList[i].name, 6);
                _damages[i].text = info.damageList[i].damage.ToString();
            }
        }
        transform.position = pos;
        gameObject.SetActive(true);
    }
}
