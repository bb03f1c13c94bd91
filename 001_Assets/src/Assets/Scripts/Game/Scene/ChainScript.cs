/*
 * One physics link of a rope. On Awake it centres its anchor and adds a single hinge joint that
 * turns about the z axis. The owning rope then positions the link, sets the anchor in world
 * coordinates and connects the joint to the previous body. To cut the rope it destroys that joint,
 * and before reuse it strips any extra hinge joints.
 */
using UnityEngine;

[System.Serializable]
public class ChainScript : PhysicalObject2DScript {
	[HideInInspector]
	public int id;
	[HideInInspector]
	public HingeJoint thisHingeJoint;
	
	public ChainScript() {
	}
	
	public override void Awake() {
		base.Awake();
		SetAnchorPoint(0.5f, 0.5f);
		CreateJoint();
	}
	
	public virtual void SetWorldAnchorPoint(Vector2 anchorPoint) {
		Vector2 localAnchor = (Vector2) thisTransform.InverseTransformPoint(anchorPoint);
		thisHingeJoint.anchor = new Vector2(localAnchor.x, localAnchor.y);
	}
	
	public virtual void CreateJoint() {
		// The joint is added only when none is held, so after RemoveJoint has nulled it a later
		// call rebuilds it.
		if (!thisHingeJoint) {
			thisHingeJoint = gameObject.AddComponent(typeof(HingeJoint)) as HingeJoint;
			thisHingeJoint.axis = Vector3.forward;
			thisHingeJoint.useSpring = true;
			JointSpring springSettings = thisHingeJoint.spring;
			springSettings.spring = 1E-05f;
			thisHingeJoint.spring = springSettings;
			// Reading spring again returns the struct just stored, so the tiny spring value set
			// above is kept while the damper is zeroed.
			JointSpring damperSettings = thisHingeJoint.spring;
			damperSettings.damper = 0.0f;
			thisHingeJoint.spring = damperSettings;
		}
	}
	
	public virtual void RemoveJoint() {
		Destroy(thisHingeJoint);
		thisHingeJoint = null;
	}
	
	/// <summary>
	/// Keeps the joint held in thisHingeJoint and destroys every other HingeJoint on this object.
	/// </summary>
	public virtual void RemoveAdvanceHingeJoint() {
		Component[] comps = gameObject.GetComponents(typeof(HingeJoint));
		foreach (Component joint in comps) {
			if (joint != thisHingeJoint)
				Destroy(joint);
		}
	}
}
