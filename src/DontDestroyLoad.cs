/*
 * Keeps this component's object alive across scene loads, set during Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class DontDestroyLoad : MonoBehaviour
{
    public void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
