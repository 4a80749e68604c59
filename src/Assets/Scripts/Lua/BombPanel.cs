/*
 * Keeps a row of five bomb buttons in step with the island's bomb state. Awake creates the buttons
 * from the prefab and numbers them 0 to 4. While Visible is true, LateUpdate shows each button
 * whose bomb status is not None and hides the rest every frame, and turning Visible off hides them
 * all at once. While the panel is enabled, a coroutine checks once a second whether the bomb
 * defuse guide is wanted and, if so, triggers it on the last visible button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BombPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _buttonPrefab;

    private Transform _transform;
    private bool _visible;
    /// <summary>
    /// Filled in Awake so that list position i matches the bomb index i used by LateUpdate,
    /// CheckGuide and PlayDefuseEffect.
    /// </summary>
    private List<BombButton> _buttonList;

    private IslandData _islandData;

    public BombPanel()
    {
        _buttonList = new List<BombButton>();
    }

    //初始化
    private void Awake()
    {
        _islandData = Global.islandData;
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(_buttonPrefab) as GameObject;
            go.transform.SetParent(_transform, false);
            BombButton bb = go.GetComponent<BombButton>();
            bb.Init(i);
            _buttonList.Add(bb);
        }
    }

    public bool Visible
    {
        get { return _visible; }
        set
        {
            // Setting true shows nothing here; the buttons appear on the next LateUpdate that
            // finds a bomb status other than None.
            if (_visible == value) return;
            _visible = value;
            if(!_visible)
            {
                for (int i = 0; i < 5; i++)
                {
                    _buttonList[i].Hide();
                }
            }
        }
    }

    private void LateUpdate()
    {
        if(_visible)
        {
            for (int i = 0; i < 5; i++)
            {
                if (_islandData.GetBombStatus(i) != BombStatus.None)
                {
                    _buttonList[i].Show();
                }
                else
                {
                    _buttonList[i].Hide();
                }
            }
        }      
    }

    private void OnEnable()
    {
        StartCoroutine(CheckGuide());
    }

    
    private IEnumerator CheckGuide()
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        while (true)
        {
            if (CSharpSingleton<CarnivalGuideMgr>.Instance.NeedShowBombDefuseGuide())
            {
                // The search runs from index 4 down, so with buttons 1 and 3 visible only button 3
                // gets the guide.
                int i = 4;
                
                while (i >= 0)
                {
                    if(_buttonList[i].Visible)
                    {
                        _buttonList[i].TriggerGuide();
                        break;
                    }
                    i--;
                   
                }
            }
            yield return wait;
        }
    }

    //播放拆炸弹的特效
    public IEnumerator PlayDefuseEffect(int buildingIndex)
    {
        // An out-of-range index ends the coroutine at once without playing anything.
        if (buildingIndex >= 0 && buildingIndex < _buttonList.Count)
        {
            yield return _buttonList[buildingIndex].PlayDefuseEffect();
        }
    }
}
