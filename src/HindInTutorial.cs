using UnityEngine;

public class HindInTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Hidden while the tutorial is still needed; checked once at Start only.
        if(GameFlagDao.GetInst().needTutorial){
            gameObject.SetActive(false);
        }else{
            gameObject.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
