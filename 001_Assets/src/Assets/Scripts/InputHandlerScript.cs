/*
 * Base receiver for Button2DScript clicks; OnClick does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class InputHandlerScript : MonoBehaviour
{
	public virtual void OnClick(Button2DScript button)
	{}
}
