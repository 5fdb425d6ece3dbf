/*
 * Holds what an interrupted download needs to restart: base url, target path, json name and the
 * remaining name queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownAssestClass
{
    public DownAssestClass()
    {

    }

    public string url
    {
        get;set;
    }
    public string path
    {
        get; set;
    }
    public string jsonname
    {
        get; set;
    }
    public Queue<string> Queuename
    {
        get; set;
    }
}
