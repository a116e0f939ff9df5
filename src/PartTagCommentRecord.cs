/*
 * Shows a comment in a text mesh and sends it to its owner on click.
 */
using UnityEngine;

public class PartTagCommentRecord : IxdaLixPartableBehaviour<ISendText>
{
	public TextMesh commentText;

	public void ShowComment(string message)
	{
		commentText.text = message;
	}

	private void OnClick()
	{
		owner.SendText(commentText.text);
	}
}
