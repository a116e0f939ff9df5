/*
 * Lets particle previews be scrubbed from the inspector: each edit fast-forwards the listed
 * effects to simulateTime.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ParticleControl: MonoBehaviour {
	public float simulateTime = 0;
		
	//　表示するParticleList
	public List<GameObject> particleList = new List<GameObject>();

	//　粒子の表示状態を変更する
	private void Simulate(bool b = true){
		if (particleList.Count <= 0) {
			return;
		}
		foreach (var targetParticle in particleList){
			List<ParticleSystem> targetParticleSystems = new List<ParticleSystem>();
			// Only the first ParticleSystem found on the object or its children is simulated.
			targetParticleSystems.Add(targetParticle.GetComponentInChildren<ParticleSystem>());
			foreach(var targetParticleSystem in targetParticleSystems){
				targetParticleSystem.Simulate(simulateTime);
			}
		}
	}
		
	//　インスペクタで値が変更された際に呼ばれる
	private void OnValidate(){
		Simulate();
	}
}
