/*
 * At start, loads each card from 1 through maxCardId. For any card with a nonempty evolutionStocks
 * JSON list, it parses each entry as an int and loads that card too; a non-numeric entry makes
 * int.Parse throw.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class JsonValidator : MonoBehaviour {
    public int maxCardId = 200;

	// Use this for initialization
	void Start () {
        for (int i = 1; i <= maxCardId; i++)
        {
            var card = CardDao.GetInst().Get(i);
            if(card.evolutionStocks == string.Empty || card.evolutionStocks == null)
                continue;
           // The cast expects a top-level JSON array, and a null result skips the card.
           var list = (IList) Json.Deserialize(card.evolutionStocks);
           if(list != null)
           {
               foreach(var evolutionId in list)
               {
                   var intEvolutionId = int.Parse(evolutionId.ToString());
                   var evCard = CardDao.GetInst().Get(intEvolutionId);
               }
               
           }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
