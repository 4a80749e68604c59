/*
 * Sets the material's _Percent from the local hour plus one, once at start. For example, 11:xx
 * gives 12/24 = 0.5. Start_Debug instead steps one hour each second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetTime : MonoBehaviour
{
    int hour;

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<MeshRenderer>().material.SetFloat("_Percent", (DateTime.Now.Hour + 1) / 24f);
    }

    IEnumerator Start_Debug()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            gameObject.GetComponent<MeshRenderer>().material.SetFloat("_Percent",(hour++ % 24 / 24f));
        }
    }
}
