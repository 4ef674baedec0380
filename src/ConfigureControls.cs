/*
 * Builds the dialog layout for a Paint.NET property-based effect. The constructor creates a
 * default ControlInfo from the property collection. Each Configure method then sets the display
 * name, control type and step sizes for one named property, and the ControlInfo property returns
 * the finished layout. Step sizes come from each control kind's decimal places, turned into a
 * precision and multiplied by shared slider and up-down step counts. Settings are read when a
 * Configure method runs, so they must be set before the call they should affect. The ForNext
 * flags, the checkbox prefix and the non-checkbox suffix apply to one control and are then
 * cleared.
 */
namespace UtensilsPDN
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Collections;
	using System.Resources;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Text;
	using PaintDotNet;
	using PaintDotNet.Effects;
	using PaintDotNet.AppModel;
	using PaintDotNet.IndirectUI;
	using PaintDotNet.Rendering;
	using PaintDotNet.PropertySystem;
	
	/// <summary>
	/// Because this is a struct, every setting and one-shot flag lives in the variable itself, so
	/// changes made through a copy do not reach the original.
	/// </summary>
	public struct ConfigureControls
	{
		#region Constructor and member fields
		
		private	PropertyBasedEffect		pbEffect;
		/// <summary>
		/// The layout being built: every Configure method writes into it, and the ControlInfo
		/// property returns it.
		/// </summary>
		private	ControlInfo										configUI;

		public ConfigureControls(PropertyBasedEffect pbEffect, PropertyCollection props)
		{
			this.pbEffect = pbEffect;
			this.configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);								

			doubleSliderDecimalPlaces						= 2;
			angleChooserDecimalPlaces						= 1;
			doubleVectorDecimalPlaces						= 3;
			rollRotateControlDecimalPlaces					= 1;
			// Precision is derived from decimal places. With 2 places the precision is 0.01, so a
			// double slider's small change is 0.01 * 5 = 0.05 and its large change is 0.01 * 25 =
			// 0.25.
			doubleSliderPrecision							= DecimalPlacesToPrecision(this.doubleSliderDecimalPlaces);
			angleChooserPrecision							= DecimalPlacesToPrecision(this.angleChooserDecimalPlaces);
			doubleVectorPrecision							= DecimalPlacesToPrecision(this.doubleVectorDecimalPlaces);
			rollRotateControlPrecision						= DecimalPlacesToPrecision(this.rollRotateControlDecimalPlaces);
			this.sliderSmallStep							= 5;
			this.sliderSmallStepsPerLargeStep				= 5;
			// Starts equal to small step times steps per large step (5 * 5), which is the relation
			// the two step setters keep.
			this.sliderLargeStep							= 25;
			this.upDownStep									= 1;
			this.doubleSliderUseExponentialScale =
				this.doubleSliderUseExponentialScaleForNext	= false;
			this.sliderWrapRange =
				this.sliderWrapRangeForNext					= false;
			// No decoration by default; the white-to-black colours only take effect after
			// SliderDecorationColors is called.
			this.sliderDecoration							= SD_NONE;
			this.sliderDecorationStyle						= SliderControlStyle.Hue;
			this.sliderDecorationColors						= new ColorBgra[] { ColorBgra.White, ColorBgra.Black, };
			this.checkBoxPrefix								= string.Empty;
			this.nonCheckBoxSuffix							= null;
			this.FontFamilies = null;
		}

		#endregion		
		
		#region Configure controls

		/// <summary>
		/// Integer sliders get only a name, decoration and wrap; no step sizes or decimal places
		/// are set here.
		/// </summary>
		public void ConfigureIntegerSlider(object name, string displayName)
		{
			this.SetControlName(name, displayName);
			this.AddSliderDecorationAndWrap(name);
		}
		
		public void ConfigureCheckBox(object name, string displayName)
		{						
			// Checkbox labels take their own path, which uses the checkbox prefix and leaves the
			// non-checkbox suffix pending.
			this.SetCheckBoxControlName(name, displayName);
		}

		public void ConfigureColorWheel(object name, string displayName)
		{			
			this.SetControlName(name, displayName);
			this.configUI.SetPropertyControlType(name, PropertyControlType.ColorWheel);
		}
		
		public void ConfigureAngleChooser(object name, string displayName)
		{
			this.SetControlName(name, displayName);
			this.configUI.SetPropertyControlType(name, PropertyControlType.AngleChooser);
			// With the default one decimal place and an up-down step of 1, the angle spinner moves
			// by 0.1.
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrement, this.angleChooserPrecision * this.upDownStep);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, angleChooserDecimalPlaces);
		}

		public void ConfigurePanSlider(object name, string displayName)
		{
			this.SetControlName(name, displayName);
			// X and Y share the same steps. With the default 3 places the small change is 0.001 *
			// 5 = 0.005, the large change 0.025 and the up-down step 0.001.
			double smallChange	= this.doubleVectorPrecision * sliderSmallStep;
			double largeChange	= this.doubleVectorPrecision * sliderLargeStep;
			double upDownChange	= this.doubleVectorPrecision * upDownStep;
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeX, smallChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeX, largeChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementX,   upDownChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeY, smallChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeY, largeChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementY,   upDownChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, this.doubleVectorDecimalPlaces);
			// The underlay is a bitmap of the source surface cut to the integer bounds of the
			// current selection, so it depends on the effect's environment at the time of the
			// call.
			Rectangle selection = this.pbEffect.EnvironmentParameters.GetSelection(this.pbEffect.EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
			ImageResource underlayImage = ImageResource.FromImage(this.pbEffect.EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.StaticImageUnderlay, underlayImage);
		}
		
		public void ConfigureTextBox(object name, string displayName)
		{
			this.SetControlName(name, displayName);
		}

		public void ConfigureDoubleSlider(object name, string displayName)
		{					
			this.SetControlName(name, displayName);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChange, this.doubleSliderPrecision * this.sliderSmallStep);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChange, this.doubleSliderPrecision * this.sliderLargeStep);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrement,   this.doubleSliderPrecision * this.upDownStep);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, this.doubleSliderDecimalPlaces);
			// Exponential scale applies if either the persistent flag or the one-shot flag is set;
			// only the one-shot flag is cleared, so it affects just this slider.
			if (this.doubleSliderUseExponentialScale || this.doubleSliderUseExponentialScaleForNext)
			{
				this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UseExponentialScale, true);
				this.doubleSliderUseExponentialScaleForNext = false;
			}
			this.AddSliderDecorationAndWrap(name);
		}

		/// <summary>
		/// Labels list value k with choices[k]. For example, {"A","B"} labels values 0 and 1; an
		/// empty array sets nothing, and values past the array's end keep their default names.
		/// </summary>
		private void ConfigureListChoices(object name, string[] choices)
		{
			PropertyControlInfo ci = this.configUI.FindControlForPropertyName(name);
			for (int k = 0; k < choices.Length; ++k)
			{
				ci.SetValueDisplayName(k, choices[k]);
			}
		}

		public void ConfigureDropDownList(object name, string displayName, params string[] choices)
		{
			this.SetControlName(name, displayName);
			this.configUI.SetPropertyControlType(name, PropertyControlType.DropDown);
			this.ConfigureListChoices(name, choices);
		}
		
		public void ConfigureBinaryPixelOpChooser(object name, string displayName)
		{						
			this.SetControlName(name, displayName);
			// Asks the host for its enum localizer service and takes the localized name of every
			// LayerBlendMode value.
			ICollection<ILocalizedEnumValue> enumValues =
				((IEnumLocalizerFactory)this.pbEffect.Services.GetService(typeof(IEnumLocalizerFactory)))
					.Create(typeof(LayerBlendMode)).GetLocalizedEnumValues();
			PropertyControlInfo ci = this.configUI.FindControlForPropertyName(name);
			foreach (ILocalizedEnumValue value in enumValues)
			{
				// Each choice is keyed by the enum value itself, which GetBinaryPixelOpChooser
				// later casts back to LayerBlendMode.
				ci.SetValueDisplayName(value.EnumValue, value.LocalizedName);
			}
		}
		
		public void ConfigureFontChooser(object name, string displayName)
		{						
			this.SetControlName(name, displayName);
			// Installed font families are enumerated once and cached in FontFamilies, so later
			// font choosers in this instance reuse the same array.
			if (this.FontFamilies == null)
			{
				using (InstalledFontCollection fonts = new InstalledFontCollection())
				{
					// The collection is disposed when the using block ends; only its Families
					// array is kept.
					this.FontFamilies = fonts.Families;
				}
			}
			PropertyControlInfo ci = this.configUI.FindControlForPropertyName(name);
			foreach (FontFamily value in this.FontFamilies)
			{
				// Each choice is keyed by the FontFamily object and labelled with its name.
				ci.SetValueDisplayName(value, value.Name);
			}
		}
		
		public void ConfigureRadioButtonList(object name, string displayName, params string[] choices)
		{
			this.SetControlName(name, displayName);
			this.configUI.SetPropertyControlType(name, PropertyControlType.RadioButton);
			this.ConfigureListChoices(name, choices);
		}

		public void ConfigureIncrementButton(object name, string displayName)
		{
			// The label is left empty and the text goes on the button instead; this still consumes
			// any pending non-checkbox suffix.
			SetControlName(name, string.Empty);
			configUI.SetPropertyControlType(name, PropertyControlType.IncrementButton);
			configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.ButtonText, displayName);
		}

		public void ConfigureMultiLineTextBox(object name, string displayName)
		{
			this.SetControlName(name, displayName);
			this.configUI.SetPropertyControlType(name, PropertyControlType.TextBox);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.Multiline, true);
		}
		
		public void ConfigureRollRotateControl(object name, string displayName)
		{
			this.SetControlName(name, displayName);
			// Same step arithmetic as the pan slider but with the roll/rotate precision. One
			// decimal place gives 0.5 small, 2.5 large and 0.1 up-down, applied alike to all three
			// axes.
			double smallChange	= this.rollRotateControlPrecision * this.sliderSmallStep;
			double largeChange	= this.rollRotateControlPrecision * this.sliderLargeStep;
			double upDownChange	= this.rollRotateControlPrecision * this.upDownStep;
			this.configUI.SetPropertyControlType(name, PropertyControlType.RollBallAndSliders);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementX,   upDownChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementY,   upDownChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementZ,   upDownChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeX, smallChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeY, smallChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeZ, smallChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeX, largeChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeY, largeChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeZ, largeChange);
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, this.rollRotateControlDecimalPlaces);
		}

		#endregion

		#region public properties
		
		/// <summary>
		/// Each decimal-places field has a paired precision field, which the constructor and the
		/// setter keep in step.
		/// </summary>
		private	int			doubleSliderDecimalPlaces;
		
		// Set this.DoubleSliderDecimalPlaces to the number of decimal places you want to show on the slider.
		public int DoubleSliderDecimalPlaces
		{
			get { return this.doubleSliderDecimalPlaces; }
			set
			{
				// Out-of-range values are clamped rather than rejected, so setting 7 stores 4.
				this.ClampDecimalPlaces(ref value);
				this.doubleSliderDecimalPlaces = value;
				this.doubleSliderPrecision = DecimalPlacesToPrecision(this.doubleSliderDecimalPlaces);
			}
		}
		
		private int angleChooserDecimalPlaces;
		
		public int AngleChooserDecimalPlaces
		{
			get { return this.angleChooserDecimalPlaces; }
			set
			{
				this.ClampDecimalPlaces(ref value);
				this.angleChooserDecimalPlaces = value;
				this.angleChooserPrecision = DecimalPlacesToPrecision(this.angleChooserDecimalPlaces);
			}
		}
		
		/// <summary>
		/// Backs PanSliderDecimalPlaces and is read by ConfigurePanSlider.
		/// </summary>
		private int doubleVectorDecimalPlaces;
		
		public int PanSliderDecimalPlaces
		{
			get { return this.doubleVectorDecimalPlaces; }
			set
			{
				this.ClampDecimalPlaces(ref value);
				this.doubleVectorDecimalPlaces = value;
				this.doubleVectorPrecision = DecimalPlacesToPrecision(this.doubleVectorDecimalPlaces);
			}
		}
		
		private int rollRotateControlDecimalPlaces;
		
		public int RollRotateControlDecimalPlaces
		{
			get { return this.rollRotateControlDecimalPlaces; }
			set
			{
				this.ClampDecimalPlaces(ref value);
				this.rollRotateControlDecimalPlaces = value;
				this.rollRotateControlPrecision = DecimalPlacesToPrecision(this.rollRotateControlDecimalPlaces);
			}
		}
		
		/// <summary>
		/// Keeps decimal places between 1 and 4: 0 becomes 1, 9 becomes 4, and values in range are
		/// left as they are.
		/// </summary>
		private void ClampDecimalPlaces(ref int dp)
		{
			if (dp < 1) 
			{ 
				dp = 1; 
				return; 
			}
			else if (dp > 4) 
			{ 
				dp = 4; 
				return; 
			}
		}
		
		/// <summary>
		/// Multiplies by 0.1 once per decimal place, so 3 gives 0.1, then 0.01, then 0.001. The
		/// do-while runs at least once, so 0 or less still gives 0.1. The result is floating point
		/// and may not be an exact power of ten.
		/// </summary>
		private static double DecimalPlacesToPrecision(int dp)
		{
			double exp = 1.0;
			do
			{
				exp *= 0.1;
			}
			while (--dp > 0);
			return exp;
		}
		
		private double	doubleSliderPrecision;
		private double	angleChooserPrecision;
		private double	doubleVectorPrecision;
		private double	rollRotateControlPrecision;

		/// <summary>
		/// These counts are multiples of a control's precision, not absolute amounts.
		/// </summary>
		private int sliderSmallStep;
		private int sliderSmallStepsPerLargeStep;
		private int sliderLargeStep;

		public int SliderSmallStep
		{
			get { return this.sliderSmallStep; }

			set
			{
				// Values below 1 become 1, and the large step is recomputed; a small step of 2
				// with 5 steps per large step gives a large step of 10.
				this.sliderSmallStep = System.Math.Max(1, value);
				this.sliderLargeStep = this.sliderSmallStepsPerLargeStep * this.sliderSmallStep;
			}
		}

		public int SliderSmallStepsPerLargeStep
		{
			get { return this.sliderSmallStepsPerLargeStep; }

			set
			{
				// Values below 1 become 1, and the large step is recomputed from the current small
				// step.
				this.sliderSmallStepsPerLargeStep = System.Math.Max(1, value);
				this.sliderLargeStep = this.sliderSmallStepsPerLargeStep * this.sliderSmallStep;
			}
		}

		/// <summary>
		/// Read-only because the two step setters derive it.
		/// </summary>
		public int SliderLargeStep
		{
			get { return this.sliderLargeStep; }
		}

		private int upDownStep;

		public int UpDownStep
		{
			get { return this.upDownStep; }
			// Values below 1 become 1.
			set { this.upDownStep = System.Math.Max(1, value); }
		}
		
		/// <summary>
		/// One-shot display name for the next checkbox; SetCheckBoxControlName resets it to empty
		/// after use.
		/// </summary>
		private string checkBoxPrefix;
		public string CheckBoxPrefix
		{
			get { return this.checkBoxPrefix; }
			set { this.checkBoxPrefix = value; }
		}
		
		/// <summary>
		/// One-shot description for the next non-checkbox control. Null means none, and
		/// SetControlName clears it after use.
		/// </summary>
		private string nonCheckBoxSuffix;
		public string NonCheckBoxSuffix
		{
			get { return this.nonCheckBoxSuffix; }
			set { this.nonCheckBoxSuffix = value; }
		}

		/// <summary>
		/// Persistent: applies to every double slider configured while it is true.
		/// </summary>
		private bool doubleSliderUseExponentialScale;
		public bool DoubleSliderUseExponentialScale
		{
			get { return this.doubleSliderUseExponentialScale; }
			set { this.doubleSliderUseExponentialScale = value; }
		}
		private bool doubleSliderUseExponentialScaleForNext;
		/// <summary>
		/// One-shot: applies only to the next double slider, which clears it.
		/// </summary>
		public void DoubleSliderUseExponentialScaleForNext()
		{
			this.doubleSliderUseExponentialScaleForNext = true;
		}

		/// <summary>
		/// Persistent wrap setting for both integer and double sliders.
		/// </summary>
		private bool sliderWrapRange;
		public bool SliderWrapRange
		{
			get { return this.sliderWrapRange; }
			set { this.sliderWrapRange = value; }
		}
		private bool sliderWrapRangeForNext;
		/// <summary>
		/// One-shot: consumed by the next integer or double slider.
		/// </summary>
		public void SliderWrapRangeForNext()
		{
			this.sliderWrapRangeForNext = true;
		}

		/// <summary>
		/// Selects which decoration AddSliderDecorationAndWrap applies. Unlike the ForNext flags,
		/// it stays set until another SliderDecoration method is called.
		/// </summary>
		private int sliderDecoration;
		private const int SD_NONE = 0;
		private const int SD_HUE = 1;
		private const int SD_COLORS = 2;
		private SliderControlStyle sliderDecorationStyle;
		private ColorBgra[] sliderDecorationColors;

		public void SliderDecorationNone()
		{
			this.sliderDecoration = SD_NONE;
		}
		/// <summary>
		/// The three hue methods share mode SD_HUE and differ only in the style they store.
		/// </summary>
		public void SliderDecorationHue()
		{
			this.sliderDecoration = SD_HUE;
			this.sliderDecorationStyle = SliderControlStyle.Hue;
		}
		public void SliderDecorationHueCentered()
		{
			this.sliderDecoration = SD_HUE;
			this.sliderDecorationStyle = SliderControlStyle.HueCentered;
		}
		public void SliderDecorationSaturationHue()
		{
			this.sliderDecoration = SD_HUE;
			this.sliderDecorationStyle = SliderControlStyle.SaturationHue;
		}
		/// <summary>
		/// A single colour is doubled into a two-entry array. An empty call switches to colour mode
		/// but keeps the previous colours (white and black by default). A longer array is stored as
		/// passed, not copied.
		/// </summary>
		public void SliderDecorationColors(params ColorBgra[] colors)
		{
			this.sliderDecoration = SD_COLORS;
			if (colors.Length > 0)
				this.sliderDecorationColors = colors.Length == 1 ? new ColorBgra[] { colors[0], colors[0] } : colors;
		}
		/// <summary>
		/// Hue mode sets ControlStyle and colour mode sets ControlColors; mode none sets neither.
		/// </summary>
		private void AddSliderDecorationAndWrap(object name)
		{
			if (this.sliderDecoration == SD_HUE)
			{
				this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.ControlStyle, this.sliderDecorationStyle);
			}
			else if (this.sliderDecoration == SD_COLORS)
			{
				this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.ControlColors, this.sliderDecorationColors);
			}
			if (this.sliderWrapRange || this.sliderWrapRangeForNext)
			{
				this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.RangeWraps, true);
				this.sliderWrapRangeForNext = false;
			}
		}

		public ControlInfo ControlInfo
		{
			get { return this.configUI; }
		}

		#endregion

		#region Support functions
		
		/// <summary>
		/// Cache for ConfigureFontChooser; null until the first font chooser is configured.
		/// </summary>
		private	FontFamily[]		FontFamilies;

		/// <summary>
		/// Every non-checkbox Configure method starts here. Besides the display name, it attaches
		/// any pending non-checkbox suffix as the description and then clears it.
		/// </summary>
		private void SetControlName(object name, string displayName)
		{
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DisplayName, 
				displayName);
			if (this.nonCheckBoxSuffix != null)
			{
				this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.Description, 
					this.nonCheckBoxSuffix);
				this.nonCheckBoxSuffix = null;
			}
		}
		
		/// <summary>
		/// For checkboxes, the pending prefix becomes the display name and the given text becomes
		/// the description. The prefix then resets to empty, so the next checkbox has an empty
		/// display name unless a new prefix is set.
		/// </summary>
		private void SetCheckBoxControlName(object name, string displayName)
		{
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DisplayName, 
				this.checkBoxPrefix);
			this.checkBoxPrefix = string.Empty;
			this.configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.Description, 
				displayName);
		}

		#endregion
	}	
}
