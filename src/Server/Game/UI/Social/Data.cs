namespace Data { }
