/*
 * In debug builds, gathers each Error or Exception log message into a list of ExceptionView rows
 * under exceptionContainer, and shows a button that toggles the list once one row exists. It
 * listens to Application.logMessageReceived only while enabled. Outside debug builds every method
 * but Awake returns at once, so the button and list stay hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExceptionListView : MonoBehaviour
{
    [SerializeField] private ExceptionView prefab;
    [SerializeField] private GameObject button;
    [SerializeField] private GameObject view;
    [SerializeField] private Transform exceptionContainer;

    private List<ExceptionView> exceptions = new List<ExceptionView>();

    public void ClickExceptionButton()
    {
        if (!BuildSettings.DEBUG_BUILD)
        {
            return;
        }

        view.SetActive(!view.activeSelf);
    }

    private void Awake()
    {
        button.SetActive(false);
        view.SetActive(false);
    }

    private void OnEnable()
    {
        if (!BuildSettings.DEBUG_BUILD)
        {
            return;
        }

        // Restores the button on re-enable if rows were collected earlier, since Awake hid it.
        button.SetActive(exceptions.Count > 0);
        Application.logMessageReceived += AddLogMessage;
    }

    private void OnDisable()
    {
        if (!BuildSettings.DEBUG_BUILD)
        {
            return;
        }

        Application.logMessageReceived -= AddLogMessage;
    }

    private void AddLogMessage(string condition, string stackTrace, LogType type)
    {
        if (!BuildSettings.DEBUG_BUILD)
        {
            return;
        }

        if (type == LogType.Error || type == LogType.Exception)
        {
            ExceptionView exceptionView = Instantiate(prefab, exceptionContainer, false);
            exceptionView.Initialize(condition, stackTrace);
            exceptions.Add(exceptionView);
            
            button.SetActive(exceptions.Count > 0);
        }
    }
}
