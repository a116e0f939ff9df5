/*
 * Plays sfxName once at Start; Restart plays it again, but only after Start has run and set done.
 */
using UnityEngine;

public class SFXManagerOnStart : MonoBehaviour
{

    public string sfxName;
    private bool done = false;
    void Start()
    {
        SoundManagerFacede.Instance.PlayEffect(sfxName);
        done = true;
    }

    public void Restart()
    {
        if (done)
        {
            SoundManagerFacede.Instance.PlayEffect(sfxName);
        }
    }
}
