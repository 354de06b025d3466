/*
 * On particle hit, lights the Fade on the hit object's parent.
 */
using System;
using UnityEngine;

[Serializable]
public class Flame : MonoBehaviour
{
    public virtual void OnParticleCollision(GameObject obj)
    {
        ((Fade)(obj.transform.parent.GetComponent(typeof(Fade)))).FireOn();
    }
}
