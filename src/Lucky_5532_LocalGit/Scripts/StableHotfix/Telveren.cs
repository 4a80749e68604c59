namespace Telveren.Utils.IO { }
