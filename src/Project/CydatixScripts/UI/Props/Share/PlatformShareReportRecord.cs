/*
 * Two mutable records each hold the parts of one report: a server-supplied share report config,
 * plus either a quiet-message type and result or a share open type and result. Callers fill them
 * in stages through the setters, and the records are later read field by field to build a form.
 * Enum values are stored as ints and are cast back to their enum names only when printed.
 */
using System.Text;

public class QuietReportRecordData
{
    public pb.ShareReportConfig ReportConfg;
    /// <summary>
    /// 上报子类型
    /// </summary>
    public string SubType;
    /// <summary>
    /// 上报类型
    /// </summary>
    public string ReportType;

    public int QuietResultStatus;
    /// <summary>
    /// 密语类型
    /// </summary>
    public string QuietType;
    public QuietReportRecordData()
    {

    }

    public void SetReprtConfig(pb.ShareReportConfig config)
    {
        // A null config leaves the previous config, SubType and ReportType unchanged rather than
        // clearing them.
        if (config == null)
        {
            return;
        }
        ReportConfg = config;
        SubType = config.subType;
        ReportType = config.type;
    }

    /// <summary>
    /// 设置密语结果
    /// </summary>
    /// <param name="status"></param>
    public void SetQuietResult(string quietType, QuietResultStatus status)
    {
        QuietType = quietType;
        // The status is stored as an int so it can go straight into a form field, and ToString
        // casts it back to the enum name.
        QuietResultStatus = (int)status;
    }
    public override string ToString()
    {
        // The text starts with the default object text, which is the type name, and then gets one
        // line per field.
        StringBuilder str = new StringBuilder(base.ToString());
        str.AppendLine("SubType:" + SubType);
        str.AppendLine("ReportType:" + ReportType);
        str.AppendLine("QuietType:" + QuietType);
        str.AppendLine("QuietResultStatus:" + (QuietResultStatus)QuietResultStatus);
        return str.ToString();
    }
}
public class ShareReportRecordData
{
    public pb.ShareReportConfig ReportConfg;
    /// <summary>
    /// 上报子类型
    /// </summary>
    public string SubType;
    /// <summary>
    /// 上报类型
    /// </summary>
    public string ReportType;
    /// <summary>
    /// 打开方式
    /// </summary>
    public int OpenType;
    /// <summary>
    /// 分享结果
    /// </summary>
    public int ShareResultStatus;
    public ShareReportRecordData()
    {
    }
    /// <summary>
    /// 设置分享配置
    /// </summary>
    /// <param name="config"></param>
    public void SetReprtConfig(pb.ShareReportConfig config)
    {
        if (config == null)
        {
            return;
        }
        ReportConfg = config;
        SubType = config.subType;
        ReportType = config.type;
    }
    /// <summary>
    /// 设置打开方式
    /// </summary>
    /// <param name="openType"></param>
    public void SetOpenType(ShareOpenType openType)
    {
        // The enum's integer value is stored, and this is the value later sent as the openType
        // form field.
        OpenType = (int)openType;
    }
    /// <summary>
    /// 设置分享结果
    /// </summary>
    /// <param name="status"></param>
    public void SetShareResult(ShareResultStatus status)
    {
        ShareResultStatus = (int)status;
    }

    public override string ToString()
    {
        StringBuilder str = new StringBuilder(base.ToString());
        str.AppendLine("SubType:" + SubType);
        str.AppendLine("ReportType:" + ReportType);
        str.AppendLine("OpenType:" + (ShareOpenType)OpenType);
        str.AppendLine("ShareResultStatus:" + (ShareResultStatus)ShareResultStatus);
        return str.ToString();
    }
}
