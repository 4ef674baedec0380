// Stand-in for the host's (Paint.NET's) effect API, which cannot be had here: only the members that
// the library, its example and its tests call. Blend ops do no pixel maths in this stand-in.
namespace PaintDotNet
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;

	/// <summary>
	/// A 32-bit colour of blue, green, red and alpha bytes; Bgra packs them as 0xAARRGGBB.
	/// </summary>
	public struct ColorBgra
	{
		public byte B, G, R, A;

		public uint Bgra { get { return (uint)(B | G << 8 | R << 16 | A << 24); } }

		public static ColorBgra FromBgra(byte b, byte g, byte r, byte a)
		{
			return new ColorBgra { B = b, G = g, R = r, A = a };
		}

		public static ColorBgra FromUInt32(uint bgra)
		{
			return FromBgra((byte)bgra, (byte)(bgra >> 8), (byte)(bgra >> 16), (byte)(bgra >> 24));
		}

		public static ColorBgra FromOpaqueInt32(int color) { return FromUInt32((uint)color | 0xff000000); }

		public int ToOpaqueInt32() { return (int)(Bgra & 0xffffff); }

		public static ColorBgra White { get { return FromOpaqueInt32(0xffffff); } }
		public static ColorBgra Black { get { return FromOpaqueInt32(0); } }
	}

	public struct Pair<T, U>
	{
		public Pair(T first, U second)
		{
			First = first;
			Second = second;
		}

		public T First { get; }
		public U Second { get; }

		public override string ToString() { return "(" + First + ", " + Second + ")"; }
	}

	public abstract class BinaryPixelOp { }

	public enum LayerBlendMode { Normal, Multiply, Additive, Overlay, Screen, Difference }

	public static class LayerBlendModeUtil
	{
		// One op type for each blend mode, so an op's type tells its mode.
		public sealed class NormalOp : BinaryPixelOp { }
		public sealed class MultiplyOp : BinaryPixelOp { }
		public sealed class AdditiveOp : BinaryPixelOp { }
		public sealed class OverlayOp : BinaryPixelOp { }
		public sealed class ScreenOp : BinaryPixelOp { }
		public sealed class DifferenceOp : BinaryPixelOp { }

		public static BinaryPixelOp CreateCompositionOp(LayerBlendMode mode, int opacity)
		{
			switch (mode)
			{
				case LayerBlendMode.Multiply: return new MultiplyOp();
				case LayerBlendMode.Additive: return new AdditiveOp();
				case LayerBlendMode.Overlay: return new OverlayOp();
				case LayerBlendMode.Screen: return new ScreenOp();
				case LayerBlendMode.Difference: return new DifferenceOp();
				default: return new NormalOp();
			}
		}
	}

	public interface IPluginSupportInfo
	{
		string Author { get; }
		string Copyright { get; }
		string DisplayName { get; }
		Version Version { get; }
		Uri WebsiteUri { get; }
	}

	public sealed class ImageResource
	{
		ImageResource(Image image) { Image = image; }

		public Image Image { get; }

		public static ImageResource FromImage(Image image) { return new ImageResource(image); }
	}

	/// <summary>
	/// An image's pixels, kept in a 32-bit ARGB bitmap.
	/// </summary>
	public sealed class Surface
	{
		readonly Bitmap bitmap;

		public Surface(int width, int height) { bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb); }

		public Surface(Image image) { bitmap = new Bitmap(image); }

		public int Width { get { return bitmap.Width; } }
		public int Height { get { return bitmap.Height; } }
		public Rectangle Bounds { get { return new Rectangle(0, 0, Width, Height); } }

		public ColorBgra this[int x, int y]
		{
			get { return ColorBgra.FromUInt32((uint)bitmap.GetPixel(x, y).ToArgb()); }
			set { bitmap.SetPixel(x, y, Color.FromArgb((int)value.Bgra)); }
		}

		/// <summary>
		/// The host's bitmap shares the surface's memory; this stand-in's is a copy of the area.
		/// </summary>
		public Bitmap CreateAliasedBitmap(Rectangle bounds) { return bitmap.Clone(bounds, PixelFormat.Format32bppArgb); }
	}
}

namespace PaintDotNet.Rendering
{
	using System.Drawing;

	public sealed class PdnRegion
	{
		readonly Rectangle bounds;

		public PdnRegion(Rectangle bounds) { this.bounds = bounds; }

		public Rectangle GetBoundsInt() { return bounds; }
	}
}

namespace PaintDotNet.AppModel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public interface ILocalizedEnumValue
	{
		object EnumValue { get; }
		string LocalizedName { get; }
	}

	public interface IEnumLocalizer
	{
		ICollection<ILocalizedEnumValue> GetLocalizedEnumValues();
	}

	public interface IEnumLocalizerFactory
	{
		IEnumLocalizer Create(Type enumType);
	}

	/// <summary>
	/// The host's enum localizer service; here each value's name is its member name.
	/// </summary>
	public sealed class EnumLocalizerFactory : IEnumLocalizerFactory
	{
		public IEnumLocalizer Create(Type enumType) { return new Localizer { EnumType = enumType }; }

		sealed class Localizer : IEnumLocalizer
		{
			public Type EnumType;

			public ICollection<ILocalizedEnumValue> GetLocalizedEnumValues()
			{
				return Enum.GetValues(EnumType).Cast<object>()
					.Select(v => (ILocalizedEnumValue)new LocalizedValue { EnumValue = v, LocalizedName = v.ToString() }).ToList();
			}
		}

		sealed class LocalizedValue : ILocalizedEnumValue
		{
			public object EnumValue { get; set; }
			public string LocalizedName { get; set; }
		}
	}
}
