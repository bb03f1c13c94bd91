/*
 * Simulates a rope as a chain of ChainScript bodies hanging from this object's own rigidbody and
 * hinge joint, and draws it with two line renderers. A pool of totalChainCount links is built for
 * the maximum length. SetLength or the Locate methods decide how many links (chainCount) are in
 * use, lay them out and join each link's hinge to the previous link, with the first link joined to
 * this body. Update redraws the lines each frame from the link positions. TestForCut splits the
 * rope where a swipe crosses it, and DestroyThroughTime fades the rope out and then marks it
 * unused.
 */
using UnityEngine;

[System.Serializable]
public class RopeScript : PhysicalObject2DScript {
	[HideInInspector]
	public float chainWidth;
	[HideInInspector]
	public float chainHeight;
	[HideInInspector]
	public float jointDistance;
	[HideInInspector]
	public float maxRopeLength;
	[HideInInspector]
	public float currentRopeLength;
	[HideInInspector]
	public float chainMass;
	/// <summary>
	/// The pool holds totalChainCount links, of which only the first chainCount are in use. Link i
	/// carries id i + 1.
	/// </summary>
	private ChainScript[] chains;
	[HideInInspector]
	public float segmentLength;
	[HideInInspector]
	public float worldSegmentLength;
	public bool isCut;
	[HideInInspector]
	public bool inUse;
	[HideInInspector]
	public SpiderScript spider;
	/// <summary>
	/// -1 means uncut; 0 means cut between this body and link 0; k &gt; 0 means link k lost its
	/// joint to link k-1.
	/// </summary>
	public int cutChainId;
	public int chainCount;
	private int totalChainCount;
	private bool shouldDestroy;
	private float destroyTime;
	private float currentDestroyTime;
	/// <summary>
	/// The number of interpolated points drawn between each pair of neighbouring links.
	/// </summary>
	private int lineDotCount;
	public HingeJoint thisHingeJoint;
	private Material ropeMaterial;
	private LineRenderer lineRenderer1;
	private LineRenderer lineRenderer2;
	private float chainDrag;
	
	public RopeScript() {
		lineDotCount = 2;
	}
	
	public override void Awake() {
		base.Awake();
		chainWidth = 25;
		chainHeight = 3;
		chainMass = 0.0005f;
		jointDistance = 0.0f;
		chainDrag = 0.0f;
		destroyOnReloadLevel = true;
		// This must run before SetMaxRopeLength, which divides by segmentLength. With width 25 and
		// joint distance 0, a segment is 25 units.
		UpdateSegmentLength();
		cutChainId = -1;
		SetAnchorPoint(0.5f, 0.5f);
		SetMaxRopeLength(Screen2D.originScreenSize.y);
		thisRigidbody.mass = chainMass;
		thisHingeJoint = gameObject.AddComponent(typeof(HingeJoint)) as HingeJoint;
		thisHingeJoint.axis = Vector3.forward;
		ropeMaterial = new Material(Shader.Find("SimpleAlpha"));
		lineRenderer1 = AddLineRenderer();
		lineRenderer2 = AddLineRenderer();
		// The second renderer stays empty until a cut gives it the detached part.
		lineRenderer2.SetVertexCount(0);
		SetLayer(8);
	}
	
	public virtual void SetRopeTexture(Texture2D value) {
		if (ropeMaterial)
			ropeMaterial.mainTexture = value;
	}
	
	public override void SetObjectVisible(bool value) {
		base.SetObjectVisible(value);
		lineRenderer1.enabled = value;
		lineRenderer2.enabled = value;
	}
	
	public virtual LineRenderer AddLineRenderer() {
		// Points are read in local space, which is why UpdateLineRenderer feeds it localPosition
		// values and the spider point through InverseTransformPoint.
		LineRenderer lineRenderer = AddObjectWithComponent(typeof(LineRenderer)) as LineRenderer;
		lineRenderer.useWorldSpace = false;
		lineRenderer.SetWidth(0.05f, 0.05f);
		lineRenderer.castShadows = false;
		lineRenderer.receiveShadows = false;
		lineRenderer.material = ropeMaterial;
		return lineRenderer;
	}
	
