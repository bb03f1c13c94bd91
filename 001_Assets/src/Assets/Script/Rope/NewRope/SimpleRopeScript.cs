using UnityEngine;

[System.Serializable]

public class SimpleRopeScript : PhysicalObject2DScript
{
	//===============
	//PUBLIC VARIABLES
	//===============
	public float chainWidth;								//Width of each Chain in Local (Screen2D) Size
	public float chainHeight;								//Height of each Chain in Local (Screen2D) Size
	public float jointDistance;								//Distance between two Chain Join

	public float ropeLength;								//Length of the Rope in Local (Screen2D) Size

	public float chainMass;									//Basic mass for each Rope Unit
	public float segmentLength;								//Size of each Chain (Length) in Local (Screen2D) Size
	public float worldSegmentLength;						//Size of each Chain (Length) in World Size

	public int chainCount;									//Number of Chain in this Rope
	
	public HingeJoint thisHingeJoint;						//Hinge Joint that used to join this object to its parent

	//===============
	//PRIVATE VARIABLES
	//===============
	private LineRenderer lineRenderer;		//LineRenderer Component, used to represent a Rope
	private ChainScript[] chains;			//Chain Element that composited of this Rope

	//===============
	//TIME SEQUENCE
	//===============	
	/// <summary>
	/// Set up the chain properties, the hinge joint and the line renderer of this rope
	/// </summary>
	public override void Awake() 
	{
		base.Awake ();

		chainWidth = 10;				//Set this object's Chain Width to 10
		chainHeight = 3;				//Set this object's Chain Height to 3
		chainMass = 0.0005f;			//Set the basic mass of this object to 0.0005
		jointDistance = 0;				//Set the joint length to 0
		UpdateSegmentLength();			//Call to update the current segmentLength (Chain Length) of this object according 
		
		//===================
		SetAnchorPoint(0.5f, 0.5f);		//Set the anchor to 0.5, 0.5
		//===================
		
		thisRigidbody.mass = chainMass;														//Set the mass of this rope to the chain mass
		thisHingeJoint = this.gameObject.AddComponent(typeof(HingeJoint)) as HingeJoint;	//Plugin the HingeJoint component
		thisHingeJoint.axis = Vector3.forward;												//Set the local joint axis to the ForwardAxis
		
		lineRenderer = AddObjectWithComponent(typeof(LineRenderer)) as LineRenderer;		//Add a Line Render to represent linkage of a rope
		lineRenderer.useWorldSpace = false;													//Use local space for the line positions
		
		lineRenderer.SetWidth(0.05f, 0.05f);												//Set the width of the line of all chains
		lineRenderer.material = new Material(Shader.Find("SimpleAlpha"));					//Set the Shader of this line renderer
		lineRenderer.material.mainTexture = textureFactory.FindOrCreateTexture("tissue", "Texture/Game/");	//Set the Texture of this line renderer

		//===================
		SetLayer(8);		//Set the Layer of this Object
		//===================
	}
	
	/// <summary>
	/// Set this object and its line visible or not
	/// </summary>
	public override void SetObjectVisible(bool value)
	{
		base.SetObjectVisible(value);					//Set this object visible or not
		lineRenderer.enabled = value;					//Set the lineRenderer visible mode and quit
	}

	//===============
	//PUBLIC FUNCTION
	//===============
	/// <summary>
	/// Update the current length of chain by the chainWidth + twice the jointDistance
	/// </summary>
	public virtual void UpdateSegmentLength()
	{
		segmentLength = chainWidth + (jointDistance * 2);				//Setup chain length
		worldSegmentLength = Screen2D.OriginScreenToWorld(segmentLength);	//Setup world chain length (see Screen2D.cs)
	}
	
	/// <summary>
	/// Store the new chain count and resize the line renderer accordingly
	/// </summary>	
	public virtual void OnChangeLength(int newChainCount)
	{
		chainCount = newChainCount;						//Backup the Chain Count
		if (newChainCount > 0) 
			lineRenderer.SetVertexCount(chainCount + 1);//Set the render vertex to chain count, plus 1 for the root
		else
			lineRenderer.SetVertexCount(0);				//No Chain, No Render, as simple as that
	}
	
