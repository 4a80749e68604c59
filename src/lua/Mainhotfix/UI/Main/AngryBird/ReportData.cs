namespace ReportData { }
