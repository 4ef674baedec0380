/*
 * Drives ProcessControls, AddControls and ConfigureControls directly, with no effect dialog. Each
 * ProcessControls call declares a control bound to a variable by ref and returns its ID in order,
 * starting at 0. Rules are attached afterwards and are checked through ReadOnly on the built
 * PropertyCollection. In Get mode the same calls are replayed in the same order, and each one
 * writes the chosen value back into its variable.
 */
namespace UtensilsPDN.Tests
{
	using System;
	using System.Drawing;
	using System.Linq;
	using PaintDotNet;
	using PaintDotNet.Effects;
	using PaintDotNet.IndirectUI;
	using PaintDotNet.PropertySystem;
	using Xunit;

	/// <summary>
	/// The branches that the effect rests on: every match rule, the check-box rules, Get mode for every
	/// kind of control, and the Configure settings that last or apply once.
	/// </summary>
	public class ProcessControlsTests
	{
		[Fact]
		public void MatchRulesOfEveryTypeDisableOrEnableTheirTargets()
		{
			var pc = new ProcessControls(EffectTests.NewEffect());
			bool check = false;
			int number = 0, choice = 0, target = 0;
			double real = 0;
			var colour = ColorBgra.Black;
			var pan = new Pair<double, double>(0, 0);
			var roll = Tuple.Create(0.0, 0.0, 0.0);
			// The seven source controls take IDs 0 to 6, in the same order as the values in the
			// matches array below.
			var rules = new[]
			{
				pc.BooleanMatchRule(pc.CheckBox("", ref check), true),
				pc.IntegerMatchRule(pc.IntegerSlider("", ref number, 0, 9), 3, 4),
				pc.ListValueMatchRule(pc.DropDownList("", ref choice, "a", "b"), 1),
				pc.DoubleMatchRule(pc.DoubleSlider("", ref real, 0, 9), 2.5),
				pc.ColorBgraMatchRule(pc.ColorWheel("", ref colour), ColorBgra.FromBgra(0, 0, 255, 128)),
				pc.DoubleVectorMatchRule(pc.PanSliderStandardBounds("", ref pan), new Pair<double, double>(0.5, 0.5)),
				pc.DoubleVector3MatchRule(pc.RollRotateControl("", ref roll), Tuple.Create(1.0, 2.0, 3.0)),
			};
			foreach (var rule in rules)
			{
				// Each rule gets a pair of targets: the one it disables has ID 7+2k and the one it
				// enables has ID 8+2k.
				pc.DisableControlsIfMatch(rule, pc.IntegerSlider("", ref target, 0, 9));
				pc.EnableControlsIfMatch(rule, pc.IntegerSlider("", ref target, 0, 9));
			}
			var props = pc.PropertyCollection;

			// These values make each rule match. For the colour wheel, 0xff0000 is the packed RGB
			// form of the rule's red colour, whose alpha of 128 the integer property does not
			// hold.
			var matches = new object[] { true, 4, 1, 2.5, 0xff0000, new Pair<double, double>(0.5, 0.5), Tuple.Create(1.0, 2.0, 3.0) };
			for (int k = 0; k < matches.Length; k++)
			{
				Property disabled = props[rules.Length + 2 * k], enabled = props[rules.Length + 2 * k + 1];
				// Before a match, the disable target is editable and the enable target is locked.
				// Setting the source to its matching value swaps both.
				Assert.Equal(new[] { false, true }, new[] { disabled.ReadOnly, enabled.ReadOnly });
				props[k].Value = matches[k];
				Assert.Equal(new[] { true, false }, new[] { disabled.ReadOnly, enabled.ReadOnly });
			}
		}

		[Fact]
		public void CheckBoxRulesFollowTheCheckBox()
		{
			var pc = new ProcessControls(EffectTests.NewEffect());
			bool check = false;
			double real = 0;
			int box = pc.CheckBox("", ref check);
			// RangeToArray includes both ends. Starting at NextControlID gives the IDs the next
			// three sliders will receive: 1, 2 and 3.
			int[] ids = pc.RangeToArray(pc.NextControlID, pc.NextControlID + 2);
			foreach (var id in ids)
				pc.DoubleSlider("", ref real, 0, 9);
			pc.DisableControlsIfCheckBoxChecked(box, ids[0]);
			pc.LinkDoubleControlsIfCheckBoxNotChecked(box, ids[1], ids[2]);
			var props = pc.PropertyCollection;

			Assert.Equal(new[] { 1, 2, 3 }, ids);
			// A reversed range yields null instead of an empty array.
			Assert.Null(pc.RangeToArray(2, 1));
			props[2].Value = 5.0;
			Assert.Equal(5.0, props[3].Value);
			Assert.False(props[1].ReadOnly);
			props[0].Value = true;
			Assert.True(props[1].ReadOnly);
			props[2].Value = 7.0;
			// After checking the box, the link between sliders 2 and 3 is off, so 3 keeps its
			// earlier 5.
			Assert.Equal(5.0, props[3].Value);
		}

		class AllKinds
		{
			public bool Check;
			public int Number, Choice, Radio, Count;
			public double Real, Angle, Angle360;
			public string Text = string.Empty, Lines = string.Empty;
			public ColorBgra Colour;
			public Pair<double, double> Pan;
			public Tuple<double, double, double> Roll = Tuple.Create(0.0, 0.0, 0.0);
			public BinaryPixelOp Op = LayerBlendModeUtil.CreateCompositionOp(LayerBlendMode.Normal, 255);
			public FontFamily Font = new FontFamily("DejaVu Sans");

