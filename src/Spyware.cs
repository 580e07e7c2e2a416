/*
 * Logs the current operating-system user name to the Unity console once at start; Update is empty.
 */
using UnityEngine;
using System;

public class Spyware : MonoBehaviour
{
    void Start()
    {
        if (Environment.UserName != null)
        {
            // Access the current username
            string currentUsername = Environment.UserName;
            Debug.Log("Username: " + currentUsername);
        }
    }

    void Update()
    {
        
    }
}
