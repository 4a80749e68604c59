/*
 * An enum in Map.Service that declares no named members.
 */
namespace Map.Service
{
    public enum EventType
    {
    }
}
