// Stand-in for PuppetMaster (RootMotion.Dynamics), a physics ragdoll that is not rebuilt: it holds
// the settings and states the game sets. Not PuppetMaster.
using UnityEngine;

namespace RootMotion.Dynamics
{
	public class PuppetMaster : MonoBehaviour
	{
		public BehaviourBase[] behaviours = new BehaviourBase[0];
		public float mappingWeight = 1f;
		public int solverIterationCount = 6;
	}

	public abstract class BehaviourBase : MonoBehaviour { }

	public class BehaviourPuppet : BehaviourBase
	{
		public enum State { Puppet, Unpinned, GetUp }

		public State state;
		public bool canGetUp = true;

		public void SetState(State newState) { state = newState; }
	}

	public class MuscleCollisionBroadcaster : MonoBehaviour
	{
		public PuppetMaster puppetMaster;
	}

	public class JointBreakBroadcaster : MonoBehaviour
	{
		public PuppetMaster puppetMaster;
	}
}
