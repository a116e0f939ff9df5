/*
 * Holds one enum value as serializable state and compares states by their integer values. The
 * two-argument ChangeStateIfFailReturnTrue moves to the target only from the expected state,
 * logging and returning true on a mismatch. The one-argument overload always sets the state and
 * returns false.
 */
using System;
using UnityEngine;

[Serializable]
public class IxdaLixState<T> where T : IConvertible
{
	public T nowState;

	public IxdaLixState (T initState)
	{
        if ( !typeof(T).IsEnum ) {
			Debug.LogError("T must be an enumerated type:" + typeof(T).Name );
        }
		nowState = initState;
	}

	public void Set(T state){
		nowState = state;
	}

	//タイプが一緒ならば
	public bool IsState( T state ){
		if ( nowState.ToInt32(null) == state.ToInt32(null) ) {
			return true;
		}
		return false;
	}

	//タイプが一緒ならば、状態を変えてreturn false
	public bool ChangeStateIfFailReturnTrue( T from, T to ){
		if (!IsState (from)) {
			Debug.Log ("now State is " + nowState.ToString() + " but from is " + from.ToString());
			return true;
		}

		nowState = to;

		return false;
    }

    public bool ChangeStateIfFailReturnTrue(T to) {
        nowState = to;
        return false;
    }
}
