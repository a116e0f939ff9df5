/*
 * ScriptableObject asset holding one flag and two preset string settings.
 */
using UnityEngine;

public class EffScriptableScript : ScriptableObject {
	public bool parentFlag;
	public string   primitiveNmae ="newPrimitive";			  				//!< プリミティブ名
	public string   saveMatPass =   "Assets/MeshAnimation/EffMaterials";	//!< 保存したマテリアルのパス
}
