/*
 * One row in the list of recalled friends, with a name and a claim button. SetData stores the
 * friend's record and list index. Pressing the button starts RecallMgr's claim coroutine with that
 * record's reward id and the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecallFriendRewardItem : MonoBehaviour
{
    private Transform _transform;
    private Text _nameText;
    private int _index;
    private RecallFriendData _data;

    private void Awake()
    {
        InitUI();
    }

    void InitUI()
    {
        _transform = this.transform;

        // Finds the name label and the claim button by child name. Children with other names are
        // ignored.
        for (int i = 0; i < _transform.childCount; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Name":
                    _nameText = child.GetComponent<Text>();
                    break;
                case "Button":
                    child.GetComponent<Button>().onClick.AddListener(GetReward);
                    break;
            }
        }
    }

    public void SetData(int index, RecallFriendData data)
    {
        _index = index;
        _data = data;
        // Shortens the friend's name to 8 before showing it.
        _nameText.text = Utils.ShortenNick(_data.friendData.name, 8);
    }

    void GetReward()
    {
        // The coroutine runs on this row's MonoBehaviour and receives both the reward id and the
        // row's list index.
        StartCoroutine(MonoSingleton<RecallMgr>.Instance.GetRecallFriendReward(_data.rewardID, _index));
    }
}
