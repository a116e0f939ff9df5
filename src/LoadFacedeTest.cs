/*
 * Start switches on unitTestId, but no case, including 1, takes any action.
 */
using UnityEngine;

public class LoadFacedeTest : MonoBehaviour {

    public int unitTestId;

	void Start () {
        int id = this.unitTestId;
        switch(id){
            case 1:
                break;
        }

	}

    private void PreLoadTest(){

    }
}
