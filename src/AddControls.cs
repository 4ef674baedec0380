/*
 * Collects properties and the rules between them, naming each property by the control ID object
 * passed in, and hands both out as one PropertyCollection. The Add methods choose the property
 * type and range for each kind of control. The rule methods turn enable, disable and link requests
 * into ReadOnlyBoundToValueRule, LinkValuesBasedOnBooleanRule or SoftMutuallyBoundMinMaxRule
 * objects. Because this is a struct holding list references, copies of it add to the same lists.
 */
namespace UtensilsPDN
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Text;
	using PaintDotNet;
	using PaintDotNet.Effects;
	using PaintDotNet.PropertySystem;

	/// <summary>
	/// Creates the effect's properties, named by control ID, and the rules between them. Each property
	/// has the type that the matching GetControls method reads back.
	/// </summary>
	public struct AddControls
	{
		#region Constructor and member fields

		/// <summary>
		/// An AddControls made without the constructor has null lists, so any Add call on it throws
		/// NullReferenceException.
		/// </summary>
		private	List<Property>					props;
		private	List<PropertyCollectionRule>	propRules;

		public AddControls(PropertyBasedEffect pbEffect)
		{
			this.props = new List<Property>();
			this.propRules = new List<PropertyCollectionRule>();
		}

		// Every property and rule added so far.
		public PropertyCollection PropertyCollection
		{
			// Each read builds a new collection from the lists as they stand at that moment, so
			// properties and rules added afterwards are not in it.
			get { return new PropertyCollection(this.props, this.propRules); }
		}

		#endregion

		#region Add controls

		public void AddCheckBox(object name, bool defaultValue)
		{
			this.props.Add(new BooleanProperty(name, defaultValue));
		}

		public void AddIntegerSlider(object name, int defaultValue, int min, int max)
		{
			this.props.Add(new Int32Property(name, defaultValue, min, max));
		}

		/// <summary>
		/// This is the same property as an integer slider; the property itself does not record
		/// which control it is shown with.
		/// </summary>
		public void AddIncrementButton(object name, int defaultValue, int min, int max)
		{
			this.props.Add(new Int32Property(name, defaultValue, min, max));
		}

		public void AddDoubleSlider(object name, double defaultValue, double min, double max)
		{
			this.props.Add(new DoubleProperty(name, defaultValue, min, max));
		}

		public void AddAngleChooser(object name, double defaultValue)
		{
			this.props.Add(new DoubleProperty(name, defaultValue, -180, 180));
		}

		public void AddAngleChooser360(object name, double defaultValue)
		{
			this.props.Add(new DoubleProperty(name, defaultValue, 0, 360));
		}

		public void AddTextBox(object name, string defaultValue)
		{
			// Single-line text is limited to 255 characters and multi-line text to 32767.
			this.props.Add(new StringProperty(name, defaultValue, 255));
		}

		public void AddMultiLineTextBox(object name, string defaultValue)
		{
			this.props.Add(new StringProperty(name, defaultValue, 32767));
		}

		// The colour is kept as its opaque RGB integer, which GetColorWheel and ColorBgraMatchRule read.
		public void AddColorWheel(object name, ColorBgra defaultValue)
		{
			// The alpha is dropped: R 0xFF, G 0x10, B 0x20 at any alpha give 0xFF1020, which
			// always lies within 0 to 0xffffff.
			this.props.Add(new Int32Property(name, defaultValue.ToOpaqueInt32(), 0, 0xffffff));
		}

		// The choices are the integers 0 to count - 1; Configure mode names them.
		public void AddDropDownList(object name, int defaultValue, int count)
		{
			// The choices are boxed ints, so count 4 gives {0, 1, 2, 3}, and defaultValue serves
			// as an index into them and must lie in 0 to count - 1.
			var choices = new object[count];
			for (int k = 0; k < count; ++k)
				choices[k] = k;
			this.props.Add(new StaticListChoiceProperty(name, choices, defaultValue));
		}

		public void AddRadioButtonList(object name, int defaultValue, int count)
		{
			// A radio button list uses the same property as a drop-down list.
			this.AddDropDownList(name, defaultValue, count);
		}

		public void AddPanSlider(object name, Pair<double, double> defaultValue, Pair<double, double> min, Pair<double, double> max)
		{
			this.props.Add(new DoubleVectorProperty(name, defaultValue, min, max));
		}

		public void AddRollRotateControl(object name, Tuple<double, double, double> defaultValue)
		{
			this.props.Add(new DoubleVector3Property(name, defaultValue,
				Tuple.Create(-180.0, -180.0, 0.0), Tuple.Create(180.0, 180.0, 90.0)));
		}

		// The choices are the blend modes; the default is the mode whose composition op has the
		// default op's type.
		public void AddBinaryPixelOpChooser(object name, BinaryPixelOp defaultValue)
		{
			var defaultMode = LayerBlendMode.Normal;
			// Every mode is checked and the last match wins; if no mode's op has the default's
			// type, Normal stays. For example, a Multiply op from CreateCompositionOp selects
			// Multiply. The property stores the mode, not the op.
			foreach (LayerBlendMode mode in Enum.GetValues(typeof(LayerBlendMode)))
			{
				if (LayerBlendModeUtil.CreateCompositionOp(mode, 255).GetType() == defaultValue.GetType())
					defaultMode = mode;
			}
			this.props.Add(StaticListChoiceProperty.CreateForEnum(name, defaultMode));
		}

		// The choices are the installed font families; the default is the family of the default's
		// name, or the first family when that one is not installed.
		public void AddFontChooser(object name, FontFamily defaultValue)
		{
			FontFamily[] families;
			using (InstalledFontCollection fonts = new InstalledFontCollection())
			{
				families = fonts.Families;
			}
			// A name that is not installed gives index -1, which Math.Max turns into 0, the first
			// family.
			int defaultIndex = Array.FindIndex(families, family => family.Name == defaultValue.Name);
			this.props.Add(new StaticListChoiceProperty(name, families, Math.Max(0, defaultIndex)));
		}

		#endregion

		#region Rules between controls

		// The target is read-only while the source holds one of the values, or, with inverse, while it
		// holds none of them.
		private void AddReadOnlyRule(object source, object target, IEnumerable values, bool inverse)
		{
			// The rule takes the target before the source. The values are matched against the
			// source's value with object equality, so an int array only matches int values.
			this.propRules.Add(new ReadOnlyBoundToValueRule(target, source, values, inverse));
		}

		public void DisableControlOnBoolValues(object source, object target, bool[] values)
		{
			// With inverse false the target is read-only while the source holds any of the values.
			this.AddReadOnlyRule(source, target, values, false);
		}

		public void EnableControlOnBoolValues(object source, object target, bool[] values)
		{
			// With inverse true the target is read-only while the source holds none of them: for
			// {true} an unchecked box, holding false, makes the target read-only.
			this.AddReadOnlyRule(source, target, values, true);
		}

		public void DisableControlOnIntValues(object source, object target, int[] values)
		{
			this.AddReadOnlyRule(source, target, values, false);
		}

		public void EnableControlOnIntValues(object source, object target, int[] values)
		{
			this.AddReadOnlyRule(source, target, values, true);
		}

		// List values are the integer choices.
		public void DisableControlOnListValues(object source, object target, int[] values)
		{
			this.AddReadOnlyRule(source, target, values, false);
		}

		public void EnableControlOnListValues(object source, object target, int[] values)
		{
			this.AddReadOnlyRule(source, target, values, true);
		}

		public void DisableControlOnDoubleValues(object source, object target, double[] values)
		{
			this.AddReadOnlyRule(source, target, values, false);
		}

		public void EnableControlOnDoubleValues(object source, object target, double[] values)
		{
			this.AddReadOnlyRule(source, target, values, true);
		}

		public void DisableControlOnDoubleVectorValues(object source, object target, Pair<double, double>[] values)
		{
			this.AddReadOnlyRule(source, target, values, false);
		}

		public void EnableControlOnDoubleVectorValues(object source, object target, Pair<double, double>[] values)
		{
			this.AddReadOnlyRule(source, target, values, true);
		}

		public void DisableControlOnDoubleVector3Values(object source, object target, Tuple<double, double, double>[] values)
		{
			this.AddReadOnlyRule(source, target, values, false);
		}

		public void EnableControlOnDoubleVector3Values(object source, object target, Tuple<double, double, double>[] values)
		{
			this.AddReadOnlyRule(source, target, values, true);
		}

		public void DisableControlIfCheckBoxChecked(object checkbox, object control)
		{
			// The control is read-only while the box is checked.
			this.DisableControlOnBoolValues(checkbox, control, new[] { true });
		}

		public void EnableControlIfCheckBoxChecked(object checkbox, object control)
		{
			this.EnableControlOnBoolValues(checkbox, control, new[] { true });
		}

		public void LinkIntControlsIfCheckBoxChecked(object checkbox, object[] controls)
		{
			// With inverse false the controls share one value while the box is checked; the
			// NotChecked version below links them while it is unchecked.
			this.propRules.Add(new LinkValuesBasedOnBooleanRule(controls, checkbox, false));
		}

		public void LinkIntControlsIfCheckBoxNotChecked(object checkbox, object[] controls)
		{
			this.propRules.Add(new LinkValuesBasedOnBooleanRule(controls, checkbox, true));
		}

		public void LinkDoubleControlsIfCheckBoxChecked(object checkbox, object[] controls)
		{
			// The double versions add the same rule, which copies values as objects whatever their
			// type.
			this.LinkIntControlsIfCheckBoxChecked(checkbox, controls);
		}

		public void LinkDoubleControlsIfCheckBoxNotChecked(object checkbox, object[] controls)
		{
			this.LinkIntControlsIfCheckBoxNotChecked(checkbox, controls);
		}

		public void LinkIntMinMaxControls(object minControl, object maxControl)
		{
			// A min raised above the max pulls the max up to it, and a max lowered below the min
			// pushes the min down to it, instead of either change being refused.
			this.propRules.Add(new SoftMutuallyBoundMinMaxRule(minControl, maxControl));
		}

		public void LinkDoubleMinMaxControls(object minControl, object maxControl)
		{
			// The same rule serves doubles, since it compares the two values through IComparable.
			this.LinkIntMinMaxControls(minControl, maxControl);
		}

		#endregion

		#region Support functions

		// Control IDs as property names.
		public object[] IntArrayToObjectArray(int[] intArray)
		{
			// Each ID is boxed so that ID arrays fit the object[] parameters of the link methods:
			// {3, 4} becomes {3, 4} as objects, and an empty array gives an empty one.
			var objectArray = new object[intArray.Length];
			for (int i = 0; i < intArray.Length; ++i)
				objectArray[i] = intArray[i];
			return objectArray;
		}

		#endregion
	}
}
