namespace ElleVik.Attributes { }
namespace ElleVik.Data { }
namespace ElleVik.Utils { }
