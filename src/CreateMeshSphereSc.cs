/*
 * Builds a sphere mesh in code on this object's MeshFilter, in the editor as well as in play, and
 * can turn every other ring into alternating spikes. Start caches the EffAnimationScript, calls
 * Init to size the arrays and roll the random spike scales, then assigns the result of CreateMesh.
 * When meshUpdateFlag is set, Update rebuilds the mesh every frame, first letting SetJaggedCurve
 * drive scaleOut when jaggedCurveFlag is on. CreateMesh fills positions and colors ring by ring,
 * then UVs, optional normals and triangle indices, and writes them into the Mesh that Init
 * created.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode]
public class CreateMeshSphereSc : MonoBehaviour {

	// Jagged
	private EffAnimationScript effsc;	// スクリプト
	/// <summary>
	/// Segments around each ring. A ring stores split+1 vertices, and its last vertex repeats the
	/// first at the seam. Only Init clamps this value, to 1–128.
	/// </summary>
	public int split = 12;		// 縦分割数。
	/// <summary>
	/// Rings between the two poles. With the pole rings included there are hDiv+2 rings, spaced
	/// π/(hDiv+1) apart, so split = 12 and hDiv = 8 give 13 × 10 = 130 vertices.
	/// </summary>
	public int hDiv = 8;		// 横分割数。
	public bool jagged;			// trueで頂点に規則性を加えます。

	public Color color = new Color(1, 1, 1, 1);	// カラー、この色をMaterialから参照する。

	// Random
	private float scaleOutSize;	// 適用スケール
	public bool randomFlag;		// trueで尖り部分をランダムスケールします。
	public float scaleOut = 1f;	// 尖り部分のスケール量
	public Color colorOut;		// 色
	/// <summary>
	/// Init(true) fills each entry with a value between 1 and 3. Spikes use the entries in turn and
	/// wrap after 32, so the pattern repeats.
	/// </summary>
	private float[] rnd = new float[32];		// ランダム値を格納

	public bool creatNormalFlag;	// 法線データをオブジェクトに渡すか
	public bool meshUpdateFlag;

	// 計算されるべき頂点、法線情報、uv
	private Vector3[] vertices;	// 頂点群
	private Color[] colors;		// 頂点群の色情報
	private Vector2[] uvs;		// uv座標
	private int[] triangles;	// 描画するポリゴンの数、8角形の場合、6*8の48個必要
	private Vector3[] normals;	// 法線方向ベクトル
	private Mesh mesh;			// メッシュデータ作成
	private MeshFilter getMeshFilter;

	// ジャギー
	public bool jaggedCurveFlag;
	public AnimationCurve jaggedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 3));
	private void Start()
	{
		effsc = gameObject.GetComponent<EffAnimationScript>();
		Init(true);
		getMeshFilter.mesh = CreateMesh();
	}

	/// <summary>
	/// With b true this allocates the arrays and rolls new random scales, but leaves the building
	/// to the caller, as Start does. With b false it keeps the old random values and rebuilds the
	/// mesh at once.
	/// </summary>
	public void Init(bool b)
	{
		getMeshFilter = gameObject.GetComponent<MeshFilter>();
		mesh = new Mesh();											// メッシュデータ作成
		split = Mathf.Clamp(split, 1, 128);

		int len = (split + 1) * (hDiv + 2);								// 計算されるべき要素数
		vertices = new Vector3[len];									// 各要素の数だけ配列を用意
		normals = new Vector3[len];
		uvs = new Vector2[len];
		colors = new Color[len];
		// ランダム値
		if (b)
		{
			for (int i = 0; i < rnd.Length; i++)
			{
				rnd[i] = UnityEngine.Random.Range(1f, 3f);
			}
		}
		else
		{
			getMeshFilter.mesh = CreateMesh();
		}
	}


	private void Update()
	{
		if (meshUpdateFlag)
		{
			// ジャギー
			if(jaggedCurveFlag)
				SetJaggedCurve();

			getMeshFilter.mesh = CreateMesh();
		}
	}

	private Mesh CreateMesh()
	{
		// 垂直方向。ラジアンであることに注意。Y軸下から上を計算。
		float V = 0;
		// 水平方向。ラジアンであることに注意。X軸を計算。
		int h = 0;
		int d = 0;

		int len = (split + 1) * (hDiv + 2);
		// The arrays are reallocated only when they are too small, for example after split or hDiv
		// is raised in the inspector.
		if (vertices == null || vertices.Length < len)
		{
			vertices = new Vector3[len];
			normals = new Vector3[len];
			uvs = new Vector2[len];
			colors = new Color[len];
		}

		// 球体
		if (!jagged)
		{		
			for (int i = 0; i < ((split + 1) *  (hDiv + 2)); i++)
			{
				// U advances 2π/split per vertex, so h = split lands on 2π and repeats the h = 0
				// position at the seam.
				float U = Mathf.PI / split * (h * 2);	// X軸を計算
				vertices[i] = new Vector3(Mathf.Cos(U) * Mathf.Sin(V), -Mathf.Cos(V), Mathf.Sin(U) * Mathf.Sin(V)); // 球面上のベクトルを計算し 頂点データに格納

				colors[i] = new Color(color.r, color.g, color.b, color.a);

				h++;

				if (h > split)
				{
					h = 0;					// 一周したら0に戻す（0～split）
					d++;					// 周機カウント
					// d = 0 gives V = 0 (y = -1, the bottom pole), and d = hDiv+1 gives V = π (y =
					// 1, the top).
					V = Mathf.PI / (hDiv + 1) * d;				// Y軸上の角度を更新
				}
			}
		}

		// ギザギザ
		if (jagged)
		{
			// isDir1 is true on odd rings only. isDif0 flips after each vertex there, and it is
			// always true when such a ring starts. A vertex becomes a spike only when both are
			// true, so with split = 12 the vertices 0, 2, …, 12 of an odd ring are spikes.
			bool isDif0 = false;		// 交互ジャギー
			bool isDir1 = false;		// 交互ジャギー

			// ジャギーランダム用
			int rndIndex = 0;				// ジャギースケール用

			for (int i = 0; i < ((split + 1) * (hDiv + 2)); i++)
			{
				// ラジアン（角度）は0から2Παまでをsplit（分割数）で割ることで１区画スケール量がでます、これをサインコサインに入れて回転量に使う。
				float U = Mathf.PI / split * (h * 2);	// X軸を計算

				if (isDif0 && isDir1)
				{
					if (rndIndex >= rnd.Length)
					{
						rndIndex = 0;
					}
					if (randomFlag)
					{
						// A spike is the unit-sphere vertex scaled by scaleOut times one random
						// entry, e.g. 1.5 × 2 = 3 units from the centre.
						scaleOutSize = scaleOut * rnd[rndIndex];
					}
					else
					{
						scaleOutSize = scaleOut;
					}
					// 2種類の座標が交互に入る
					vertices[i] = new Vector3(Mathf.Cos(U) * (Mathf.Sin(V) * scaleOutSize), -Mathf.Cos(V) * scaleOutSize, Mathf.Sin(U) * (Mathf.Sin(V) * scaleOutSize));
					// 色はOuterで渡す
					colors[i] = new Color(colorOut.r, colorOut.g, colorOut.b, colorOut.a);
					isDif0 = false;
					rndIndex++;
				}
				else
				{
					// 2種類の座標が交互に入る
					vertices[i] = new Vector3(Mathf.Cos(U) * Mathf.Sin(V), -Mathf.Cos(V), Mathf.Sin(U) * Mathf.Sin(V));
					colors[i] = new Color(color.r, color.g, color.b, color.a);
					isDif0 = true;

				}

				h++;

				if (isDir1)// もしsplit + 1行目の計算をしていたら…
				{
					if (h > split)
					{
						h = 0;					// 一周したら0に戻す（0～split）
						d++;					// 周機カウント
						V = Mathf.PI / (hDiv + 1) * d;	// Y軸上の角度を更新
						isDir1 = false;
					}
				}
				else
				{
					if (h > split)
					{
						h = 0;					// 一周したら0に戻す（0～split）
						d++;					// 周機カウント
						V = Mathf.PI / (hDiv + 1) * d;	// Y軸上の角度を更新
						isDir1 = true;			// trueで交互に入る
					}

				}

			}
		}


		float getU = 0;
		float getV = 0;
		// vertices配列の要素数と、uvs配列の要素数は等しい。uvs配列に対し、0から1までの要素を入れる。
		// uv座標は左下を0,0とした座標であることに注意。
		for (int i = 0; i < ((split + 1) * (hDiv + 2)); i++)
		{
			// u runs from 0 to 1 across a ring. v is getV/(hDiv+2), so with hDiv = 8 the rings get
			// 0, 0.1, …, 0.9.
			uvs[i] = new Vector2((getU) / split, (getV) / (hDiv + 2));

			getU++;

			if (getU > split)
			{
				getU = 0;
				getV++;
			}

		}

		if (creatNormalFlag)
		{
			// 法線情報を算出
			for (int i = 0; i < ((split + 1) * (hDiv + 2)); i++)
			{
				// 球体の中心から頂点までの方向ベクトルは、面の法線ベクトルと等しい。
				Vector3 normal = vertices[i] * 0.5f;
				// Spikes are scaled along their own radius, so each gets the same normal as an
				// unscaled vertex in that direction.
				normal.Normalize();									// 単位ベクトル化
				normals[i] = normal;														// 法線情報の格納	

			}
		}
		// Because offset rises with v, split*v + tri + offset equals (split+1)*v + tri, the
		// lower-left vertex of the quad. With split = 12, v = 1 and tri = 0 the base is 13, giving
		// triangles (13, 26, 14) and (26, 27, 14).
		int v = 0;					// どの頂点を参照するか、初期値を0とする
		int tri = 0;			// どの行のトライアングルを参照するか
		int offset = 0;			// どの列のトライアングルを参照するか

		// 描画するトライアングル(ポリゴン)の数
		triangles = new int[split * (hDiv + 1) * 6];

		// Each pass writes six indices: the body advances roop five times and the loop header once
		// more.
		for (int roop = 0; roop < ((hDiv + 1) * (split * 6)); roop++)
		{

			// 4　3　-　-
			// 1　2　-　-
			// -　-　-　-

			//(下2つ) 
			triangles[roop] = split * v + tri + offset;
			roop++;
			triangles[roop] = (1 + split) + (split * v) + tri + offset;
			roop++;
			triangles[roop] = 1 + split * v + tri + offset;

			//(上1つ)
			roop++;
			triangles[roop] = 1 + split + (split * v) + tri + offset;
			roop++;
			triangles[roop] = 2 + split + (split * v) + tri + offset;

			roop++;
			triangles[roop] = 1 + split * v + tri + offset;

			tri++;

			if (tri >= split)
			{
				v++;
				tri = 0;
				offset++;
			}
		}
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.colors = colors;
		if (creatNormalFlag)
		{
			mesh.normals = normals;
		}
		// 最適化
		mesh.Optimize();
		return mesh;
	}

	private void SetJaggedCurve()
	{
		// Evaluates jaggedCurve at effsc.timer minus effsc.startTime, using the EffAnimationScript
		// fetched in Start.
		scaleOut = jaggedCurve.Evaluate(effsc.timer - effsc.startTime);
	}
}
