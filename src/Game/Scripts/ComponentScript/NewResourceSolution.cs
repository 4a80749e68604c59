namespace NewResourceSolution { }
