/*
 * Tints each source pixel toward a chosen colour by a fraction and adds random signed noise,
 * writing the result to the destination. The fields hold the control values: ProcessControlValues
 * binds each field to a control by ref and sets the rules between the controls. SetupRendering
 * derives weight from tint and amount, and Render reads weight through Mix for every pixel, so
 * SetupRendering has to run before Render or weight stays 0. Grey noise uses one level for all
 * three channels, while colour noise (noise == 2) draws separate levels for green and red.
 */
namespace EZDemo
{
	using System;
	using System.Drawing;
	using System.Resources;
	using PaintDotNet;
	using UtensilsPDN;

	/// <summary>
	/// An effect as a plug-in author writes one: it tints the selection toward a colour and adds
	/// random noise between two levels.
	/// </summary>
	public class EZDemoEffect : PropertyBasedEffectEZ
	{
		static EZDemoEffect()
		{
			MenuName = "EZ Demo";
			TitleBarName = "EZ Demo";
			Submenu = "Render";
			HasUserInterface = true;
			HelpMenuText = new ResourceManager("EZDemo.Help", typeof(EZDemoEffect).Assembly);
			HelpMenuHeight = 300;
			Icon = new Bitmap(16, 16);
		}

		public EZDemoEffect()
		{
			RandomSeed = 42;
		}

		bool tint = true;
		int amount = 50;
		ColorBgra color;
		int channel;
		int noise = 1;
		int low = 10, high = 60;
		bool linkLevels;
		int stripes;
		double strength = 1;
		double angle = 45, hue = 90;
		string label = "EZ", notes = string.Empty;
		Pair<double, double> centre;
		Tuple<double, double, double> rotation = Tuple.Create(0.0, 0.0, 0.0);
		BinaryPixelOp blend = LayerBlendModeUtil.CreateCompositionOp(LayerBlendMode.Multiply, 255);
		FontFamily font = new FontFamily("DejaVu Sans");
		int alpha;

		double weight;

		protected override void ProcessControlValues()
		{
			// The IDs kept from these calls are passed to the rule calls at the end of the method.
			int tintID = pc.CheckBox("Tint", ref tint);
			int amountID = pc.IntegerSlider("Amount", ref amount, 0, 100);
			int colorID = pc.ColorWheelDefaultPrimary("Colour", ref color);
			pc.DropDownList("Channel", ref channel, "All", "Red", "Green", "Blue");
			int noiseID = pc.RadioButtonList("Noise", ref noise, "None", "Grey", "Colour");
			pc.SliderDecorationColors(ColorBgra.Black, ColorBgra.White);
			int lowID = pc.IntegerSlider("Low", ref low, 0, 255);
			int highID = pc.IntegerSlider("High", ref high, 0, 255);
			pc.SliderDecorationNone();
			pc.CheckBoxPrefix = "Levels";
			int linkID = pc.CheckBox("Link levels", ref linkLevels);
			pc.IncrementButton("Stripes", ref stripes, 0, 16);
			pc.DoubleSliderDecimalPlaces = 3;
			pc.DoubleSliderUseExponentialScaleForNext();
			pc.DoubleSlider("Strength", ref strength, 0, 4);
			pc.AngleChooser("Angle", ref angle);
			pc.AngleChooser360("Hue", ref hue);
			pc.TextBox("Label", ref label);
			pc.NonCheckBoxSuffix = "Shown in the help only";
			pc.MultiLineTextBox("Notes", ref notes);
			pc.PanSliderStandardBounds("Centre", ref centre);
			pc.RollRotateControl("Rotation", ref rotation);
			pc.BinaryPixelOpChooser("Blend", ref blend);
			pc.FontChooser("Font", ref font);
			pc.IntegerSliderDefaultPrimaryAlpha("Alpha", ref alpha);

			// Amount and colour matter only while tint is on: with it off SetupRendering sets
			// weight to 0, and Mix then keeps the source value whatever the colour.
			pc.EnableControlsIfCheckBoxChecked(tintID, amountID, colorID);
			// Noise choice 0 makes NoiseLevel return 0, so low and high have no effect there.
			pc.DisableControlsIfMatch(pc.ListValueMatchRule(noiseID, 0), lowID, highID);
			pc.LinkIntControlsIfCheckBoxChecked(linkID, lowID, highID);
			pc.LinkIntMinMaxControls(lowID, highID);
		}

		protected override void SetupRendering(Surface dst, Surface src)
		{
			// For example, amount 50 gives weight 0.5, which moves each channel halfway to the
			// colour; tint off gives 0.
			weight = tint ? amount / 100.0 : 0;
		}

		protected override void Render(Surface dst, Surface src, Rectangle rect)
		{
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					ColorBgra c = src[x, y];
					// Blue always takes this level, and green and red share it unless noise is 2,
					// in which case each draws its own level.
					int grey = NoiseLevel();
					dst[x, y] = ColorBgra.FromBgra(Mix(c.B, color.B, grey), Mix(c.G, color.G, noise == 2 ? NoiseLevel() : grey),
						Mix(c.R, color.R, noise == 2 ? NoiseLevel() : grey), c.A);
				}
			}
		}

		int NoiseLevel()
		{
			if (noise == 0)
				return 0;
			// The drawn level is scaled by strength and truncated: a draw of 30 with strength 1.5
			// gives 45, which is returned as 45 or -45.
			int level = (int)(RandomNumber.Next(low, high + 1) * strength);
			return RandomNumber.Next(2) == 0 ? level : -level;
		}

		byte Mix(byte from, byte to, int noise)
		{
			// The clamp keeps the sum within byte range before the cast: from 100, to 200, weight
			// 0.5 and noise -60 give 100 + 50 - 60 = 90, and noise 200 gives 350, which becomes
			// 255.
			return (byte)Math.Max(0, Math.Min(255, from + (to - from) * weight + noise));
		}
	}
}
