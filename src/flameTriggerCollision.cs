/*
 * Any 3D trigger entering this object sets the parent's Fade on fire through FireOn.
 */
using System;
using UnityEngine;

[Serializable]
public class flameTriggerCollision : MonoBehaviour {


    private Fade ch_Fade;

    public virtual void Awake()
    {

        ch_Fade = (Fade)this.transform.parent.GetComponent("Fade");

    }

    public virtual void OnTriggerEnter(Collider other)
    {
        ch_Fade.FireOn();

    }
}
