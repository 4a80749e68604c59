namespace FenvoVan.Hotfix.UnionCompetition { }
namespace FenvoVan.UI.MapExpansing { }
