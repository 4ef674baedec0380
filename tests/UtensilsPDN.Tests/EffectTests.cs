/*
 * Builds the example effect as the host would and checks each mode of the library against it.
 * NewEffect gives every test a fresh effect with an 8×8 grey source, a 4×3 selection and a service
 * container. The tests then read the property collection (Add mode), the control info (Configure
 * mode), the window properties, the rendered pixels and the property rules. One test changes
 * static title and help text and restores them in a finally block. The help test waits for the
 * help window through Application.Idle.
 */
namespace UtensilsPDN.Tests
{
	using System;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using EZDemo;
	using PaintDotNet;
	using PaintDotNet.AppModel;
	using PaintDotNet.Effects;
	using PaintDotNet.IndirectUI;
	using PaintDotNet.PropertySystem;
	using PaintDotNet.Rendering;
	using Xunit;

	/// <summary>
	/// What the library does, run on the example's effect as the host drives it.
	/// </summary>
	public class EffectTests
	{
		/// <summary>
		/// Primary colour handed to the effect. Its B, G, R bytes (40, 120, 220) pack to 0xdc7828,
		/// which is the colour wheel's expected default.
		/// </summary>
		internal static readonly ColorBgra Primary = ColorBgra.FromBgra(40, 120, 220, 200);

		internal static EZDemoEffect NewEffect()
		{
			// Opaque mid-grey source, so any tint shows up as a change from grey.
			var src = new Surface(8, 8);
			for (int y = 0; y < 8; y++)
				for (int x = 0; x < 8; x++)
					src[x, y] = ColorBgra.FromBgra(128, 128, 128, 255);
			// Registers the enum localizer factory so the effect can find it through Services.
			var services = new ServiceContainer();
			services.AddService(typeof(IEnumLocalizerFactory), new EnumLocalizerFactory());
			return new EZDemoEffect
			{
				EnvironmentParameters = new EffectEnvironmentParameters(Primary, ColorBgra.White, new PdnRegion(new Rectangle(2, 2, 4, 3)), src),
				Services = services,
			};
		}

		// What Configure mode set for the control's key, or null.
		internal static object ControlValue(ControlInfo ui, object id, ControlInfoPropertyNames key)
		{
			// Yields null when the control exists but Configure mode never set that key.
			return ui.FindControlForPropertyName(id).ControlProperties.TryGetValue(key, out var v) ? v : null;
		}

		static void AssertRange<T>(ScalarProperty<T> p, T value, T min, T max) where T : IComparable<T>
		{
			// Compares value, min and max as one array, so a failure shows all three together.
			Assert.Equal(new[] { value, min, max }, new[] { p.Value, p.MinValue, p.MaxValue });
		}

		[Fact]
		public void AddModeMakesAPropertyForEachControl()
		{
			var props = NewEffect().CreatePropertyCollection();

			// Indices below follow declaration order: property n belongs to control ID n.
			Assert.Equal(19, props.Count());
			Assert.True(((BooleanProperty)props[0]).Value);
			AssertRange((Int32Property)props[1], 50, 0, 100);
			AssertRange((Int32Property)props[2], 0xdc7828, 0, 0xffffff);
			Assert.Equal(new object[] { 0, 1, 2, 3 }, ((StaticListChoiceProperty)props[3]).ValueChoices);
			Assert.Equal(1, props[4].Value);
			AssertRange((Int32Property)props[8], 0, 0, 16);
			AssertRange((DoubleProperty)props[9], 1.0, 0, 4);
			AssertRange((DoubleProperty)props[10], 45.0, -180, 180);
			AssertRange((DoubleProperty)props[11], 90.0, 0, 360);
			// Property 13 is the multiline box (see the Configure test), so it must allow longer
			// text than the single-line box 12.
			Assert.True(((StringProperty)props[13]).MaxLength > ((StringProperty)props[12]).MaxLength);
			var pan = (DoubleVectorProperty)props[14];
			Assert.Equal(new[] { new Pair<double, double>(0, 0), new Pair<double, double>(-1, -1), new Pair<double, double>(1, 1) },
				new[] { pan.Value, pan.MinValue, pan.MaxValue });
			var roll = (DoubleVector3Property)props[15];
			// Roll control ranges: both angles span ±180, and the third component spans 0 to 90.
			Assert.Equal(Tuple.Create(-180.0, -180.0, 0.0), roll.MinValue);
			Assert.Equal(Tuple.Create(180.0, 180.0, 90.0), roll.MaxValue);
			var blend = (StaticListChoiceProperty)props[16];
			Assert.Equal(LayerBlendMode.Multiply, blend.Value);
			Assert.Equal(Enum.GetValues(typeof(LayerBlendMode)).Cast<object>(), blend.ValueChoices);
			Assert.Equal("DejaVu Sans", ((FontFamily)props[17].Value).Name);
			AssertRange((Int32Property)props[18], 200, 0, 255);
		}

