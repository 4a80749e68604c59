namespace Message { }
