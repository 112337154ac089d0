/*
 * Sets every direct child's active state together; grandchildren simply follow their parents.
 */
using UnityEngine;
using DG.Tweening;
public class ClickAddListener : MonoBehaviour {
    public void OpenOrCloseChildren(bool _isOpen)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(_isOpen);
        }
    }
}
