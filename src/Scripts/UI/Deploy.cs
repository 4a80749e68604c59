namespace Deploy { }
