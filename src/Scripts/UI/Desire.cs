namespace Desire { }