	private void UpdateSegmentLength() {
		segmentLength = chainWidth + jointDistance * 2;
		// Links that already exist keep their size until SetMaxRopeLength rebuilds the pool.
		worldSegmentLength = Screen2D.OriginScreenToWorld(segmentLength);
	}
	
	public virtual void SetChainLength(float value) {
		chainWidth = value;
		UpdateSegmentLength();
	}
	
	public virtual void SetJointDistance(float value) {
		jointDistance = value;
		UpdateSegmentLength();
	}
	
	public virtual void OnChangeLength(int newChainCount) {
		chainCount = newChainCount;
		if (newChainCount > 0) {
			// Uncut vertex layout: this body, the links, lineDotCount dots between neighbours,
			// then the spider end. With 4 links and 2 dots that is 4+2+6 = 12 vertices; when cut,
			// the spider end is dropped, giving 11.
			if (isCut)
				lineRenderer1.SetVertexCount(chainCount + 1 + (chainCount - 1) * lineDotCount);
			else
				lineRenderer1.SetVertexCount(chainCount + 2 + (chainCount - 1) * lineDotCount);
		} else
			lineRenderer1.SetVertexCount(0);
	}
	
	public virtual void SetMaxRopeLength(float value) {
		maxRopeLength = value;
		// Destroys the old pool first; the null check covers the first call from Awake.
		for (int i = 0; chains != null && i < totalChainCount; i++)
			Destroy(chains[i].gameObject);
		// For example, 640 / 25 = 25.6 truncates to 25 links, with a floor of 1.
		totalChainCount = (int) Mathf.Max(1, maxRopeLength / segmentLength);
		chains = new ChainScript[totalChainCount];
		for (int i = 0; i < totalChainCount; i++) {
			chains[i] = AddObjectWithScript(typeof(ChainScript), false) as ChainScript;
			chains[i].SetContentSize2D(chainWidth, chainHeight);
			// New links start physically inactive; SetPhysicalActive enables only the ones in use.
			chains[i].SetObjectPhysicalActive(false);
			chains[i].thisRigidbody.mass = chainMass;
			chains[i].thisRigidbody.drag = chainDrag;
			chains[i].thisRigidbody.angularDrag = 0.0f;
			chains[i].SetZOrder(255);
			chains[i].id = i + 1;
		}
	}
	
	public virtual void SetLength(float value) {
		currentRopeLength = value;
		// Growing past the maximum destroys and recreates every link, so this must come before any
		// layout or joint wiring.
		if (currentRopeLength > maxRopeLength)
			SetMaxRopeLength(currentRopeLength);
		// For example, a length of 100 with 25-unit segments gives 4 links, never fewer than 1.
		OnChangeLength((int) Mathf.Max(1, currentRopeLength / segmentLength));
	}
	
	public virtual void StringUpRope() {
		float strength = 0.01f;
		// Pushes every used link except the last with a force of 0.01 in a random direction.
		for (int i = 0; i < chainCount - 1; i++) {
			Vector2 splashDir = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
			Vector2 splashForce = splashDir * strength;
			chains[i].thisRigidbody.AddForce(splashForce);
		}
	}
	
