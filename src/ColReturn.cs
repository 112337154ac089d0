/*
 * Tracks whether this trigger overlaps any collider carrying a NavMeshSourceTag. isCol stays true
 * while at least one such collider is inside, and isExit turns true when the last one leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColReturn : MonoBehaviour
{
    public bool isCol;
    public bool isExit;
    public bool isRemoveDelle;

    /// <summary>
    /// Overlapping transforms. A repeated enter adds a duplicate entry, and each exit removes one.
    /// </summary>
    List<Transform> trans = new List<Transform>();

    private void Start()
    {
    }

    private void Update()
    {

    }

    void OnTriggerEnter(Collider col)
    {

        if (col.GetComponent<NavMeshSourceTag>() != null)
        {
            // With isRemoveDelle set, colliders named delle are ignored on both enter and exit.
            if (col.name == "delle"&& isRemoveDelle)
            {
                return;
            }
            trans.Add(col.transform);
            isCol = true;
            isExit = false;
        }

    }

    private void OnTriggerExit(Collider col)
    {

        if (col.GetComponent<NavMeshSourceTag>() != null)
        {
            if (col.name == "delle" && isRemoveDelle)
            {
                return;
            }

            trans.Remove(col.transform);
            if (trans.Count == 0)
            {
                isCol = false;
                isExit = true;
            }

        }

    }
    /// <summary>
    /// 销毁自己
    /// </summary>
    public void DestroyMe()
    {
        // Removes only this component, not its GameObject. Any exception is swallowed.
        try
        {
            Destroy(gameObject.GetComponent<ColReturn>());
        }
        catch { }
    }



}
