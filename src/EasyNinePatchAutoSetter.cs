/*
 * Drives a Custom/EasyNinePatch material from this object's SpriteRenderer. Start caches the
 * sprite's pixel size, logs an error if the sprite is packed or not full-rect, and builds the
 * material. Each Update compares the local scale with the last one used and refreshes the
 * parameters only when it changed. ExecuteInEditMode makes this run in the editor as well.
 */
using UnityEngine;

[UnityEngine.ExecuteInEditMode,RequireComponent(typeof(SpriteRenderer))]
 public class EasyNinePatchAutoSetter : MonoBehaviour {
	private float cachedScaleX;
	private float cachedScaleY;
	/// <summary>
	/// Sent to the shader unchanged as _X1, _X2, _Y1 and _Y2 on every refresh.
	/// </summary>
	public int x1=75;
	public int x2=325;
	public int y1=75;
	public int y2=325;
	private float cachedWidth;
	private float cachedHeight;
	private Sprite sprite;
	private SpriteRenderer spriteRenderer;
	private Material createdMaterial;
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		sprite = spriteRenderer.sprite;
		cachedWidth=sprite.rect.width;
		cachedHeight=sprite.rect.height;
		// These checks only log, and setup still goes on to build the material.
		if(sprite.packed){
			Debug.LogError("NinePatch Shader can't use in packed texture");
		}
		if(sprite.textureRectOffset != Vector2.zero){
			Debug.LogError("NinePatch Shader can't use in MeshType Tight.it need FullRectx:"+sprite.textureRectOffset.x+"y:"+sprite.textureRectOffset.y);
		}
		RefreshMaterial();
	}
	void Update(){
		Caluculate ();
	}
	private void Caluculate(){
		float scaleX = transform.localScale.x;
		float scaleY = transform.localScale.y;
		// Exact float equality is enough here because the cached values are copied straight from
		// localScale.
		if (cachedScaleX == scaleX && cachedScaleY == scaleY) {
			return;
		}
		RefreshMaterial ();
	}
    private void RefreshMaterial () {	
		float scaleX = transform.localScale.x;
		float scaleY = transform.localScale.y;
		cachedScaleX = scaleX;
		cachedScaleY = scaleY;
		// The material is created once and reused on later refreshes.
		if (createdMaterial == null) {
			createdMaterial = new Material (Shader.Find ("Custom/EasyNinePatch"));
		}
		Material mat = createdMaterial;
		mat.SetFloat ("_X1", x1);
		mat.SetFloat ("_X2", x2);
		mat.SetFloat ("_Y1", y1);
		mat.SetFloat ("_Y2", y2);
		mat.SetFloat ("_ImageWidth", cachedWidth);
		mat.SetFloat ("_ImageHeight", cachedHeight);
		// The raw scale goes in as the multiple, e.g. a localScale of (2, 1) gives _WidthTimes 2
		// and _HeightTimes 1.
		mat.SetFloat ("_WidthTimes", cachedScaleX);
		mat.SetFloat ("_HeightTimes", cachedScaleY);
		GetComponent<SpriteRenderer> ().material = mat;
	}

}
