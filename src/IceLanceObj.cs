/*
 * Groups an ice lance object with the roles it has frozen and the time it started.
 */
using System.Collections.Generic;
using UnityEngine;

internal class IceLanceObj
{
    public GameObject icelance;
    public List<AIBase> _frozenTargets;
    public float startTime;

    public IceLanceObj(GameObject icelance, List<AIBase> _frozens, float startTime)
    {
        this.icelance = icelance;
        _frozenTargets = _frozens;
        this.startTime = startTime;
    }
}
