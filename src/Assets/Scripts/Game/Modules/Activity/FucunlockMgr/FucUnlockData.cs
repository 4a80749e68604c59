/*
 * Builds a function-unlock entry from its protobuf config, copying the id, star and index, and
 * picks the list the entry appears in from its id.
 */
using pb;

public class FucUnlockData
{
    public string id;
    public int star;
    public int index;
    public int order;
    public ActivityType position;

    public FucUnlockData(FunctionUnlockConfig config)
    {
        id = config.id;
        star = (int)config.star;
        index = (int)config.index;
        // order starts equal to index.
        order = index;
        // The dungeon, pet, family and slingshot ids go to InnerActList; every other id goes to
        // SocialShareList.
        switch (id)
        {
            case "dungeon":
            case "pet":
            case "family":
            case "slingshot":
                position = ActivityType.InnerActList;
                break;
            default:
                position = ActivityType.SocialShareList;
                break;
        }
    }

    public string FunctionName
    {
        get { return Language.GetText("FucUnlock.name." + id, true); }
    }
}
