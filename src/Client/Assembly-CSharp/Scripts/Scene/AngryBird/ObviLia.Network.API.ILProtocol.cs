namespace ObviLia.Network.API.ILProtocol { }
