namespace DataCenter { }
