namespace NetBase { }