	/// <summary>
	/// Returns true at once if the rope is already cut. It first tests the span from this body to
	/// link 0, then each link-to-link span, and nothing is cut while WeightScript.pull is set.
	/// </summary>
	public virtual bool TestForCut(Vector2 worldLinePoint1, Vector2 worldLinePoint2) {
		bool localIsCut = false;
		if (isCut)
			return true;
		ChainScript cutChain = null;
		if (GFunc.IntersectLine(worldLinePoint1, worldLinePoint2, thisTransform.position, chains[0].thisTransform.position) && !WeightScript.pull) {
			cutChain = chains[0];
			cutChainId = 0;
		} else {
			for (int i = 0; i < chainCount - 1; i++)
				if (GFunc.IntersectLine(worldLinePoint1, worldLinePoint2, chains[i].thisTransform.position, chains[i + 1].thisTransform.position) && !WeightScript.pull) {
					cutChainId = i + 1;
					cutChain = chains[cutChainId];
					break;
				}
		}
		if (cutChain) {
			isCut = true;
			localIsCut = true;
			if (cutChainId == 0) {
				lineRenderer1.SetVertexCount(0);
				lineRenderer2.SetVertexCount(chainCount);
			} else {
				// The first line keeps this body plus links 0 to cutChainId-1 with their dots; for
				// cutChainId 2 that is 2+1+2 = 5 vertices. The second line draws the remaining
				// links.
				lineRenderer1.SetVertexCount(cutChainId + 1 + (cutChainId - 1) * lineDotCount);
				lineRenderer2.SetVertexCount(chainCount - cutChainId);
			}
			cutChain.RemoveJoint();
		}
		return localIsCut;
	}
	
	public override void SetPhysicalActive(bool value) {
		// Activates this body and the first chainCount links and forces every other pool link
		// inactive.
		SetObjectPhysicalActive(value);
		for (int i = 0; i < totalChainCount; i++)
			if (i < chainCount)
				chains[i].SetObjectPhysicalActive(value);
			else
				chains[i].SetObjectPhysicalActive(false);
	}
	
	/// <summary>
	/// Clears cut and fade state and switches physics off. It rebuilds any joint a cut removed,
	/// disconnects every link and restores mass and drag. The Locate methods call it before laying
	/// the rope out.
	/// </summary>
	public virtual void ResetRope() {
		shouldDestroy = false;
		cutChainId = -1;
		isCut = false;
		SetPhysicalActive(false);
		thisRigidbody.mass = chainMass;
		for (int i = 0; i < totalChainCount; i++) {
			chains[i].RemoveAdvanceHingeJoint();
			chains[i].CreateJoint();
			chains[i].thisRigidbody.mass = chainMass;
			chains[i].thisRigidbody.drag = chainDrag;
			chains[i].thisRigidbody.angularDrag = 0.0f;
			chains[i].thisHingeJoint.connectedBody = null;
			chains[i].SetZOrder(255);
		}
		// Reassigning the shared material drops the per-renderer copies that Update's fade
		// obtained through .material, so the rope is opaque again.
		lineRenderer1.material = ropeMaterial;
		lineRenderer2.material = ropeMaterial;
		SetVisible(true);
	}
	
	public virtual void RemoveAdvanceHingeJoint() {
		for (int i = 0; i < totalChainCount; i++)
			chains[i].RemoveAdvanceHingeJoint();
	}
	
	/// <summary>
	/// Every link is placed at the same point, half a segment from the start, with alternating
	/// 180-degree rotations. Even links are anchored at worldStart and odd links at the far end, so
	/// the rope begins folded inside one segment length. ropeLength is in origin-screen units.
	/// </summary>
	public virtual void LocateTwistedRope(Vector2 worldStart, float ropeLength, Vector2 ropeDir) {
		ResetRope();
		Vector2 segmentDirection = ropeDir.normalized * (worldSegmentLength * 0.5f);
		Vector2 firstChainPos = worldStart + segmentDirection;
		float localRotation = Mathf.Atan2(segmentDirection.y, segmentDirection.x) * Mathf.Rad2Deg;
		SetLength(ropeLength);
		SetWorldPosition2D(worldStart);
		lineRenderer2.SetVertexCount(0);
		thisTransform.rotation = Quaternion.identity;
		thisHingeJoint.anchor = Vector3.zero;
		for (int i = 0; i < chainCount; i++) {
			chains[i].SetWorldPosition2D(firstChainPos);
			if (i % 2 == 0) {
				chains[i].SetRotation2D(localRotation);
				chains[i].SetWorldAnchorPoint(firstChainPos - segmentDirection);
			} else {
				chains[i].SetRotation2D(localRotation + 180);
				chains[i].SetWorldAnchorPoint(firstChainPos + segmentDirection);
			}
			if (i > 0)
				chains[i].thisHingeJoint.connectedBody = chains[i - 1].thisRigidbody;
		}
		chains[0].thisHingeJoint.connectedBody = thisRigidbody;
		UpdateLineRenderer();
	}
	
