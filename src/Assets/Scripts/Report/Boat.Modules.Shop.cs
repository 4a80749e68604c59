namespace Boat.Modules.Shop { }