	/// <summary>
	/// Set up and prepare the Chains[] in the chainObjects
	/// </summary>
	public virtual void SetRopeLength(float value)
	{
		ropeLength = value;										//Backup the rope length
		chainCount = (int)Mathf.Max(1, ropeLength / segmentLength); //Compute the amount of chain required to composite each part of a rope
		
		chains = new ChainScript[chainCount];					//Composite a chain
		for (int i = 0; i < chainCount; i++)					//Loop until all chain is done
		{
			chains[i] = AddObjectWithScript(typeof(ChainScript), false) as ChainScript;			//Create a new chain object
			chains[i].SetContentSize2D(chainWidth, chainHeight);//Set all Chain to Chain Scale
			chains[i].SetObjectPhysicalActive(false);			//Set the physical state initially
			chains[i].thisRigidbody.mass = chainMass;					//Set the mass of all chain to chain mass
			chains[i].thisRigidbody.drag = 1;					//Set the air drag of the object
			chains[i].thisRigidbody.angularDrag = 0	;			//Disallow any air drag to rotation
			chains[i].SetZOrder(byte.MaxValue);					//Make sure the anchor item appears on the top
		}

		OnChangeLength(chainCount);								//Take count of chain count
	}
	
	/// <summary>
	/// Override this function diffrently according to the situation
	/// </summary>
	public override void SetPhysicalActive(bool value)
	{
		SetObjectPhysicalActive(value);							//Set the physical state of this object to the value
		for (int i = 0; i < chainCount; i++) 					//For every chain in this object
			chains[i].SetObjectPhysicalActive(value);			//Set every chain phyiscal state to the value
	}
	
	/// <summary>
	/// Use for locate the position and rotation of the swing by worldStart refers to the anchored location
	/// </summary>
	/// <param name='worldStart'>
	/// Root (World Point) location, refers to the swing anchor
	/// </param>
	///	<param name='worldFinish'>
	///	Tail (World Point) location, refers to the end of the swing
	/// </param>
	public virtual void LocateRope(Vector2 worldStart, Vector2 worldFinish)
	{
		Vector2 start = worldStart;										//Take the worldStart, where the swing ancho is
		Vector2 onelength =  ((worldFinish - worldStart).normalized) * (worldSegmentLength * 0.5f);		//Take half a segment along the direction of this swing

		float setupLength = Screen2D.OriginWorldToScreen(Vector2.Distance(worldStart, worldFinish));		//take the setup length of the swing

		SetRopeLength(setupLength);						//Call to SetupRopeLength to re-compute the chains of this swing
		
		SetWorldPosition2D(start.x, start.y);				//Set this swing to the location of worldStart
		thisTransform.rotation = Quaternion.identity;	//Set the local rotation of this swing to zero degree
		thisHingeJoint.anchor = Vector3.zero;			//Set the hinge anchor to zero
		
		float angle = Mathf.Atan2(onelength.y, onelength.x) * Mathf.Rad2Deg;	//Compute the rotation angle of the chains
		start -= onelength;												//Change the localtion of start point to start - current_unit
		
		for (int i = 0; i < chainCount; i++) {				//For every Chain Unit in this swing
			chains[i].SetWorldPosition2D(start.x + (onelength.x * 2), start.y + (onelength.y * 2));	//Set the chain world location to start + two units
			chains[i].SetRotation2D(angle);					//Set the rotation angle of the chain to the computed angle
			chains[i].SetWorldAnchorPoint(start + onelength);	//Set the achor point of this chain to start + unit;
			if (i > 0)															//If not the root of this swing
				chains[i].thisHingeJoint.connectedBody = chains[i-1].thisRigidbody;	//Set the connectedBody of this chain to the previous one
			start += (onelength * 2);							//Change the location of the start to the start + two units ahead
		}
		chains[0].thisHingeJoint.connectedBody = thisRigidbody;//Plugin the hinge joint of the first chain to the root
	}

	/// <summary>
	/// It is called every frame to update the line positions along the chains
	/// </summary>	
	public override void Update()
	{
		if (chainCount > 0) {									//If it does has a few (some) chains
			lineRenderer.SetPosition(0, Vector3.zero);			//Zero the 1st (0'th) position
			for (int i = 0; i < chainCount; i++)				//Loop until chain reach the total links
				lineRenderer.SetPosition(i+1, chains[i].thisTransform.localPosition);	//Setup each set of vertex line
		}
	}
	
	/// <summary>
	/// Get the very last chain unit, if the chain is not exist, return null
	/// </summary>
	/// <returns>
	/// The very last chain unit, or null
	/// </returns>
	public virtual ChainScript GetLastChain()
	{
		return (chainCount > 0) ? chains[chainCount - 1] : null;	//return the chain
	}
}
