/*
 * Gives static clipboard access by forwarding to one shared IBoard. The getter only ever creates
 * AndroidBoard, which calls static setText and getText on a Java class. EditorBoard uses Unity's
 * system copy buffer instead.
 */
using UnityEngine;

public class UniClipboard {
	static IBoard _board;
	static IBoard board {
		get {
			// The board is created on first use and then reused for every later call.
			if ( _board == null ) {
				_board = new AndroidBoard();
			}

			return _board;
		}
	}

	public static void SetText( string str ) {
		Debug.Log ("SetText");
		board.SetText( str );
	}

	public static string GetText() {
		return board.GetText();
	}
}

public interface IBoard {
	void SetText( string str );
	string GetText();
}

class EditorBoard : IBoard {
	public void SetText( string str ) {
		GUIUtility.systemCopyBuffer = str;
	}

	public string GetText() {
		return GUIUtility.systemCopyBuffer;
	}
}

class AndroidBoard : IBoard {

	/// <summary>
	/// The Java class is looked up when the board is built, which is on the first clipboard call.
	/// </summary>
	AndroidJavaClass cb = new AndroidJavaClass( "jp.ne.donuts.uniclipboard.Clipboard" );

	public void SetText( string str ) {
		Debug.Log ("Set Text At AndroidBoard: " + str);
		cb.CallStatic( "setText", str );
	}

	public string GetText() {
		return cb.CallStatic<string>( "getText" );
	}
}
