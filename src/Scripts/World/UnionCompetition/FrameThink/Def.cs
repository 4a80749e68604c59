namespace Def { }
