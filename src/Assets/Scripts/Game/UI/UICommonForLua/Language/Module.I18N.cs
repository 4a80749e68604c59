namespace Module.I18N { }
