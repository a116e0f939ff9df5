/*
 * Sets every vertex color of this object's shared mesh to one gradient color, and stores the
 * gradient position in EffBase.delTimer. Start caches the EffBase, the mesh and a color buffer
 * only when updateColorFlag is set, so otherwise Update returns at once. After EffBase's update
 * delay has been counted out in its delayTimer, SetColor runs each frame, moves delTimer according
 * to vColorLoopMode and rewrites the colors.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode]
public class EffAnimationColor : MonoBehaviour
{
	private EffBase effBase;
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
			effBase = gameObject.GetComponent<EffBase>();
			MeshFilter mf = gameObject.GetComponent<MeshFilter>();
			// Editing sharedMesh changes every object that uses this mesh.
			getMesh = mf.sharedMesh;
			newColor = getMesh.colors;
			SetColor();
		}
	}

	public void Update()
	{
		if (effBase == null)
		{
			return;
		}
		if (effBase.updateDelayFlag)
		{
			if (effBase.updateDelayTime > effBase.delayTimer)
			{
				effBase.delayTimer += Time.deltaTime;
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
				// Clamp reaches 1 after 1/vColorSpeed seconds (4 s at 0.25) and stays there. Loop
				// jumps back to 0 and repeats.
				effBase.delTimer += Time.deltaTime * vColorSpeed;
				if (effBase.delTimer >= 1.0f)
				{
					effBase.delTimer = 1.0f;
				}
				break;
			case VCOLOR_LOOPMODE.ループ:
				effBase.delTimer += Time.deltaTime * vColorSpeed;
				if (effBase.delTimer >= 1.0f)
				{
					effBase.delTimer = 0f;
				}
				break;
			case VCOLOR_LOOPMODE.往復:
				effBase.delTimer = Mathf.Sin(Time.time * vColorSpeed) * 0.5f + 0.5f;   // 正弦波で往復するタイマーを作る
				break;
		}

		for (int i = 0; i < getMesh.colors.Length; i++)
		{
			newColor[i] = gradientColor.Evaluate(effBase.delTimer);
		}

		getMesh.colors = newColor;
	}
}