	public virtual void LocateRope(Vector2 worldStart, Vector2 worldFinish) {
		ResetRope();
		Vector2 startPosition = worldStart;
		Vector2 segmentDirection = (worldFinish - worldStart).normalized * (worldSegmentLength * 0.5f);
		// The distance is converted to origin-screen units because SetLength divides by
		// segmentLength.
		float defaultRopeLength = Screen2D.OriginWorldToScreen(Vector2.Distance(worldStart, worldFinish));
		SetLength(defaultRopeLength);
		SetWorldPosition2D(startPosition.x, startPosition.y);
		lineRenderer2.SetVertexCount(0);
		thisTransform.rotation = Quaternion.identity;
		thisHingeJoint.anchor = Vector3.zero;
		float localRotation = Mathf.Atan2(segmentDirection.y, segmentDirection.x) * Mathf.Rad2Deg;
		// Tracing the loop, link i is centred at worldStart + (2i+1)·d with its anchor at
		// worldStart + 2i·d, where d is half a segment. That anchor is the front end of the
		// previous link.
		startPosition -= segmentDirection;
		for (int i = 0; i < chainCount; i++) {
			chains[i].SetWorldPosition2D(startPosition.x + segmentDirection.x * 2, startPosition.y + segmentDirection.y * 2);
			chains[i].SetRotation2D(localRotation);
			chains[i].SetWorldAnchorPoint(startPosition + segmentDirection);
			if (i > 0)
				chains[i].thisHingeJoint.connectedBody = chains[i - 1].thisRigidbody;
			startPosition += segmentDirection * 2;
		}
		chains[0].thisHingeJoint.connectedBody = thisRigidbody;
	}
	
	public virtual void UpdateLineRenderer() {
		if (chainCount > 0) {
			int visibleChainCount = chainCount;
			// Cut at 0 leaves nothing on the first line (-1); a cut at k shows links 0 to k-1.
			if (cutChainId == 0)
				visibleChainCount = -1;
			if (cutChainId > 0)
				visibleChainCount = cutChainId;
			if (visibleChainCount > -1) {
				lineRenderer1.SetPosition(0, Vector3.zero);
				lineRenderer1.SetPosition(1, chains[0].thisTransform.localPosition);
				for (int i = 0; i < visibleChainCount - 1; i++) {
					Vector3 thisPosition = chains[i].thisTransform.localPosition;
					Vector3 nextPosition = chains[i + 1].thisTransform.localPosition;
					// prevDir and nextDir bend the interpolated dots so the line curves through
					// each link instead of forming straight segments.
					Vector3 prevDir = (chains[i].thisTransform.localPosition - ((i != 0) ? chains[i - 1].thisTransform.localPosition : Vector3.zero)).normalized;
					Vector3 nextDir = ((i != visibleChainCount - 2) ? chains[i + 1].thisTransform.localPosition - chains[i + 2].thisTransform.localPosition : chains[i].thisTransform.localPosition - chains[i + 1].thisTransform.localPosition).normalized;
					// Link i sits at vertex i·(lineDotCount+1)+1, with its dots right after it;
					// with 2 dots, links land on 1, 4, 7 and so on.
					int chainVertex = i * (lineDotCount + 1) + 1;
					int lastDotVertex = chainVertex + lineDotCount;
					float step = 1.0f / (lineDotCount + 1);
					float dotFraction = step;
					lineRenderer1.SetPosition(chainVertex, thisPosition);
					for (int j = chainVertex + 1; j < lastDotVertex + 1; j++) {
						float strength = 0.1f;
						Vector3 prevStep = prevDir * GFunc.GetValueF1(dotFraction, 0.5f, 0.7f) * strength;
						Vector3 nextStep = nextDir * GFunc.GetValueF1(1f - dotFraction, 0.5f, 0.7f) * strength;
						lineRenderer1.SetPosition(j, Vector3.Lerp(thisPosition, nextPosition, dotFraction) + (prevStep + nextStep));
						dotFraction += step;
					}
				}
				if (visibleChainCount > 1)
					lineRenderer1.SetPosition(visibleChainCount + (visibleChainCount - 1) * lineDotCount, chains[visibleChainCount - 1].thisTransform.localPosition);
				if (!isCut && spider)
					lineRenderer1.SetPosition(visibleChainCount + (visibleChainCount - 1) * lineDotCount + 1, thisTransform.InverseTransformPoint(spider.thisTransform.position));
			}
			if (cutChainId > -1)
				for (int i = cutChainId; i < chainCount; i++)
					lineRenderer2.SetPosition(i - cutChainId, chains[i].thisTransform.localPosition);
		}
	}
	
