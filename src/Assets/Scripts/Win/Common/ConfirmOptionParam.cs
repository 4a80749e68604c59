/*
 * Carries a confirm dialog's content text, bool result handler and optional button and title
 * texts; the constructor copies each argument into its public field, leaving omitted texts null.
 */
using System;

public class ConfirmOptionParam
{
    public string contentText;
    public Action<bool> handler;
    public string confirmText;
    public string cancelText;
    public string titleText;

    public ConfirmOptionParam(string contentText, Action<bool> handler, string confirmText = null, string cancelText = null, string titleText = null)
    {
        this.contentText = contentText;
        this.handler = handler;
        this.confirmText = confirmText;
        this.cancelText = cancelText;
        this.titleText = titleText;
    }
}
