/*
 * Lets the player drag a ragdoll puppet by a hand or foot with the mouse or a touch. A press
 * becomes a grab only once it has been held for MaxTouchTime and has moved far enough, and a
 * raycast on the Puppet layer must then hit one of four named limb colliders. A grab unpins the
 * puppet and joins the limb's rigidbody to the joint on MoveTarget. Each held frame eases
 * MoveTarget toward the pointer, and the joint pulls the limb along. While guideControl is in
 * guide mode, only the limb whose index matches GuideStep can be grabbed.
 */
using RootMotion.Dynamics;
using UnityEngine;

public class DragPlayer : MonoBehaviour
{
	public PandaControl guideControl;

	public PlayerAniController PlayerAni;

	private bool grabbed;

	private Collider c;

	/// <summary>
	/// Seconds the button has been held since the last press; each press resets it.
	/// </summary>
	private float TouchTime;

	public float MaxTouchTime = 0.05f;

	private Vector3 TouchBegin;

	private bool IsBeginDrag;

	private GameObject RayObj;

	public Transform MoveTarget;

	private ConfigurableJoint joint;

	private Vector3 screenSpace;

	private Vector3 offset;

	private JointBreakBroadcaster jointBroadcaster;

	private BehaviourPuppet otherPuppet;

	/// <summary>
	/// startZ and startY hold MoveTarget's z and y from the first frame it is above 2.5 during a
	/// grab; 0 marks them as not yet captured, and each new grab resets them.
	/// </summary>
	private float startZ;

	private float startY;

	private float addY;

	public float MinX;

	public float MaxX;

	public float MinY;

	public float MaxY;

	public float MinZ;

	public float MaxZ;

	public Vector3 SetParticlePos;

	private void Start()
	{
		this.joint = this.MoveTarget.GetComponent<ConfigurableJoint>();
	}

