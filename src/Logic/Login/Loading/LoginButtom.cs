/*
 * Base for platform login button sets: Unity's Awake calls InitUI and Start calls OnOpen for
 * subclasses, while Init is left for the creator to call. Buttons fetched with FindButton are
 * recorded in _buttonList, which SetGrey greys together and OnDestroy strips of click listeners.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoginButtonBase : MonoBehaviour
{
    protected Transform _transform;
    protected List<Button> _buttonList;

    public LoginButtonBase()
    {
        _buttonList = new List<Button>();
    }

    protected virtual void InitUI()
    {
    }

    protected virtual void OnOpen()
    {
    }

    public virtual void Init()
    {
    }

    void Awake()
    {
        _transform = transform;
        InitUI();
    }

    void Start()
    {
        OnOpen();
    }

    void OnDestroy()
    {
        for (int i = 0; i < _buttonList.Count; ++i)
        {
            if (null != _buttonList[i])
            {
                _buttonList[i].onClick.RemoveAllListeners();
            }
        }
    }

    protected Button FindButton(string path)
    {
        // Only buttons found here enter _buttonList, so any others escape SetGrey and listener
        // cleanup.
        Button button = _transform.Find(path).GetComponent<Button>();
        if (null == button)
        {
            Debug.LogError("Cannot find button by path:" + path);
            return null;
        }

        _buttonList.Add(button);
        return button;
    }

    public void SetGrey(bool isGrey)
    {
        for (int i = 0; i < _buttonList.Count; ++i)
        {
            if (null != _buttonList[i])
            {
                // Each listed button gets the same locked state, and null entries are skipped.
                Utils.SetButtonLocked(_buttonList[i], isGrey, true);
            }
        }
    }
}
