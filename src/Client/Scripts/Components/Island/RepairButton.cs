/*
 * Turns a click on this building bubble into a "RequestRepair" event carrying its index. The event
 * is raised only after the PlanetCurse.bytes config request calls back. Clicks while hidden are
 * ignored, and whenever the bubble becomes visible it has the parent panel re-sort its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepairButton : BuildingBubbleBase
{
    protected override void OnAwake()
    {
        base.OnAwake();
        _transform.GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // A hidden bubble may still receive clicks, so they are dropped here.
        if (!Visible)
        {
            return;
        }

        StartCoroutine(
            MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("PlanetCurse.bytes", (curseConfigObject) =>
                {
                    EventCenter.Invoke("RequestRepair", _index);
                }, null, true));
    }

    public override bool Visible
    {
        get { return base.Visible; }
        protected set
        {
            if (value == _visible)
            {
                return;
            }

            // Sorting runs only on a hidden-to-visible change, so the newly shown bubble is
            // layered by depth among its siblings.
            if (value)
            {
                _transform.GetComponentInParent<RepairPanel>().Sort();
            }

            _visible = value;
        }
    }
}
