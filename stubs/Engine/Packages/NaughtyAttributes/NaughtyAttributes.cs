// Stand-in for NaughtyAttributes' inspector attributes: they only keep their arguments.
using System;

namespace NaughtyAttributes
{
    public enum EButtonEnableMode { Always, Editor, Playmode }
    public enum EConditionOperator { And, Or }
    public enum EInfoBoxType { Normal, Warning, Error }
    /// <summary>
    /// The library's EColor has more colours, such as Red, Yellow and White; this stub has only
    /// these five.
    /// </summary>
    public enum EColor { Blue, Gray, Green, Indigo, Orange }

    /// <summary>
    /// Every attribute here may go on any target and may be repeated, so uses compile that the
    /// library's narrower AttributeUsage rejects, such as a Button on a field.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class NaughtyAttribute : Attribute { }

    public abstract class ConditionAttributeBase : NaughtyAttribute
    {
        public string[] Conditions { get; }
        public EConditionOperator ConditionOperator { get; }
        public bool Inverted { get; }
        protected ConditionAttributeBase(bool inverted, EConditionOperator op, string[] conditions)
        {
            Inverted = inverted;
            ConditionOperator = op;
            Conditions = conditions;
        }
    }

    public class ShowIfAttribute : ConditionAttributeBase
    {
        public ShowIfAttribute(string condition) : base(false, EConditionOperator.And, new[] { condition }) { }
        public ShowIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(false, conditionOperator, conditions) { }
    }

    public class HideIfAttribute : ConditionAttributeBase
    {
        public HideIfAttribute(string condition) : base(true, EConditionOperator.And, new[] { condition }) { }
        public HideIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(true, conditionOperator, conditions) { }
    }

    /// <summary>
    /// The library's EnableIf also has a constructor taking an operator and several conditions,
    /// which this stub lacks.
    /// </summary>
    public class EnableIfAttribute : ConditionAttributeBase
    {
        public EnableIfAttribute(string condition) : base(false, EConditionOperator.And, new[] { condition }) { }
    }

    public class DisableIfAttribute : ConditionAttributeBase
    {
        public DisableIfAttribute(string condition) : base(true, EConditionOperator.And, new[] { condition }) { }
        public DisableIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(true, conditionOperator, conditions) { }
    }

    public class ButtonAttribute : NaughtyAttribute
    {
        public string Text { get; }
        public EButtonEnableMode SelectedEnableMode { get; }
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always)
        {
            Text = text;
            SelectedEnableMode = enabledMode;
        }
    }

    public class BoxGroupAttribute : NaughtyAttribute
    {
        public string Name { get; }
        public BoxGroupAttribute(string name = "") { Name = name; }
    }

    public class FoldoutAttribute : NaughtyAttribute
    {
        public string Name { get; }
        public FoldoutAttribute(string name) { Name = name; }
    }

    public class LabelAttribute : NaughtyAttribute
    {
        public string Label { get; }
        public LabelAttribute(string label) { Label = label; }
    }

    public class InfoBoxAttribute : NaughtyAttribute
    {
        public string Text { get; }
        public EInfoBoxType Type { get; }
        public InfoBoxAttribute(string text, EInfoBoxType type = EInfoBoxType.Normal)
        {
            Text = text;
            Type = type;
        }
    }

    public class HorizontalLineAttribute : NaughtyAttribute
    {
        public float Height { get; }
        public EColor Color { get; }
        public HorizontalLineAttribute(float height = 2f, EColor color = EColor.Gray)
        {
            Height = height;
            Color = color;
        }
    }

    public class ProgressBarAttribute : NaughtyAttribute
    {
        public string Name { get; }
        public float MaxValue { get; }
        public string MaxValueName { get; }
        public EColor Color { get; }
        public ProgressBarAttribute(string name, float maxValue, EColor color = EColor.Blue)
        {
            Name = name;
            MaxValue = maxValue;
            Color = color;
        }
        public ProgressBarAttribute(string name, string maxValueName, EColor color = EColor.Blue)
        {
            Name = name;
            MaxValueName = maxValueName;
            Color = color;
        }
        public ProgressBarAttribute(float maxValue, EColor color = EColor.Blue) : this("", maxValue, color) { }
    }

    public class MinMaxSliderAttribute : NaughtyAttribute
    {
        public float MinValue { get; }
        public float MaxValue { get; }
        public MinMaxSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }

    public class MinValueAttribute : NaughtyAttribute
    {
        public float MinValue { get; }
        public MinValueAttribute(float minValue) { MinValue = minValue; }
    }

    public class MaxValueAttribute : NaughtyAttribute
    {
        public float MaxValue { get; }
        public MaxValueAttribute(float maxValue) { MaxValue = maxValue; }
    }

    public class DropdownAttribute : NaughtyAttribute
    {
        public string ValuesName { get; }
        public DropdownAttribute(string valuesName) { ValuesName = valuesName; }
    }

    public class OnValueChangedAttribute : NaughtyAttribute
    {
        public string CallbackName { get; }
        public OnValueChangedAttribute(string callbackName) { CallbackName = callbackName; }
    }

    public class AnimatorParamAttribute : NaughtyAttribute
    {
        public string AnimatorName { get; }
        public AnimatorParamAttribute(string animatorName) { AnimatorName = animatorName; }
    }

    public class RequiredAttribute : NaughtyAttribute
    {
        public string Message { get; }
        public RequiredAttribute(string message = null) { Message = message; }
    }

    public class AllowNestingAttribute : NaughtyAttribute { }
    public class ReadOnlyAttribute : NaughtyAttribute { }
    public class ReorderableListAttribute : NaughtyAttribute { }
    public class ShowNativePropertyAttribute : NaughtyAttribute { }
    public class ShowNonSerializedFieldAttribute : NaughtyAttribute { }
    public class LayerAttribute : NaughtyAttribute { }
    public class TagAttribute : NaughtyAttribute { }
    public class SceneAttribute : NaughtyAttribute { }
}
