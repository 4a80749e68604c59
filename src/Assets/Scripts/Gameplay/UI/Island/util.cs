namespace util { }
