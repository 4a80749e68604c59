// Stand-in for the WXB rich-text library: GuideServerNew imports its namespace and calls none of its types.
namespace WXB { }
