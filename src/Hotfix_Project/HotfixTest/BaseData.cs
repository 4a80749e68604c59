namespace BaseData { }