	private void Update()
	{
		if (this.guideControl.MoveToStand)
		{
			return;
		}
		if (this.grabbed)
		{
			if (Input.GetMouseButton(0))
			{
				// The stored screen depth keeps the pointer on the plane MoveTarget was on when
				// grabbed, and offset stops the limb from jumping to the pointer's exact point.
				Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.screenSpace.z);
				Vector3 pos = Camera.main.ScreenToWorldPoint(position) + this.offset;
				// Above 2.5, vertical pointer motion drives depth instead of height: with startY 3
				// and the pointer at 3.5, addY is 0.5 and z becomes startZ + 2, while y stays put.
				if (this.MoveTarget.position.y > 2.5f)
				{
					if (this.startZ == 0f)
					{
						this.startZ = this.MoveTarget.position.z;
					}
					if (this.startY == 0f)
					{
						this.startY = this.MoveTarget.position.y;
					}
					this.addY = pos.y - this.startY;
					pos.y = this.MoveTarget.position.y;
					pos.z = this.startZ + this.addY * 4f;
					pos = this.GetLimitPos(pos);
					// Easing by deltaTime closes only part of the gap each frame, about 1.7% at 60
					// frames per second.
					this.MoveTarget.position = Vector3.Lerp(this.MoveTarget.position, pos, Time.deltaTime * 1f);
				}
				else
				{
					// Near the ground the target is not pulled further down; below 0.5 it is eased
					// back up to 0.5 instead.
					if (this.MoveTarget.position.y < 0.8f && pos.y < this.MoveTarget.position.y)
					{
						if (this.MoveTarget.position.y < 0.5f)
						{
							pos = this.MoveTarget.position;
							pos.y = 0.5f;
							pos = this.GetLimitPos(pos);
							this.MoveTarget.position = Vector3.Lerp(this.MoveTarget.position, pos, Time.deltaTime * 2f);
						}
						return;
					}
					// In this band the limb follows the pointer in x and y while its depth stays
					// fixed.
					pos.z = this.MoveTarget.position.z;
					pos = this.GetLimitPos(pos);
					this.MoveTarget.position = Vector3.Lerp(this.MoveTarget.position, pos, Time.deltaTime * 2f);
				}
			}
			else
			{
				// On release, solver iterations drop back from 20, the joint lets go and the
				// puppet may stand; GetUp runs one second later unless a limb is grabbed
				// again first.
				this.jointBroadcaster.puppetMaster.solverIterationCount = 2;
				this.joint.connectedBody = null;
				this.otherPuppet.canGetUp = true;
				this.grabbed = false;
				base.Invoke("GetUp", 1f);
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				this.IsBeginDrag = this.BeginDrag();
				this.TouchBegin = Input.mousePosition;
				this.TouchTime = 0f;
			}
			if (Input.GetMouseButtonUp(0))
			{
				this.grabbed = false;
			}
			if (Input.GetMouseButton(0))
			{
				this.TouchTime += Time.deltaTime;
				// A press held for less than MaxTouchTime, or one that moves no more than 1/96 of
				// the screen width (20 pixels on a 1920-wide screen), never starts a grab.
				if (this.TouchTime < this.MaxTouchTime)
				{
					return;
				}
				float distance = Vector2.Distance(Input.mousePosition, this.TouchBegin);
				float threshold = 0.010416667f * Screen.width;
				if (distance > threshold)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit raycastHit;
					if (Physics.Raycast(ray, out raycastHit, 100f, 1 << LayerMask.NameToLayer("Puppet")))
					{
						this.RayObj = raycastHit.collider.gameObject;
						// Only the four limb colliders map to an index from 0 to 3; in guide mode
						// that index must equal GuideStep, and any other hit is ignored.
						int limbIndex = -1;
						if (this.RayObj.name == "Bip001 L Hand")
						{
							limbIndex = 0;
						}
						else if (this.RayObj.name == "Bip001 R Hand")
						{
							limbIndex = 1;
						}
						else if (this.RayObj.name == "Bip001 L Foot")
						{
							limbIndex = 2;
						}
						else if (this.RayObj.name == "Bip001 R Foot")
						{
							limbIndex = 3;
						}
						if (limbIndex == -1)
						{
							return;
						}
						if (this.guideControl.IsGuide)
						{
							if (limbIndex == this.guideControl.GuideStep)
							{
								this.guideControl.StartDrag();
							}
							else
							{
								return;
							}
						}
						this.MoveTarget.position = this.RayObj.transform.position;
						MuscleCollisionBroadcaster broadcaster = this.RayObj.GetComponent<MuscleCollisionBroadcaster>();
						// Every BehaviourPuppet on the hit limb's puppet is unpinned and kept from
						// getting up while the limb is held.
						foreach (BehaviourBase behaviour in broadcaster.puppetMaster.behaviours)
						{
							if (behaviour is BehaviourPuppet)
							{
								this.otherPuppet = (BehaviourPuppet)behaviour;
								this.otherPuppet.SetState(BehaviourPuppet.State.Unpinned);
								this.otherPuppet.canGetUp = false;
							}
						}
						this.joint.connectedBody = raycastHit.rigidbody;
						this.joint.anchor = Vector3.zero;
						this.jointBroadcaster = this.RayObj.GetComponent<JointBreakBroadcaster>();
						this.jointBroadcaster.puppetMaster.mappingWeight = 1f;
						this.jointBroadcaster.puppetMaster.solverIterationCount = 20;
						// This stops a GetUp still pending from an earlier release, so a quick
						// regrab keeps the puppet down.
						base.CancelInvoke("GetUp");
						this.grabbed = true;
						this.screenSpace = Camera.main.WorldToScreenPoint(this.MoveTarget.position);
						this.offset = this.MoveTarget.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.screenSpace.z));
						this.startZ = 0f;
						this.startY = 0f;
						this.PlayerAni.StartDrag();
					}
				}
			}
		}
	}

	/// <summary>
	/// Reports whether the press landed on one of the four limb colliders, using the same raycast
	/// and names as the grab check in Update.
	/// </summary>
	private bool BeginDrag()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit, 100f, 1 << LayerMask.NameToLayer("Puppet")))
		{
			this.RayObj = raycastHit.collider.gameObject;
			int limbIndex = -1;
			if (this.RayObj.name == "Bip001 L Hand")
			{
				limbIndex = 0;
			}
			else if (this.RayObj.name == "Bip001 R Hand")
			{
				limbIndex = 1;
			}
			else if (this.RayObj.name == "Bip001 L Foot")
			{
				limbIndex = 2;
			}
			else if (this.RayObj.name == "Bip001 R Foot")
			{
				limbIndex = 3;
			}
			if (limbIndex == -1)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs one second after release: it sets the mapping weight back to 0 and tells the guide and
	/// animation controllers that the drag has ended.
	/// </summary>
	private void GetUp()
	{
		this.jointBroadcaster.puppetMaster.mappingWeight = 0f;
		if (this.guideControl.IsGuide)
		{
			this.guideControl.EndDrag();
		}
		this.PlayerAni.EndDrag();
	}

	/// <summary>
	/// Clamps x and z into their Min/Max ranges; y passes through unchanged, so height is limited
	/// only by the checks in Update.
	/// </summary>
	private Vector3 GetLimitPos(Vector3 pos)
	{
		pos.z = ((pos.z >= this.MinZ) ? pos.z : this.MinZ);
		pos.z = ((pos.z <= this.MaxZ) ? pos.z : this.MaxZ);
		pos.x = ((pos.x >= this.MinX) ? pos.x : this.MinX);
		pos.x = ((pos.x <= this.MaxX) ? pos.x : this.MaxX);
		return pos;
	}
}
