/*
 * Shows a confirm dialog after a login or payment failure and, if help is chosen, opens the
 * matching support page through FeedBackController. The constructor does all the work: unless
 * Global.OpenCustomerServiceEntrance is off, it stores the type, builds the text with GetContent,
 * and starts UIConfirmOption.Show on CoroutineProxy with BtnHandle as the callback.
 */
using UnityEngine;
using XLua;

public class OperationFailureFeedbackController
{
    private OperationFailureFeedbackType _curruntType;

    public OperationFailureFeedbackController(OperationFailureFeedbackType type)
    {
        // With the entrance off, no dialog appears and _curruntType keeps its default value.
        if (!Global.OpenCustomerServiceEntrance)
        {
            return;
        }
        _curruntType = type;
        CoroutineProxy.Start(UIConfirmOption.Show(new ConfirmOptionParam(GetContent(type), BtnHandle, Language.GetText("ui.OperationFailureFeedback.help"), Language.GetText("ui.OperationFailureFeedback.close"), Language.GetText("ui.OperationFailureFeedback.title"))));
    }

    private string GetContent(OperationFailureFeedbackType type)
    {
        switch (type)
        {
            case OperationFailureFeedbackType.Login:
                return Language.GetText("ui.OperationFailureFeedback.loginfaile");
            case OperationFailureFeedbackType.Pay:
                return Language.GetText("ui.OperationFailureFeedback.payfaile");
        }
        // Types other than Login and Pay get empty dialog text.
        return string.Empty;
    }

    private void BtnHandle(bool isHelp)
    {
        // The close button passes false, which does nothing.
        if (isHelp)
        {
            BtnHandleSwitch(_curruntType);
        }
    }


    private static void PayFaile()
    {
        FeedBackController.OpenTencentPayFaileURL();
    }

    private static void LoginFaile()
    {
        FeedBackController.OpenTencentLoginFaileURL();
    }

    /// <summary>
    /// Public and static so that callers can open the support page without the dialog. Types other
    /// than Login and Pay do nothing.
    /// </summary>
    public static void BtnHandleSwitch(OperationFailureFeedbackType type)
    {
        switch (type)
        {
            case OperationFailureFeedbackType.Login:
                LoginFaile();
                break;
            case OperationFailureFeedbackType.Pay:
                PayFaile();
                break;
        }
    }
}
