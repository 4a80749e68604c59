namespace OutGameHeroNS { }
