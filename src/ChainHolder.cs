/*
 * Static counters for the current and best chain plus died and continued flags; AddChain lifts the
 * best whenever the current passes it, ResetNowChain zeroes only the current, and Clear resets all
 * four values.
 */
using UnityEngine;

public class ChainHolder  {

	public static int maxChain = 0;
	public static int nowChain = 0;
	static bool didContine = false;
	static bool isDied = false;

	public static void SetDied(){
		isDied = true;
	}

	public static bool IsDied(){
		return isDied;
	}

	public static void DoContine(){
		didContine = true;
	}

	public static bool IsDidContine(){
		return didContine;
	}

	public static int GetMacChain(){
		return maxChain;
	}

	public static int GetNowChain(){
		return nowChain;
	}

	public static void AddChain(){
		nowChain++;
		if (nowChain > maxChain) {
			maxChain = nowChain;
		}
	}

	public static void Clear(){
		maxChain = 0;
		nowChain = 0;
		didContine = false;
		isDied = false;
	}

	public static void ResetNowChain(){
		nowChain = 0;
	}
}
