using UnityEngine;

public class I18NResWWW : I18NResBase
{
    protected WWW _www;

    /// <summary>
    /// Unlike the base class, this reloads on every call while FilePath is set, and the empty loop
    /// blocks the calling thread until loading finishes.
    /// </summary>
    public override object Parse()
    {
        if (FilePath != null)
        {
            _www = CreateWWW();
            while (!_www.isDone)
            {
            }
            _parsedObject = DoParseWWWContent(_www);
        }

        return _parsedObject;
    }

    public virtual object DoParseWWWContent(WWW www)
    {
        return www.bytes;
    }

    /// <summary>
    /// Disposes the request before returning the resource to its bundle.
    /// </summary>
    public override void DestroyRes()
    {
        if (_www != null)
        {
            _www.Dispose();
            _www = null;
        }

        ResBundle.DestroyRes(this);
    }
}
