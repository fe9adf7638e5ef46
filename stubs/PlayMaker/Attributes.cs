// Stand-in for PlayMaker's editor attributes in HutongGames.PlayMaker (see README). They only
// describe actions and their fields for the editor; nothing here reads them.
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory
	{
		Animation,
		Audio
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}

		public ActionCategoryAttribute(ActionCategory category)
		{
			Category = category.ToString();
		}

		public string Category { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	public enum UIHint
	{
		TextArea,
		Animation
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}

		public UIHint Hint { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public float MinValue { get; private set; }

		public float MaxValue { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CompoundArrayAttribute : Attribute
	{
		public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName)
		{
			Name = name;
			FirstArrayName = firstArrayName;
			SecondArrayName = secondArrayName;
		}

		public string Name { get; private set; }

		public string FirstArrayName { get; private set; }

		public string SecondArrayName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}
}
