namespace event_sync.client.game.communication { }
namespace event_sync.client.net.communication { }
namespace event_sync.client.net.message { }
namespace event_sync.client.util { }
