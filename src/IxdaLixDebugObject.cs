/*
 * Toggles one instance of the debugMenu prefab, created or destroyed. Update reacts to a held
 * Space key, or the Menu key on Android, and OnGUI reacts to an on-screen button. Both share inst
 * and a frame countdown.
 */
using UnityEngine;

public class IxdaLixDebugObject : MonoBehaviour {
    public GameObject debugMenu;

    private GameObject inst = null;
    /// <summary>
    /// Frames that Update still skips after a toggle. Input.GetKey is true on every frame a key is
    /// held, so this keeps one press from toggling the menu over and over.
    /// </summary>
    private int count = 0;

	void Start () {
	
	}

    void Update()
    {
        if (count > 0)
        {
            count--;
            return;
        }

        if (((Application.platform == RuntimePlatform.Android) && Input.GetKey(KeyCode.Menu)) 
            || Input.GetKey(KeyCode.Space))
        {
            if(inst == null)
            {
                inst = Instantiate(debugMenu) as GameObject;
                count = 20;
            }
            else
            {
                Destroy(inst);
                inst = null;
                count = 20;
            }
        }
    }

    public void OnGUI(){
        if((GUI.Button(new Rect(0, 0, 150, 30), "ShowDebug")))
        {
            if(inst == null)
            {
                inst = Instantiate(debugMenu) as GameObject;
                count = 20;
            }
            else
            {
                Destroy(inst);
                inst = null;
                count = 20;
            }
        }
    }
}
