// Stand-in for UnityEngine.HingeJoint, JointMotor, JointSpring and JointLimits (see README).
namespace UnityEngine
{
	public struct JointMotor
	{
		public float targetVelocity;
	}

	public struct JointSpring
	{
	}

	public struct JointLimits
	{
		public float min;
		public float max;
	}

	/// <summary>Holds the hinge's settings; it does not drive the body.</summary>
	public class HingeJoint : Component
	{
		public bool useMotor;
		public bool useSpring;
		public JointMotor motor;
		public JointSpring spring;
		public JointLimits limits;
	}
}
