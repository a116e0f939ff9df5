/*
 * Plays the scene's background music named by levelName at Start unless isPool is set; OnPoolInit
 * sets isPool and plays the music itself.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {
	public string levelName;
	public bool isPool;

	void Start () {
		
		//プールのときはDefaultBGMが鳴ってしまうため、BGMはPoolManagerから鳴らしてる。
		if(!isPool)
		{
			SoundManagerFacede.Instance.PlayBGM (levelName);
		}
	}
	public void OnPoolInit()
	{
		isPool=true;
		SoundManagerFacede.Instance.PlayBGM (levelName);
	}
}
