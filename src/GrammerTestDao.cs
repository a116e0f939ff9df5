/*
 * Looks up GrammerTest rows in the static database through a lazily created shared instance. Get
 * and GetAll log an error and return null when nothing is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GrammerTestDao {
	private static GrammerTestDao inst;

	public GrammerTest Get(int testId){
		
		List<GrammerTest> tests = StorageManagerFacade.Instance.QueryStaticDB<GrammerTest> ("Select * From GrammerTest Where testId ="+testId+";");
		if (tests.Count == 0) {
			Debug.LogError ("error list.count0:"+testId);
			return null;
		}
		// If several rows share the testId, the first returned row wins.
		return tests[0];
	}


	public List<GrammerTest> GetAll(){
		List<GrammerTest> tests = StorageManagerFacade.Instance.QueryStaticDB<GrammerTest> ("Select * From GrammerTest");
		if (tests.Count == 0) {
			Debug.LogError ("there is no id in GrammerTest DB.testid:");
			return null;
		}
		return tests;
	}


	public static GrammerTestDao GetInst(){
		if (inst == null) {
			inst = new GrammerTestDao ();
		}
		return inst;
	}


}
