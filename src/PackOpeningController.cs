/*
 * Hides the pack when its opening finishes and plays the burst effects held on sibling objects.
 */
using UnityEngine;

public class PackOpeningController : MonoBehaviour
{
    public bool initialPack;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PackOpenCompleted()
    {
        this.gameObject.SetActive(false);
    }

    public void PlayParticleExplosion()
    {
        // The parent's children at indexes 1 to 4 must each carry a ParticleSystem.
        transform.parent.GetChild(1).GetComponent<ParticleSystem>().Play();
        transform.parent.GetChild(2).GetComponent<ParticleSystem>().Play();
        transform.parent.GetChild(3).GetComponent<ParticleSystem>().Play();
        transform.parent.GetChild(4).GetComponent<ParticleSystem>().Play();
    }
}
