namespace Logic { }