		[Fact]
		public void ConfigureModeLaysOutTheDialog()
		{
			var effect = NewEffect();
			var ui = effect.CreateConfigUI(effect.CreatePropertyCollection());
			Func<int, ControlInfoPropertyNames, object> value = (id, key) => ControlValue(ui, id, key);

			Assert.Equal("Amount", value(1, ControlInfoPropertyNames.DisplayName));
			Assert.Equal("ColorWheel DropDown RadioButton",
				string.Join(" ", new[] { 2, 3, 4 }.Select(id => ui.FindControlForPropertyName(id).ControlType)));
			Assert.Equal("Green", ui.FindControlForPropertyName(3).ValueDisplayNames[2]);
			Assert.Equal("Screen", ui.FindControlForPropertyName(16).ValueDisplayNames[LayerBlendMode.Screen]);
			Assert.Contains("DejaVu Sans", ui.FindControlForPropertyName(17).ValueDisplayNames.Values);
			// Control 1 has no colour setting, while control 6 gets two colours.
			Assert.Null(value(1, ControlInfoPropertyNames.ControlColors));
			Assert.Equal(2, ((ColorBgra[])value(6, ControlInfoPropertyNames.ControlColors)).Length);
			// Control 0, the check box, has an empty display name and carries its label "Tint" as
			// the description.
			Assert.Equal(new object[] { string.Empty, "Tint" },
				new[] { ControlInfoPropertyNames.DisplayName, ControlInfoPropertyNames.Description }.Select(k => value(0, k)));
			Assert.Equal("Levels", value(7, ControlInfoPropertyNames.DisplayName));
			Assert.Equal("Stripes", value(8, ControlInfoPropertyNames.ButtonText));
			// Doubles are rounded to six places so floating-point noise in the step sizes cannot
			// fail the comparison.
			Assert.Equal(new object[] { 3, 0.005, 0.025, 0.001, true }, new[] { ControlInfoPropertyNames.DecimalPlaces,
				ControlInfoPropertyNames.SliderSmallChange, ControlInfoPropertyNames.SliderLargeChange,
				ControlInfoPropertyNames.UpDownIncrement, ControlInfoPropertyNames.UseExponentialScale }
				.Select(k => value(9, k) is double d ? Math.Round(d, 6) : value(9, k)));
			Assert.Equal("Shown in the help only", value(13, ControlInfoPropertyNames.Description));
			Assert.Equal(true, value(13, ControlInfoPropertyNames.Multiline));
			Assert.Null(value(14, ControlInfoPropertyNames.Description));
			// The pan control's underlay is 4×3, the size of the selection rectangle set up in
			// NewEffect.
			var underlay = ((ImageResource)value(14, ControlInfoPropertyNames.StaticImageUnderlay)).Image;
			Assert.Equal(new Size(4, 3), underlay.Size);
			Assert.Equal(PropertyControlType.RollBallAndSliders, ui.FindControlForPropertyName(15).ControlType);
		}

		[Fact]
		public void WindowPropertiesSetTheTitleAndTheHelpButton()
		{
			var props = NewEffect().CreateWindowProperties();
			Assert.Equal("EZ Demo", props[ControlInfoPropertyNames.WindowTitle].Value);
			Assert.Equal(WindowHelpContentType.CustomViaCallback, props[ControlInfoPropertyNames.WindowHelpContentType].Value);
			Assert.Equal("Dummy Argument", props[ControlInfoPropertyNames.WindowHelpContent].Value);

			// The title and help text are static and shared by every effect. They are saved here
			// and restored in finally, so later tests see the defaults again.
			var (title, help) = (PropertyBasedEffectEZ.TitleBarName, PropertyBasedEffectEZ.HelpMenuText);
			PropertyBasedEffectEZ.TitleBarName = null;
			PropertyBasedEffectEZ.HelpMenuText = null;
			try
			{
				props = NewEffect().CreateWindowProperties();
				// With no title set, the window falls back to "PDN Plugin", and with no help text
				// the help button content type is None.
				Assert.Equal("PDN Plugin", props[ControlInfoPropertyNames.WindowTitle].Value);
				Assert.Equal(WindowHelpContentType.None, props[ControlInfoPropertyNames.WindowHelpContentType].Value);
			}
			finally
			{
				(PropertyBasedEffectEZ.TitleBarName, PropertyBasedEffectEZ.HelpMenuText) = (title, help);
			}
		}

		/// <summary>
		/// Four full-width 8×2 bands that cover rows 0–1, 2–3, 4–5 and 6–7.
		/// </summary>
		static readonly Rectangle[] Strips = Enumerable.Range(0, 4).Select(i => new Rectangle(0, 2 * i, 8, 2)).ToArray();

