namespace Selvirel { }
