/*
 * Removes every match of a shared regex from the input field's text each time the value changes,
 * while the component is enabled.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class DisableInputEmoji : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and built on the first change.
    /// </summary>
    static Regex s_regex;

    InputField _inputField;

    private void Awake()
    {
        _inputField = GetComponent<InputField>();
    }

    private void OnEnable()
    {
        _inputField.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnDisable()
    {
        _inputField.onValueChanged.RemoveListener(OnValueChanged);
    }

    private void OnValueChanged(string value)
    {
        if (s_regex == null)
        {
            s_regex = new Regex("");
        }

        // Detaching the listener while writing text keeps the assignment from re-entering this
        // handler.
        _inputField.onValueChanged.RemoveListener(OnValueChanged);
        _inputField.text = s_regex.Replace(value, string.Empty);
        _inputField.onValueChanged.AddListener(OnValueChanged);
    }
}
