namespace Torbedex.Net { }
namespace Torbedex.Util { }
