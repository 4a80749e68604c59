namespace Cloth { }