		static Surface RenderSlice(EZDemoEffect effect, PropertyCollection props, int startIndex, int length)
		{
			var dst = new Surface(8, 8);
			// Wraps the collection in a config token and binds a fresh transparent destination and
			// the effect's source before Render is called.
			effect.SetRenderInfo(new PropertyBasedEffectConfigToken(props), new RenderArgs(dst), new RenderArgs(effect.EnvironmentParameters.SourceSurface));
			effect.Render(Strips, startIndex, length);
			return dst;
		}

		[Fact]
		public void ChosenValuesReachRenderingAndRenderCoversItsSlice()
		{
			var effect = NewEffect();
			var props = effect.CreatePropertyCollection();
			props[1].Value = 100;
			props[4].Value = 0;

			// Slice (1, 2) renders bands 1 and 2, which is rows 2 through 5. Rows 0 and 6 stay
			// default, and rows 2 and 4 get Primary at full alpha.
			var dst = RenderSlice(effect, props, 1, 2);
			var tinted = ColorBgra.FromBgra(Primary.B, Primary.G, Primary.R, 255);
			Assert.Equal(new[] { default(ColorBgra), tinted, tinted, default(ColorBgra) },
				new[] { 0, 2, 4, 6 }.Select(y => dst[0, y]));
			// Pixel (7, 5) lies outside the 4×3 selection but inside band 2. It is still tinted,
			// so the whole rectangle passed in gets rendered.
			Assert.Equal(tinted, dst[7, 5]);

			effect.IsCancelRequested = true;
			// With cancel requested, a full render leaves pixel (0, 0) untouched.
			Assert.Equal(default(ColorBgra), RenderSlice(effect, props, 0, 4)[0, 0]);
		}

		[Fact]
		public void RandomSeedGivesEachSliceARepeatableGenerator()
		{
			var effect = NewEffect();
			var props = effect.CreatePropertyCollection();
			// Turning off the check box makes rendering use the per-slice random generator rather
			// than the flat tint.
			props[0].Value = false;
			Func<Surface, ColorBgra[]> strip = s => Enumerable.Range(0, 8).Select(x => s[x, 0]).ToArray();

			var first = strip(RenderSlice(effect, props, 0, 1));
			// Rendering the same slice twice gives identical pixels, and the pixels within one row
			// differ from each other.
			Assert.Equal(first, strip(RenderSlice(effect, props, 0, 1)));
			Assert.True(first.Distinct().Count() > 1);
			var other = RenderSlice(effect, props, 1, 1);
			// Band 1 starts at row 2, and its pixels differ from band 0's row 0, so each slice
			// gets its own sequence.
			Assert.NotEqual(first, Enumerable.Range(0, 8).Select(x => other[x, 2]).ToArray());
		}

		[Fact]
		public void RulesFollowTheSourceValues()
		{
			var props = NewEffect().CreatePropertyCollection();
			Assert.False(props[1].ReadOnly);
			props[0].Value = false;
			// Unchecking control 0 locks controls 1 and 2.
			Assert.True(props[1].ReadOnly && props[2].ReadOnly);

			props[4].Value = 0;
			Assert.True(props[5].ReadOnly && props[6].ReadOnly);
			props[4].Value = 2;
			Assert.False(props[5].ReadOnly);

			// Controls 5 and 6 are linked both ways: a write to either one copies to the other.
			props[5].Value = 100;
			Assert.Equal(100, props[6].Value);
			props[6].Value = 40;
			Assert.Equal(40, props[5].Value);

			// Even with control 7 set to true, a write to 6 still carries over to 5.
			props[7].Value = true;
			props[6].Value = 70;
			Assert.Equal(70, props[5].Value);
		}

		[Fact]
		public void HelpButtonOpensTheHelpWindow()
		{
			string title = null, text = null;
			EventHandler idle = null;
			// Runs on each idle pass until a form is open. It then unsubscribes so it acts only
			// once, records the title and the single text box, and closes the form so
			// ClickHelpButton can return.
			idle = (sender, e) =>
			{
				var form = Application.OpenForms.Cast<Form>().FirstOrDefault();
				if (form == null)
					return;
				Application.Idle -= idle;
				title = form.Text;
				text = form.Controls.OfType<TextBox>().Single().Text;
				form.Close();
			};
			Application.Idle += idle;

			var effect = NewEffect();
			Assert.True(effect.ClickHelpButton(effect.CreateWindowProperties()));
			Assert.Equal("EZ Demo", title);
			Assert.StartsWith("EZ Demo tints the selection", text);
		}

		[Fact]
		public void PluginSupportInfoComesFromTheLibrarysAssembly()
		{
			IPluginSupportInfo info = new PropertyBasedEffectEZ.PluginSupportInfo();
			Assert.Equal("UtensilsPDN developers", info.Author);
			Assert.Equal("Copyright © 2026 UtensilsPDN developers", info.Copyright);
			Assert.Equal("UtensilsPDN", info.DisplayName);
			Assert.Equal(new Version(1, 0, 0, 0), info.Version);
			Assert.Equal(new Uri(PropertyBasedEffectEZ.Uri), info.WebsiteUri);
		}
	}
}
