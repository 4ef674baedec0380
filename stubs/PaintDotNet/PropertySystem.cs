// Stand-in for the host's (Paint.NET's) property system, which cannot be had here: typed values,
// read-only state and the rules between properties, which are applied whenever a value changes.
namespace PaintDotNet.PropertySystem
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	public abstract class Property
	{
		object value;

		protected Property(object name, object defaultValue)
		{
			Name = name;
			this.value = defaultValue;
		}

		/// <summary>
		/// Any object; names compare by their text.
		/// </summary>
		public object Name { get; }

		public bool ReadOnly { get; set; }

		public object Value
		{
			get { return this.value; }
			set
			{
				Validate(value);
				if (Equals(this.value, value))
					return;
				this.value = value;
				ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler ValueChanged;

		protected virtual void Validate(object value) { }
	}

	public abstract class Property<T> : Property
	{
		protected Property(object name, T defaultValue) : base(name, defaultValue) { }

		public new T Value
		{
			get { return (T)base.Value; }
			set { base.Value = value; }
		}
	}

	public abstract class ScalarProperty<T> : Property<T> where T : IComparable<T>
	{
		protected ScalarProperty(object name, T defaultValue, T minValue, T maxValue) : base(name, defaultValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public T MinValue { get; }
		public T MaxValue { get; }

		protected override void Validate(object value)
		{
			if (((T)value).CompareTo(MinValue) < 0 || ((T)value).CompareTo(MaxValue) > 0)
				throw new ArgumentOutOfRangeException(Name.ToString(), value, "outside " + MinValue + " to " + MaxValue);
		}
	}

	public sealed class Int32Property : ScalarProperty<int>
	{
		public Int32Property(object name, int defaultValue, int minValue, int maxValue)
			: base(name, defaultValue, minValue, maxValue) { }
	}

	public sealed class DoubleProperty : ScalarProperty<double>
	{
		public DoubleProperty(object name, double defaultValue, double minValue, double maxValue)
			: base(name, defaultValue, minValue, maxValue) { }
	}

	public sealed class BooleanProperty : Property<bool>
	{
		public BooleanProperty(object name, bool defaultValue) : base(name, defaultValue) { }
	}

	public sealed class StringProperty : Property<string>
	{
		public StringProperty(object name, string defaultValue, int maxLength) : base(name, defaultValue)
		{
			MaxLength = maxLength;
		}

		public int MaxLength { get; }
	}

	public sealed class DoubleVectorProperty : Property<Pair<double, double>>
	{
		public DoubleVectorProperty(object name, Pair<double, double> defaultValue, Pair<double, double> minValue,
			Pair<double, double> maxValue) : base(name, defaultValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public Pair<double, double> MinValue { get; }
		public Pair<double, double> MaxValue { get; }
	}

	public sealed class DoubleVector3Property : Property<Tuple<double, double, double>>
	{
		public DoubleVector3Property(object name, Tuple<double, double, double> defaultValue,
			Tuple<double, double, double> minValue, Tuple<double, double, double> maxValue) : base(name, defaultValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public Tuple<double, double, double> MinValue { get; }
		public Tuple<double, double, double> MaxValue { get; }
	}

	public sealed class StaticListChoiceProperty : Property<object>
	{
		public StaticListChoiceProperty(object name, object[] valueChoices, int defaultChoiceIndex)
			: base(name, valueChoices[defaultChoiceIndex])
		{
			ValueChoices = valueChoices;
		}

		public object[] ValueChoices { get; }

		protected override void Validate(object value)
		{
			if (Array.IndexOf(ValueChoices, value) < 0)
				throw new ArgumentOutOfRangeException(Name.ToString(), value, "not one of the choices");
		}

		public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue) where TEnum : struct
		{
			var choices = Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray();
			return new StaticListChoiceProperty(name, choices, Array.IndexOf(choices, defaultValue));
		}
	}

	public abstract class PropertyCollectionRule
	{
		/// <summary>
		/// Brings the properties in line with the rule after changed (null at first) took a new value.
		/// </summary>
		protected internal abstract void Apply(PropertyCollection props, Property changed);
	}

	public sealed class PropertyCollection : IEnumerable<Property>
	{
		readonly List<Property> properties;
		readonly List<PropertyCollectionRule> rules;

		public PropertyCollection(IEnumerable<Property> properties, IEnumerable<PropertyCollectionRule> rules)
		{
			this.properties = properties.ToList();
			this.rules = rules.ToList();
			foreach (var property in this.properties)
				property.ValueChanged += (sender, e) => ApplyRules((Property)sender);
			ApplyRules(null);
		}

		public Property this[object propertyName]
		{
			get
			{
				return properties.Find(p => p.Name.ToString() == propertyName.ToString())
					?? throw new KeyNotFoundException("No property named " + propertyName);
			}
		}

		void ApplyRules(Property changed)
		{
			foreach (var rule in rules)
				rule.Apply(this, changed);
		}

		public IEnumerator<Property> GetEnumerator() { return properties.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// The target is read-only while the source holds one of the values; with inverse, while it holds none.
	/// </summary>
	public sealed class ReadOnlyBoundToValueRule : PropertyCollectionRule
	{
		readonly object targetName, sourceName;
		readonly object[] values;
		readonly bool inverse;

		public ReadOnlyBoundToValueRule(object targetName, object sourceName, IEnumerable values, bool inverse)
		{
			this.targetName = targetName;
			this.sourceName = sourceName;
			this.values = values.Cast<object>().ToArray();
			this.inverse = inverse;
		}

		protected internal override void Apply(PropertyCollection props, Property changed)
		{
			props[targetName].ReadOnly = values.Contains(props[sourceName].Value) != inverse;
		}
	}

	/// <summary>
	/// While the boolean source is true (with inverse, false) the targets share one value: a change to
	/// one of them is copied to the others, and on linking they take the first target's value.
	/// </summary>
	public sealed class LinkValuesBasedOnBooleanRule : PropertyCollectionRule
	{
		readonly object[] targetNames;
		readonly object sourceName;
		readonly bool inverse;

		public LinkValuesBasedOnBooleanRule(object[] targetNames, object sourceName, bool inverse)
		{
			this.targetNames = targetNames;
			this.sourceName = sourceName;
			this.inverse = inverse;
		}

		protected internal override void Apply(PropertyCollection props, Property changed)
		{
			if ((bool)props[sourceName].Value == inverse)
				return;
			var targets = targetNames.Select(name => props[name]).ToList();
			var from = targets.Contains(changed) ? changed : targets[0];
			foreach (var target in targets)
				target.Value = from.Value;
		}
	}

	/// <summary>
	/// Keeps the min property at or below the max property: a min raised above the max raises the max
	/// to it, and a max lowered below the min lowers the min to it.
	/// </summary>
	public sealed class SoftMutuallyBoundMinMaxRule : PropertyCollectionRule
	{
		readonly object minName, maxName;

		public SoftMutuallyBoundMinMaxRule(object minName, object maxName)
		{
			this.minName = minName;
			this.maxName = maxName;
		}

		protected internal override void Apply(PropertyCollection props, Property changed)
		{
			Property min = props[minName], max = props[maxName];
			if (((IComparable)min.Value).CompareTo(max.Value) <= 0)
				return;
			if (changed == max)
				min.Value = max.Value;
			else
				max.Value = min.Value;
		}
	}
}