	public override void Update() {
		if (isPause)
			return;
		if (enable) {
			if (shouldDestroy) {
				// Alpha falls linearly; with a destroyTime of 0.5, after 0.25 s it is 0.5. A
				// destroyTime of 0 ends the rope on the first frame.
				currentDestroyTime += Time.deltaTime;
				if (currentDestroyTime >= destroyTime) {
					RemoveAdvanceHingeJoint();
					SetPhysicalActive(false);
					SetVisible(false);
					inUse = false;
					// Returning skips the redraw of a rope that is now hidden and unused.
					return;
				} else {
					float alpha = 1 - currentDestroyTime / destroyTime;
					lineRenderer1.material.SetColor("_Color", new Color(1, 1, 1, alpha));
					lineRenderer2.material.SetColor("_Color", new Color(1, 1, 1, alpha));
				}
			}
			UpdateLineRenderer();
		}
	}
	
	public virtual void SetChainMass(float value) {
		// Negative values are ignored. The mass applies to this body and every pool link, and
		// ResetRope restores chainMass.
		if (value >= 0) {
			thisRigidbody.mass = value;
			for (int i = 0; i < totalChainCount; i++)
				chains[i].thisRigidbody.mass = value;
		}
	}
	
	public virtual void SetChainDrag(float value) {
		for (int i = 0; i < totalChainCount; i++)
			chains[i].thisRigidbody.drag = value;
	}
	
	public virtual ChainScript GetLastChain() {
		if (chainCount <= 0)
			return null;
		return chains[chainCount - 1];
	}
	
	public virtual ChainScript GetPenultimateChain() {
		if (chainCount <= 1)
			return null;
		return chains[chainCount - 2];
	}
	
	public virtual ChainScript GetChainById(int chainId) {
		// Ids are 1-based like ChainScript.id: 1 returns chains[0], while 0 or anything above
		// chainCount returns null.
		if (chainId <= 0 || chainId > chainCount)
			return null;
		return chains[chainId - 1];
	}
	
	public virtual void RemoveLastChain() {
		if (chainCount > 0) {
			// Deactivates and disconnects the last used link, then shrinks chainCount and the
			// vertex count by one.
			chains[chainCount - 1].SetPhysicalActive(false);
			chains[chainCount - 1].thisHingeJoint.connectedBody = null;
			OnChangeLength(chainCount - 1);
		}
	}
	
	public virtual void DestroyThroughTime(float hideTime) {
		shouldDestroy = true;
		destroyTime = hideTime;
		currentDestroyTime = 0.0f;
	}
}
