// Stand-in for the host's (Paint.NET's) effect API, which cannot be had here: an effect's overrides,
// and public calls through which a program plays the host's part.
namespace PaintDotNet.Effects
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Reflection;
	using PaintDotNet.IndirectUI;
	using PaintDotNet.PropertySystem;
	using PaintDotNet.Rendering;

	[Flags]
	public enum EffectFlags { None = 0, Configurable = 1 }

	public sealed class RenderArgs
	{
		public RenderArgs(Surface surface) { Surface = surface; }

		public Surface Surface { get; }
	}

	public sealed class EffectEnvironmentParameters
	{
		readonly PdnRegion selection;

		public EffectEnvironmentParameters(ColorBgra primaryColor, ColorBgra secondaryColor, PdnRegion selection, Surface sourceSurface)
		{
			PrimaryColor = primaryColor;
			SecondaryColor = secondaryColor;
			this.selection = selection;
			SourceSurface = sourceSurface;
		}

		public ColorBgra PrimaryColor { get; }
		public ColorBgra SecondaryColor { get; }
		public Surface SourceSurface { get; }

		/// <summary>
		/// The selection, clipped to the given bounds.
		/// </summary>
		public PdnRegion GetSelection(Rectangle boundingRect)
		{
			return new PdnRegion(Rectangle.Intersect(selection.GetBoundsInt(), boundingRect));
		}
	}

	public class PropertyBasedEffectConfigToken
	{
		readonly PropertyCollection props;

		public PropertyBasedEffectConfigToken(PropertyCollection props) { this.props = props; }

		public T GetProperty<T>(object propertyName) where T : Property { return (T)props[propertyName]; }
	}

	public abstract class PropertyBasedEffect
	{
		readonly string name;

		protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectFlags flags)
		{
			// Only the name is kept here; the image, submenu name and flags are ignored. Paint.NET
			// uses them for the effect's menu icon, the submenu the effect is listed under and
			// options such as Configurable.
			this.name = name;
		}

		public EffectEnvironmentParameters EnvironmentParameters { get; set; }
		public IServiceProvider Services { get; set; }
		public bool IsCancelRequested { get; set; }
		protected RenderArgs DstArgs { get; private set; }
		protected RenderArgs SrcArgs { get; private set; }

		public static ControlInfo CreateDefaultConfigUI(IEnumerable<Property> props) { return new ControlInfo(props); }

		protected abstract PropertyCollection OnCreatePropertyCollection();
		protected abstract ControlInfo OnCreateConfigUI(PropertyCollection props);
		protected virtual void OnCustomizeConfigUIWindowProperties(PropertyCollection props) { }
		protected abstract void OnRender(Rectangle[] rois, int startIndex, int length);

		protected virtual void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			DstArgs = dstArgs;
			SrcArgs = srcArgs;
		}

		// The calls that the host makes.

		public PropertyCollection CreatePropertyCollection() { return OnCreatePropertyCollection(); }

		public ControlInfo CreateConfigUI(PropertyCollection props) { return OnCreateConfigUI(props); }

		public PropertyCollection CreateWindowProperties()
		{
			var props = new PropertyCollection(new Property[]
			{
				new StringProperty(ControlInfoPropertyNames.WindowTitle, name, 255),
				StaticListChoiceProperty.CreateForEnum(ControlInfoPropertyNames.WindowHelpContentType, WindowHelpContentType.None),
				new StringProperty(ControlInfoPropertyNames.WindowHelpContent, string.Empty, 32767),
			}, new PropertyCollectionRule[0]);
			OnCustomizeConfigUIWindowProperties(props);
			return props;
		}

		public void SetRenderInfo(PropertyBasedEffectConfigToken token, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			OnSetRenderInfo(token, dstArgs, srcArgs);
		}

		public void Render(Rectangle[] rois, int startIndex, int length) { OnRender(rois, startIndex, length); }

		/// <summary>
		/// The dialog's help button: where the window properties ask for a callback, calls the effect's
		/// OnWindowHelpButtonClicked(owner, helpContent) by reflection and returns true.
		/// </summary>
		public bool ClickHelpButton(PropertyCollection windowProps)
		{
			if (!WindowHelpContentType.CustomViaCallback.Equals(windowProps[ControlInfoPropertyNames.WindowHelpContentType].Value))
				return false;
			GetType().GetMethod("OnWindowHelpButtonClicked", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Invoke(this, new[] { null, windowProps[ControlInfoPropertyNames.WindowHelpContent].Value });
			return true;
		}
	}
}
