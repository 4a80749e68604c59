/*
 * Contract for page data that reports an unsigned uid.
 */
namespace Map.Service
{
    public interface IPageData
    {
        uint GetUid();
    }
}
