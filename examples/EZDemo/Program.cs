/*
 * Runs the effect once outside the host. It loads IN.png as the source, sets the environment to a
 * fixed primary colour and a selection covering the whole image, and registers the enum localizer
 * service. Next it builds the properties, applies the ID=value arguments, and prints each property
 * with its control and then the window properties. It then passes the token and both surfaces to
 * SetRenderInfo, renders the selection as four horizontal bands in two calls of two bands each,
 * and saves OUT.png. With "help" among the arguments it finally presses the dialog's help button
 * through the window properties.
 */
namespace EZDemo
{
	using System;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Globalization;
	using System.Linq;
	using PaintDotNet;
	using PaintDotNet.AppModel;
	using PaintDotNet.Effects;
	using PaintDotNet.Rendering;
	using UtensilsPDN;

	/// <summary>
	/// Plays the host's part: makes the effect's properties and dialog for a source image, applies
	/// ID=value arguments as the dialog would, renders the selection in two slices and saves it.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			// With fewer than two arguments the program prints the usage line and exits with code
			// 2.
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: EZDemo.exe IN.png OUT.png [ID=value ...] [help]");
				return 2;
			}
			var src = new Surface(Image.FromFile(args[0]));
			var effect = new EZDemoEffect();
			effect.EnvironmentParameters = new EffectEnvironmentParameters(
				ColorBgra.FromBgra(40, 120, 220, 200), ColorBgra.White, new PdnRegion(src.Bounds), src);
			var services = new ServiceContainer();
			services.AddService(typeof(IEnumLocalizerFactory), new EnumLocalizerFactory());
			effect.Services = services;

			var props = effect.CreatePropertyCollection();
			// "help" is skipped here so that it is never read as a property assignment.
			foreach (var arg in args.Skip(2).Where(a => a != "help"))
			{
				// The split is at the first '=' only, so the value itself may contain '='; an
				// argument without '=' has no parts[1] and throws.
				var parts = arg.Split(new[] { '=' }, 2);
				var property = props[parts[0]];
				var type = property.Value.GetType();
				// The target type comes from the property's current value, so a list property,
				// whose choices are boxed ints, turns "3=2" into the int 2. Setting Value
				// validates the value and reapplies the rules.
				property.Value = type.IsEnum ? Enum.Parse(type, parts[1]) : Convert.ChangeType(parts[1], type, CultureInfo.InvariantCulture);
			}
			// The layout is built after the arguments are applied, so the read-only states printed
			// below already reflect them.
			var configUI = effect.CreateConfigUI(props);
			var windowProps = effect.CreateWindowProperties();

			foreach (var property in props)
			{
				var control = configUI.FindControlForPropertyName(property.Name);
				Console.WriteLine("{0} {1} = {2}{3}", property.Name, property.GetType().Name, property.Value,
					property.ReadOnly ? " (read-only)" : string.Empty);
				// At most six value display names are printed for each control.
				Console.WriteLine("    {0}: {1}", control.ControlType,
					string.Join(", ", control.ControlProperties.Select(p => p.Key + "=" + p.Value)
						.Concat(control.ValueDisplayNames.Values.Take(6))));
			}
			foreach (var property in windowProps)
				Console.WriteLine("{0} = {1}", property.Name, property.Value);

			var dst = new Surface(src.Width, src.Height);
			// SetRenderInfo comes before Render because it hands over the surfaces and lets the
			// effect derive its render values.
			effect.SetRenderInfo(new PropertyBasedEffectConfigToken(props), new RenderArgs(dst), new RenderArgs(src));
			var selection = effect.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			// The band edges use integer division: a selection 10 pixels high starting at 0 gives
			// edges 0, 2, 5, 7 and 10.
			var rois = Enumerable.Range(0, 4).Select(i => Rectangle.FromLTRB(selection.Left, selection.Top + selection.Height * i / 4,
				selection.Right, selection.Top + selection.Height * (i + 1) / 4)).ToArray();
			// The two calls cover bands 0–1 and 2–3, so between them every row of the selection is
			// rendered once.
			effect.Render(rois, 0, 2);
			effect.Render(rois, 2, 2);
			dst.CreateAliasedBitmap(dst.Bounds).Save(args[1], ImageFormat.Png);

			var info = new PropertyBasedEffectEZ.PluginSupportInfo();
			Console.WriteLine("{0} {1} by {2}; {3}; {4}", info.DisplayName, info.Version, info.Author, info.Copyright, info.WebsiteUri);

			// ClickHelpButton returns false unless the window properties ask for a callback; it is
			// only called when "help" was given.
			if (args.Contains("help") && !effect.ClickHelpButton(windowProps))
				Console.WriteLine("The dialog has no help button.");
			return 0;
		}
	}
}
