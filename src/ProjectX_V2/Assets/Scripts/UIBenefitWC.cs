/*
 * Window type that adds no behaviour of its own to UIWin.
 */
using System.Runtime.CompilerServices;

public class UIBenefitWC : UIWin
{
}
