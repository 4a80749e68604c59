namespace UI.UnionCompetition { }
