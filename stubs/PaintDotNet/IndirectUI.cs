// Stand-in for the host's (Paint.NET's) dialog layout API, which cannot be had here: it keeps what is
// set on each control so that it can be read back, and draws no dialog.
namespace PaintDotNet.IndirectUI
{
	using System.Collections.Generic;
	using PaintDotNet.PropertySystem;

	public enum ControlInfoPropertyNames
	{
		DisplayName, Description, DecimalPlaces, SliderSmallChange, SliderLargeChange, UpDownIncrement,
		SliderSmallChangeX, SliderLargeChangeX, UpDownIncrementX, SliderSmallChangeY, SliderLargeChangeY,
		UpDownIncrementY, SliderSmallChangeZ, SliderLargeChangeZ, UpDownIncrementZ, UseExponentialScale,
		RangeWraps, ControlStyle, ControlColors, StaticImageUnderlay, ButtonText, Multiline,
		WindowTitle, WindowHelpContentType, WindowHelpContent,
	}

	public enum PropertyControlType
	{
		CheckBox, Slider, TextBox, DropDown, RadioButton, IncrementButton, ColorWheel, AngleChooser,
		PanAndSlider, RollBallAndSliders,
	}

	public enum SliderControlStyle { Hue, HueCentered, SaturationHue }

	public enum WindowHelpContentType { None, CustomViaCallback }

	/// <summary>
	/// One property's control: its type, its settings, and the names shown for list values.
	/// </summary>
	public sealed class PropertyControlInfo
	{
		public PropertyControlType ControlType { get; set; }
		public Dictionary<ControlInfoPropertyNames, object> ControlProperties { get; } = new Dictionary<ControlInfoPropertyNames, object>();
		public Dictionary<object, string> ValueDisplayNames { get; } = new Dictionary<object, string>();

		public void SetValueDisplayName(object value, string displayName) { ValueDisplayNames[value] = displayName; }
	}

	/// <summary>
	/// The dialog's layout: a control for each property, by the property's name.
	/// </summary>
	public sealed class ControlInfo
	{
		readonly Dictionary<string, PropertyControlInfo> controls = new Dictionary<string, PropertyControlInfo>();

		internal ControlInfo(IEnumerable<Property> props)
		{
			foreach (var p in props)
				controls[p.Name.ToString()] = new PropertyControlInfo { ControlType = DefaultControlType(p) };
		}

		static PropertyControlType DefaultControlType(Property p)
		{
			return p is BooleanProperty ? PropertyControlType.CheckBox
				: p is StringProperty ? PropertyControlType.TextBox
				: p is StaticListChoiceProperty ? PropertyControlType.DropDown
				: p is DoubleVectorProperty ? PropertyControlType.PanAndSlider
				: p is DoubleVector3Property ? PropertyControlType.RollBallAndSliders
				: PropertyControlType.Slider;
		}

		public PropertyControlInfo FindControlForPropertyName(object propertyName) { return controls[propertyName.ToString()]; }

		public void SetPropertyControlType(object propertyName, PropertyControlType controlType)
		{
			FindControlForPropertyName(propertyName).ControlType = controlType;
		}

		public void SetPropertyControlValue(object propertyName, ControlInfoPropertyNames controlPropertyName, object value)
		{
			FindControlForPropertyName(propertyName).ControlProperties[controlPropertyName] = value;
		}
	}
}
