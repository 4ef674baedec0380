/*
 * Reads the values chosen in a property-based effect's dialog back out of its config token, with
 * one method per control kind, matching those in ConfigureControls. Each method looks up the named
 * property by its expected property type and converts the stored value where the control's result
 * type differs.
 */
namespace UtensilsPDN
{
	using System;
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
	
	public struct GetControls
	{
		#region Constructor and member fields
			
		private	PropertyBasedEffectConfigToken								token;

		public GetControls(PropertyBasedEffectConfigToken token)
		{
			this.token = token;
		}

		#endregion

		#region Get Controls
		
		public int GetIntegerSlider(object name)
		{						
			return this.token.GetProperty<Int32Property>(name).Value;
		}
		
		public bool GetCheckBox(object name)
		{						
			return this.token.GetProperty<BooleanProperty>(name).Value;
		}

		public ColorBgra GetColorWheel(object name)
		{						
			// The colour is stored as an Int32 and rebuilt as an opaque ColorBgra.
			return ColorBgra.FromOpaqueInt32(this.token.GetProperty<Int32Property>(name).Value);
		}
		
		public double GetAngleChooser(object name)
		{						
			return this.token.GetProperty<DoubleProperty>(name).Value;
		}

		public Pair<double, double> GetPanSlider(object name)
		{						
			return this.token.GetProperty<DoubleVectorProperty>(name).Value;
		}
		
		public string GetTextBox(object name)
		{						
			return this.token.GetProperty<StringProperty>(name).Value;
		}
		
		public double GetDoubleSlider(object name)
		{						
			return this.token.GetProperty<DoubleProperty>(name).Value;
		}
		
		public int GetDropDownList(object name)
		{									
			// The list choice is stored as an object and unboxed to int, matching the index keys
			// set by ConfigureListChoices.
			return (int)this.token.GetProperty<StaticListChoiceProperty>(name).Value;
		}
		
		public BinaryPixelOp GetBinaryPixelOpChooser(object name)
		{															
			// The stored LayerBlendMode becomes a composition op at full opacity, 255.
			return LayerBlendModeUtil.CreateCompositionOp((LayerBlendMode)this.token.GetProperty<StaticListChoiceProperty>(name).Value, 255);
		}
		
		public FontFamily GetFontChooser(object name)
		{									
			// Each call returns a new FontFamily created from the stored family's name.
			return new FontFamily(((FontFamily)this.token.GetProperty<StaticListChoiceProperty>(name).Value).Name);
		}
		
		public int GetRadioButtonList(object name)
		{									
			return (int)this.token.GetProperty<StaticListChoiceProperty>(name).Value;
		}
		
		public int GetIncrementButton(object name)
		{
			return this.token.GetProperty<Int32Property>(name).Value;
		}
		
		public string GetMultiTextBox(object name)
		{
			return this.token.GetProperty<StringProperty>(name).Value;
		}
		
		public Tuple<double, double, double> GetRollRotateControl(object name)
		{
			return this.token.GetProperty<DoubleVector3Property>(name).Value;
		}

		#endregion
	}	
}
