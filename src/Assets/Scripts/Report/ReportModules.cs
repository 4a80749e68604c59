/// <summary>
/// Holds a three-level report module path, where the shorter constructors fill the levels not given
/// with none, so ReportModules(a) equals ReportModules(a, none, none).
/// </summary>
public class ReportModules
{
    public ReportPrimaryModuleID module1;
    public ReportSecondaryModuleID module2;
    public ReportTernaryModuleID module3;

    public ReportModules(ReportPrimaryModuleID module1) : this(module1, ReportSecondaryModuleID.none)
    {
    }

    public ReportModules(ReportPrimaryModuleID module1, ReportSecondaryModuleID module2) : this(module1, module2, ReportTernaryModuleID.none)
    {
    }

    public ReportModules(ReportPrimaryModuleID module1, ReportSecondaryModuleID module2, ReportTernaryModuleID module3)
    {
        this.module1 = module1;
        this.module2 = module2;
        this.module3 = module3;
    }
}