			/// <summary>
			/// Called twice with the same pc: first it builds the properties, then in Get mode it
			/// fills the fields. The call order must stay the same both times, because IDs are
			/// given out by position.
			/// </summary>
			public void Declare(ref ProcessControls pc)
			{
				pc.CheckBox("", ref Check);
				pc.IntegerSlider("", ref Number, 0, 9);
				pc.DropDownList("", ref Choice, "a", "b");
				pc.RadioButtonList("", ref Radio, "a", "b", "c");
				pc.IncrementButtonFullCount("", ref Count);
				pc.DoubleSlider("", ref Real, 0, 9);
				pc.AngleChooser("", ref Angle);
				pc.AngleChooser360("", ref Angle360);
				pc.TextBox("", ref Text);
				pc.MultiLineTextBox("", ref Lines);
				pc.ColorWheel("", ref Colour);
				pc.PanSliderStandardBounds("", ref Pan);
				pc.RollRotateControl("", ref Roll);
				pc.BinaryPixelOpChooser("", ref Op);
				pc.FontChooser("", ref Font);
			}
		}

		[Fact]
		public void GetModeReadsBackEveryKindOfControl()
		{
			var controls = new AllKinds();
			var pc = new ProcessControls(EffectTests.NewEffect());
			controls.Declare(ref pc);
			var props = pc.PropertyCollection;
			// Picks any font choice other than the default, so reading it back proves a change.
			var font = ((StaticListChoiceProperty)props[14]).ValueChoices.Cast<FontFamily>().First(f => f.Name != "DejaVu Sans");
			var values = new object[] { true, 5, 1, 2, 7, 1.5, -90.0, 270.0, "t", "a\nb", 0x123456,
				new Pair<double, double>(0.5, -0.5), Tuple.Create(1.0, 2.0, 3.0), LayerBlendMode.Screen, font };
			for (int k = 0; k < values.Length; k++)
				props[k].Value = values[k];

			// Get mode reads from the token made from the edited collection, not from the effect.
			pc.EnableGetMode(new PropertyBasedEffectConfigToken(props));
			controls.Declare(ref pc);

			Assert.Equal(values.Take(10), new object[] { controls.Check, controls.Number, controls.Choice, controls.Radio,
				controls.Count, controls.Real, controls.Angle, controls.Angle360, controls.Text, controls.Lines });
			// The colour wheel's 0x123456 comes back as B 0x56, G 0x34, R 0x12 with alpha forced
			// to 255.
			Assert.Equal(ColorBgra.FromBgra(0x56, 0x34, 0x12, 255), controls.Colour);
			Assert.Equal(values[11], controls.Pan);
			Assert.Equal(values[12], controls.Roll);
			// The blend-mode chooser returns an op object, so only its type can be compared with
			// the Screen op.
			Assert.IsType(LayerBlendModeUtil.CreateCompositionOp(LayerBlendMode.Screen, 255).GetType(), controls.Op);
			Assert.Equal(font.Name, controls.Font.Name);
		}

		[Fact]
		public void ConfigureSettingsLastOrApplyToTheNextControlOnly()
		{
			var effect = EffectTests.NewEffect();
			var add = new AddControls(effect);
			// Declares check boxes with IDs 0, 2, 4 and double sliders with IDs 1, 3, 5.
			for (int id = 0; id < 6; id += 2)
			{
				add.AddCheckBox(id, false);
				add.AddDoubleSlider(id + 1, 0, 0, 9);
			}
			var configure = new ConfigureControls(effect, add.PropertyCollection);
			configure.CheckBoxPrefix = "Prefix";
			configure.NonCheckBoxSuffix = "Suffix";
			// The "ForNext" settings and the prefix and suffix apply only to the next matching
			// control. The decoration style, decimal places and step sizes stay in effect.
			configure.DoubleSliderUseExponentialScaleForNext();
			configure.SliderWrapRangeForNext();
			configure.SliderDecorationHueCentered();
			configure.DoubleSliderDecimalPlaces = 9;
			configure.SliderSmallStep = 2;
			configure.SliderSmallStepsPerLargeStep = 0;
			for (int id = 0; id < 4; id += 2)
			{
				configure.ConfigureCheckBox(id, "Box");
				configure.ConfigureDoubleSlider(id + 1, "Slider");
			}
			// The lasting form of the exponential scale setting reaches slider 5, which the
			// one-shot form did not.
			configure.DoubleSliderUseExponentialScale = true;
			configure.ConfigureDoubleSlider(5, "Slider");
			Func<int, ControlInfoPropertyNames, object> value = (id, key) => EffectTests.ControlValue(configure.ControlInfo, id, key);

			Assert.Equal(new object[] { "Prefix", string.Empty }, new[] { 0, 2 }.Select(id => value(id, ControlInfoPropertyNames.DisplayName)));
			Assert.Equal(new object[] { "Suffix", null }, new[] { 1, 3 }.Select(id => value(id, ControlInfoPropertyNames.Description)));
			Assert.Equal(new object[] { true, null, true }, new[] { 1, 3, 5 }.Select(id => value(id, ControlInfoPropertyNames.UseExponentialScale)));
			Assert.Equal(new object[] { true, null }, new[] { 1, 3 }.Select(id => value(id, ControlInfoPropertyNames.RangeWraps)));
			Assert.Equal(SliderControlStyle.HueCentered, value(3, ControlInfoPropertyNames.ControlStyle));
			// A request for 9 decimal places comes out as 4 on the slider.
			Assert.Equal(4, value(1, ControlInfoPropertyNames.DecimalPlaces));
			// With 4 places, a small step of 2 gives 0.0002. Zero small steps per large step
			// leaves the large change equal to the small one.
			Assert.Equal(new[] { 0.0002, 0.0002 }, new[] { ControlInfoPropertyNames.SliderSmallChange, ControlInfoPropertyNames.SliderLargeChange }
				.Select(k => Math.Round((double)value(1, k), 8)));
		}
	}
}
