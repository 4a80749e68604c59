namespace ReportEnums { }
