/*
 * A plain record for one meta-info entry. Its name, type and path are filled from a parsed config
 * item, plus an object slot that CreateFromConf leaves untouched.
 */
using UnityEngine;

public class I18NResourceBundleMetaInfoItem
{
    string _name;
    string _path;
    string _resType;
    object _resObject;

    public I18NResourceBundleMetaInfoItem()
    {

    }


    public string Path { get { return _path; } set { _path = value; } }
    public string ResType { get { return _resType; } set { _resType = value; } }
    public object ResObject { get { return _resObject; } set { _resObject = value; } }
    public string Name { get{ return _name;}  set{_name = value;}}

    public void CreateFromConf(I18NConfItem conf)
    {
        if (conf != null)
        {
            // Only the keys name, type and path are read, and other keys are skipped. A null conf
            // leaves every field null.
            foreach(var keyPair in conf.DicKeyValuePair)
            {
                switch(keyPair.Key)
                {
                    case "name":
                        this.Name = keyPair.Value;
                        break;
                    case "type":
                        this.ResType = keyPair.Value;
                        break;
                    case "path":
                        this.Path = keyPair.Value;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Name serves as the lookup key for the name table in I18NResourceBundleMetaInfo.
    /// </summary>
    public string GetSearchKey()
    {
        return this.Name;
    }
}
