/*
 * Returns the local Photon player's id, or "1" for CPU.
 */
using MiniJSON;
using UnityEngine;

public class MoUtilWrapper {

	public static string GetMyId(bool isCPU = false){
		if (isCPU) {
			return "1";
		}
        return PhotonNetwork.player.ID.ToString();

	}
}
