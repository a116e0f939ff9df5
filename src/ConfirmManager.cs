/*
 * Manages confirmation dialogs under the "Confirm" root. Each dialog is built by
 * PrefabFactoryFacade and tracked in nowShownConfirm. One half-black backdrop is created on first
 * need and then reused. ShowConfirm and ShowConfirmPhase dismiss every shown dialog before adding
 * theirs. Save and Pop use two parallel stacks to hide the current dialog and later restore it
 * together with its backdrop state. A separate queue holds deferred callbacks, and
 * ShowQueuedConfirm runs them one per call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static DelegateList;

public class ConfirmManager : SingletonMonoBehaviour<ConfirmManager> {
	[HideInInspector]
	public GameObject confirm;
    private GameObject blackOutHaftView;
    /// <summary>
    /// First-in, first-out list of callbacks; PutQueuedConfirm adds to the back and
    /// ShowQueuedConfirm takes from the front.
    /// </summary>
    private Queue<OnFinish> nextQueue = new Queue<OnFinish>();
    // 現在表示しているConfirmView
	public List<GameObject> nowShownConfirm = new List<GameObject>();
    // 表示を一時的にオフにしているConfirmView
	public Stack<GameObject> nowCacheConfirmQueue = new Stack<GameObject>();
	/// <summary>
	/// Runs in step with nowCacheConfirmQueue. Save pushes one entry onto each, so entries at the
	/// same depth pair a hidden view with whether the backdrop was active when it was saved.
	/// </summary>
	public Stack<bool> nowCacheBlackInfoQueue = new Stack<bool> ();

    /// <summary>
    /// set the height of blackout to active
    /// </summary>
    private void ShowBlackOutHalf(){
		// The backdrop is made once, parented to the confirm root, and reused on later calls.
		if (blackOutHaftView == null) {
			blackOutHaftView =  SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartBlackOutHalf", this.confirm);
		}
        // Position and collider are set again on every call because Dismiss and DismissAllConnfirm
        // only deactivate the backdrop.
        blackOutHaftView.transform.localPosition = new Vector3(0, 0, 2);
        blackOutHaftView.SetActive(true);
        blackOutHaftView.GetComponent<BoxCollider>().enabled = true;
    }
    /// <summary>
    /// show the black view around the room
    /// </summary>
    public void ShowBlackOutHalfPublic() {
		// Unlike ShowBlackOutHalf, this sets the position only when the backdrop is first created
		// and leaves the BoxCollider state unchanged.
		if (this.blackOutHaftView == null) {
			this.blackOutHaftView =  SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartBlackOutHalf", this.confirm);
            blackOutHaftView.transform.localPosition = new Vector3(0, 0, 2);
        }
        blackOutHaftView.SetActive(true);
    }
	protected override void Awake()
	{
		base.Awake ();
        // The Show methods parent new dialogs to this object, so it must be found by name before
        // any of them runs; if no "Confirm" object exists it stays null.
        confirm = GameObject.Find("Confirm");
    }
    /// <summary>
    /// return true if there is current confirmview,false if there is not
    /// </summary>
	public bool isShownConnfirm() {

		if (nowShownConfirm.Count == 0) {
			return false;
		}
        return true;
	}
    /// <summary>
    /// show the confirm view to the current screen
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="disableClick"></param>
    /// <returns></returns>
    public GameObject ShowConfirm(string prefabName, bool disableClick = true) {
		// Dialogs replace each other rather than stack. This also hides the backdrop, which comes
		// back only when disableClick is true.
		this.DismissAllConnfirm ();
        GameObject confirmInst = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(prefabName, this.confirm);
		nowShownConfirm.Add (confirmInst);
		if (disableClick) {
			ShowBlackOutHalf ();
		}
		return confirmInst;
    }
    /// <summary>
    /// show the confirm phaase
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="disableClick"></param>
    /// <returns></returns>
    public GameObject ShowConfirmPhase(string prefabName, bool disableClick = true) {
		this.DismissAllConnfirm ();
        GameObject confirmInst = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(prefabName, this.confirm);

		nowShownConfirm.Add (confirmInst);
		if (disableClick) {
			ShowBlackOutHalf ();
		}
		iTween.Init (confirmInst);

		// Scale starts at zero on x and y, with z taken from this manager's world z. ScaleTo then
		// grows it to 1 in 0.5 s with an overshoot, FadeFrom raises alpha from 0 in 0.2 s, and
		// MoveFrom slides it from x=0, y=0 to where it was placed.
		confirmInst.transform.localScale = new Vector3 (0.0f, 0.0f, this.transform.position.z);

		iTween.FadeFrom ( confirmInst, iTween.Hash ("alpha", 0, "time", 0.2f));
		iTween.ScaleTo ( confirmInst, iTween.Hash ("x", 1, "y", 1, "z" , 1, "time", 0.5f, "easeType", "easeOutBack"));
		iTween.MoveFrom (confirmInst, iTween.Hash ( "x", 0 , "y", 0 , "time", 0.5f, "easeType", "easeOutBack"));
		return confirmInst;

    }

    /// <summary>
    /// 遅延させていたConfirmが存在する場合表示させする。
    /// </summary>
    public bool ShowQueuedConfirm()
    {
        // Returns true when a queued callback ran; three queued entries need three calls.
        if( nextQueue.Count != 0 )
        {
            var del = nextQueue.Dequeue();
            del();

            return true;
        }

        return false;
    }
    /// <summary>
    /// 次に必ず表示して欲しいConfirmを挿入する
    /// </summary>
    public void PutQueuedConfirm(OnFinish onFinish)
    {
        nextQueue.Enqueue(onFinish);
    }
    /// <summary>
    /// 指定した名前のConfirmが表示中か
    /// </summary>
	public bool isShown(string name) {
		for ( int i = 0 ; i < nowShownConfirm.Count ; i ++ ) {
			// Compares GameObject.name exactly, so it depends on the name the factory gave the
			// instance.
			if ( nowShownConfirm[i].name == name ) {
				return true;
			}
		}
		return false;
	}

	public void Dismiss(GameObject inst) {
		// The backdrop is hidden even if other dialogs stay listed, and inst is released even if
		// it was never tracked.
		if (this.blackOutHaftView != null) {
			this.blackOutHaftView.SetActive (false);
		}
		if (nowShownConfirm.Contains(inst)) {
			nowShownConfirm.Remove(inst);
		}
		SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(inst);

	}

	public void DismissAllConnfirm(){
		if (this.blackOutHaftView != null) {
			this.blackOutHaftView.SetActive (false);
		}
		foreach (GameObject inst in nowShownConfirm) {
			if (inst != null) {
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release (inst);
			}
		}
		// The list is emptied after the loop because removing items during foreach would throw.
		nowShownConfirm.Clear ();
	}

    /// <summary>
    /// 今あるConfirmをキャッシュしておき、表示を非表示にする
    /// </summary>
	public void Save() {
		if (this.nowShownConfirm.Count == 0) {
			return;
		}

		// Only the first shown view is cached and hidden; the whole list is then emptied.
		nowCacheConfirmQueue.Push (this.nowShownConfirm[0]);
		if (this.blackOutHaftView == null) {
			// No backdrop has been created yet, so false is recorded to keep both stacks the same
			// depth.
			nowCacheBlackInfoQueue.Push ( false );
		} else {
			nowCacheBlackInfoQueue.Push ( this.blackOutHaftView.activeSelf );
		}

		this.nowShownConfirm [0].SetActive ( false );
		if (this.blackOutHaftView != null) {
			this.blackOutHaftView.SetActive ( false );
		}

		this.nowShownConfirm.Clear ();
	}

    /// <summary>
    /// キャッシュしていたConfirmを表示する。
    /// </summary>
	public GameObject Pop() {

		if (this.nowCacheConfirmQueue.Count == 0) {
			return null;
		}

		// Last in, first out: after nested Save calls, Pop restores the most recently saved view
		// first.
		var gobj = nowCacheConfirmQueue.Pop ();
		if (gobj != null) {
			nowShownConfirm.Add ( gobj);
			gobj.SetActive ( true);
		}

		// Because of the short-circuit, the bool is popped only when the view is not null; when it
		// is null, the backdrop is simply hidden.
		if (gobj != null && nowCacheBlackInfoQueue.Pop () ) {
			if (this.blackOutHaftView != null) {
				this.blackOutHaftView.SetActive(true);
			}
		} else {
			if (this.blackOutHaftView != null) {
				this.blackOutHaftView.SetActive ( false );
			}
		}
		return gobj;
	}

    /// <summary>
    /// Confirm達全てを削除する
    /// </summary>
    public void Clear() {
		// Iterates backwards because Dismiss removes each item from nowShownConfirm.
		for ( int i = this.nowShownConfirm.Count - 1 ; i >= 0 ; i -- ) {
			Dismiss ( this.nowShownConfirm[i]);
		}
		while ( this.nowCacheConfirmQueue.Count > 0) {
			// Cached views are released too, even though they are inactive.
			Dismiss ( this.nowCacheConfirmQueue.Pop ());
		}
		this.nowCacheConfirmQueue.Clear ();
		this.nowShownConfirm.Clear ();
    }
}
