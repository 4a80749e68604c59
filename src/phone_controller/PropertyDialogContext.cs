/*
 * Singleton holding a property dialog's name, content and confirm callback. Show stores all three
 * before starting PropertyDialogPanel.Show through CoroutineProxy. Hide forwards to the panel only
 * when an instance exists.
 */
using System;

public class PropertyDialogContext : CSharpSingleton<PropertyDialogContext>
{
    public string propertyName;
    public string content;
    public Action onConfirm;

    public void Show(string propertyName, string content, Action onConfirm)
    {
        this.propertyName = propertyName;
        this.content = content;
        this.onConfirm = onConfirm;
        CoroutineProxy.Start(PropertyDialogPanel.Show());
    }

    public void Hide()
    {
        if (PropertyDialogPanel.Instance != null)
        {
            PropertyDialogPanel.Instance.Hide();
        }
    }
}
