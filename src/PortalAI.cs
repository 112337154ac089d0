/*
 * A stationary enemy: after the base setup it turns navigation off, faces world −Z and shows its
 * open effect. WayFinding is empty, so it never chases or attacks, but it still dies through
 * DeadmanUpdate and switches to its close effect.
 */
using UnityEngine;

public class PortalAI : DeadmanAI
{
    private float skillTime;

    protected override void OnBorn()
    {
        base.OnBorn();
        SetNav(false);
        transform.LookAt(transform.position - Vector3.forward);
        OpenEffect(true);
    }

    private void OpenEffect(bool _isOpen)
    {
        effect.Find("open").gameObject.SetActive(_isOpen);
        effect.Find("close").gameObject.SetActive(!_isOpen);
    }

    private void Update()
    {
        DeadmanUpdate();
    }


    protected override void WayFinding()
    {
    }

    protected override void OnDie()
    {
        base.OnDie();
        OpenEffect(false);
    }

    protected override void DestroyMe()
    {
        Destroy(gameObject.GetComponent<PortalAI>());
    }
}
