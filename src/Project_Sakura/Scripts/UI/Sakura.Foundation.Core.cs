namespace Sakura.Foundation.Core { }
