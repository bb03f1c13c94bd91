/*
 * Declares an empty serializable subclass of Object2DScript with no added members.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIObjectScript : Object2DScript
{
}
