namespace EventDispatcher { }
