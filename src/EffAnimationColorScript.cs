/*
 * Same vertex-color animation as EffAnimationColor, but timed by an EffAnimationScript. Its
 * delTimer holds the gradient position, and its delay fields gate Update. SetColor moves delTimer
 * according to vColorLoopMode, evaluates the gradient once at that position for all vertices, and
 * writes the whole array back to the shared mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode]
public class EffAnimationColorScript : MonoBehaviour
{
	private EffAnimationScript sc;
	public bool updateColorFlag;

	public enum VCOLOR_LOOPMODE
	{
		クランプ,
		ループ,
		往復,
	}
	public VCOLOR_LOOPMODE vColorLoopMode;
	public Gradient gradientColor;
	private Mesh getMesh;
	private Color[] newColor;

	// 往復アニメーションの速さ
	public float vColorSpeed = 0.25f;

	private void Start()
	{
		if (updateColorFlag)
		{
			// As in the EffBase variant, sc is set only when updateColorFlag is true at Start, and
			// Update skips its work while it is null.
			sc = gameObject.GetComponent<EffAnimationScript>();
			MeshFilter mf = gameObject.GetComponent<MeshFilter>();
			// Editing sharedMesh changes every object that uses this mesh.
			getMesh = mf.sharedMesh;
			newColor = getMesh.colors;
			SetColor();
		}
	}

	public void Update()
	{
		if (sc == null)
		{
			return;
		}
		if (sc.updateDelayFlag)
		{
			if (sc.updateDelayTime > sc.delayTimer)
			{
				sc.delayTimer += Time.deltaTime;
				return;
			}
		}
		SetColor();
	}

	private void SetColor()
	{
		if (!updateColorFlag)
		{
			return;
		}

		switch (vColorLoopMode)
		{
			case VCOLOR_LOOPMODE.クランプ:
				sc.delTimer += Time.deltaTime * vColorSpeed;
				if (sc.delTimer >= 1.0f)
				{
					sc.delTimer = 1.0f;
				}
				break;
			case VCOLOR_LOOPMODE.ループ:
				sc.delTimer += Time.deltaTime * vColorSpeed;
				if (sc.delTimer >= 1.0f)
				{
					sc.delTimer = 0f;
				}
				break;
			// Ping-pong depends only on Time.time, not on the previous delTimer. It swings from 0
			// to 1 and back with period 2π/vColorSpeed, about 25 s at 0.25.
			case VCOLOR_LOOPMODE.往復:
				sc.delTimer = Mathf.Sin(Time.time * vColorSpeed) * 0.5f + 0.5f;   // 正弦波で往復するタイマーを作る
				break;
		}

		for (int i = 0; i < getMesh.colors.Length; i++)
		{
			newColor[i] = gradientColor.Evaluate(sc.delTimer);
		}

		getMesh.colors = newColor;
	}
}
