namespace BELVADEX { }
