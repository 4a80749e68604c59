namespace TableTool { }
