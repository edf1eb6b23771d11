/*
 * On start, asks the TableManager singleton to load the game table and runs obstacle setup from
 * its completion callback, so setup runs only after that callback fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditManager : MonoBehaviourSingleton<EditManager>
{
    public GameObject RopeRoot;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(GameStartReady());
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    IEnumerator GameStartReady()
    {
        LoadData(() =>
        {
            InitObstacle();
        });

        // The coroutine ends at once; nothing here waits for loading to finish.
        yield break;
    }

    private void LoadData(Action result)
    {
        Singleton<TableManager>.instance.LoadGameTable(() =>
        {
            result();
        });
    }

    private void InitObstacle()
    {
        
    }
}
