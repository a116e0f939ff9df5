/*
 * Keeps a set of radio views in step with one stored selection number, saving each change under
 * keyString and passing it to a single listener.
 */
using UnityEngine;

public class IxdaLixViewRadioGroup : MonoBehaviour
{
    public IxdaLixViewRadio[] radio;
    public int defSelectNo;

	public string keyString;
	
	public delegate void OnChangeRadioDelegate(int no);
	
	private OnChangeRadioDelegate onChangeRadio;
	
	public void AddOnChangeListner(OnChangeRadioDelegate onChangeRadio)
	{
		this.onChangeRadio = onChangeRadio;
	}

	void Start () {
		int defNo = IxdaLixPlayerPrefs.GetInt (keyString, defSelectNo);
		// Each radio gets its index and the shared callback, then the stored number so it can mark
		// itself.
		for (int i = 0; i < radio.Length; i++) {
			radio[i].Set(i, OnChangeRadio);
			radio[i].OnChange(defNo);
		}
	}
	
	public int GetSelectedNo()
	{
		return IxdaLixPlayerPrefs.GetInt (keyString, defSelectNo);
	}

	//ラジオボタンが変更された
	public void OnChangeRadio(int no)
	{
		GameFlagDao.GetInst ().SetInt(keyString, no);
		for (int i = 0; i < radio.Length; i++) {
			radio[i].OnChange(no);
		}
		
		if(onChangeRadio != null)
		{
			onChangeRadio(no);
		}
	}

	public void UpdateOwn()
	{
		OnChangeRadio (GetSelectedNo ());
	}
}
