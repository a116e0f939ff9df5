//複雑な条件が表示するポップアップ
public class ConfirmNeedClearAllStampController : UnityEngine.MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
