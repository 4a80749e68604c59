namespace LF { }
