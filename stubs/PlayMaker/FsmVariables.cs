// Stand-in for PlayMaker's variable types in HutongGames.PlayMaker (see README): FsmFloat,
// FsmString, FsmBool (a value with an implicit conversion from the plain value), FsmEvent
// and FsmOwnerDefault.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmFloat
	{
		public float Value { get; set; }

		public static implicit operator FsmFloat(float value)
		{
			return new FsmFloat { Value = value };
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}

	public class FsmString
	{
		public string Value { get; set; }

		public FsmString()
		{
			Value = "";
		}

		public static implicit operator FsmString(string value)
		{
			return new FsmString { Value = value };
		}

		public override string ToString()
		{
			return Value;
		}
	}

	public class FsmBool
	{
		public bool Value { get; set; }

		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}

	/// <summary>An event, sent to an Fsm by its name.</summary>
	public class FsmEvent
	{
		public FsmEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}

	public enum OwnerOption
	{
		UseOwner,
		SpecifyGameObject
	}

	/// <summary>A GameObject that is the FSM's owner unless another one is specified; see Fsm.GetOwnerDefaultTarget.</summary>
	public class FsmOwnerDefault
	{
		public OwnerOption OwnerOption { get; set; }

		public GameObject GameObject { get; set; }
	}
}
