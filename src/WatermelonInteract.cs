using UnityEngine;

public class WatermelonInteract: Interactable
{
    [SerializeField] private AudioClip melonExplodeSound;
    [SerializeField] private ParticleSystem melonExplodeParticleSystem;
    [SerializeField] private bool caninteract = false;

    void Start()
    {
        // The inspector flag sets the starting state; pressing 6 can still enable interaction
        // later.
        CanInteract = false; // Initialize interactability to false
        if (caninteract)
        {
            CanInteract = true; // Set to true if caninteract is true
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Change interactability based on a key press
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            CanInteract = true;
        }
    }



    public override void Interact()
    {
        base.Interact();
        ExplodeMelon();
    }

    private void ExplodeMelon()
    {
        SoundManager.Instance.PlayAudio(melonExplodeSound, 1);
        // The effect is moved to the melon and started before the melon's object is destroyed.
        melonExplodeParticleSystem.transform.position = this.transform.position;
        melonExplodeParticleSystem.Play();

        Destroy(this.gameObject);
    }

}
