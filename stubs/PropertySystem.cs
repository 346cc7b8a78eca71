// Stand-in for the Paint.NET host (not Paint.NET itself): its property system, written from the
// plug-ins' calls. Each property keeps the range it is declared with and refuses a value outside it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PaintDotNet.PropertySystem
{
	public abstract class Property
	{
		private object value;

		protected Property(object name, object defaultValue, bool readOnly)
		{
			Name = name.ToString();
			DefaultValue = defaultValue;
			value = defaultValue;
			ReadOnly = readOnly;
		}

		public string Name { get; private set; }
		public object DefaultValue { get; private set; }
		public bool ReadOnly { get; private set; }

		public object Value
		{
			get { return value; }
			set
			{
				if (ReadOnly) throw new InvalidOperationException(Name + " is read-only.");
				Validate(value);
				this.value = value;
			}
		}

		/// <summary>Throws when the value does not fit this property; each property checks its
		/// default with it once its range is set.</summary>
		protected abstract void Validate(object value);
	}

	public abstract class Property<T> : Property
	{
		protected Property(object name, T defaultValue, bool readOnly)
			: base(name, defaultValue, readOnly)
		{
		}

		public new T Value
		{
			get { return (T)base.Value; }
			set { base.Value = value; }
		}

		protected override void Validate(object value)
		{
			if (!(value is T)) throw new ArgumentException(Name + " takes a value of type " + typeof(T).Name + ".");
		}
	}

	public abstract class ScalarProperty<T> : Property<T> where T : IComparable<T>
	{
		protected ScalarProperty(object name, T defaultValue, T minValue, T maxValue)
			: base(name, defaultValue, false)
		{
			MinValue = minValue;
			MaxValue = maxValue;
			Validate(defaultValue);
		}

		public T MinValue { get; private set; }
		public T MaxValue { get; private set; }

		protected override void Validate(object value)
		{
			base.Validate(value);
			T v = (T)value;
			// Written so that a NaN, which compares below everything, is refused too.
			if (!(v.CompareTo(MinValue) >= 0 && v.CompareTo(MaxValue) <= 0))
				throw new ArgumentOutOfRangeException(Name, value, string.Format("{0} must be from {1} to {2}.", Name, MinValue, MaxValue));
		}
	}

	public sealed class Int32Property : ScalarProperty<int>
	{
		public Int32Property(object name, int defaultValue, int minValue, int maxValue)
			: base(name, defaultValue, minValue, maxValue)
		{
		}
	}

	public sealed class DoubleProperty : ScalarProperty<double>
	{
		public DoubleProperty(object name, double defaultValue, double minValue, double maxValue)
			: base(name, defaultValue, minValue, maxValue)
		{
		}
	}

	public sealed class BooleanProperty : Property<bool>
	{
		public BooleanProperty(object name, bool defaultValue)
			: base(name, defaultValue, false)
		{
		}
	}

	public sealed class StringProperty : Property<string>
	{
		private readonly int maxLength;

		public StringProperty(object name, string defaultValue, int maxLength)
			: base(name, defaultValue, false)
		{
			this.maxLength = maxLength;
			Validate(defaultValue);
		}

		public int MaxLength { get { return maxLength; } }

		protected override void Validate(object value)
		{
			base.Validate(value);
			if (((string)value).Length > maxLength)
				throw new ArgumentOutOfRangeException(Name, string.Format("{0} holds at most {1} characters.", Name, maxLength));
		}
	}

	public sealed class DoubleVectorProperty : Property<Pair<double, double>>
	{
		public DoubleVectorProperty(object name, Pair<double, double> defaultValue, Pair<double, double> minValues, Pair<double, double> maxValues)
			: base(name, defaultValue, false)
		{
			MinValues = minValues;
			MaxValues = maxValues;
			Validate(defaultValue);
		}

		public Pair<double, double> MinValues { get; private set; }
		public Pair<double, double> MaxValues { get; private set; }

		protected override void Validate(object value)
		{
			base.Validate(value);
			Pair<double, double> v = (Pair<double, double>)value;
			if (!(v.First >= MinValues.First && v.First <= MaxValues.First && v.Second >= MinValues.Second && v.Second <= MaxValues.Second))
				throw new ArgumentOutOfRangeException(Name, string.Format("{0} must be from {1} to {2}.", Name, MinValues, MaxValues));
		}
	}

	public sealed class StaticListChoiceProperty : Property<object>
	{
		private readonly object[] valueChoices;

		public StaticListChoiceProperty(object name, object[] valueChoices, int defaultChoiceIndex, bool readOnly)
			: base(name, valueChoices[defaultChoiceIndex], readOnly)
		{
			this.valueChoices = valueChoices;
		}

		public object[] ValueChoices { get { return valueChoices; } }

		public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue, bool readOnly) where TEnum : struct
		{
			object[] choices = new object[Enum.GetValues(typeof(TEnum)).Length];
			Enum.GetValues(typeof(TEnum)).CopyTo(choices, 0);
			return new StaticListChoiceProperty(name, choices, Array.IndexOf(choices, defaultValue), readOnly);
		}

		protected override void Validate(object value)
		{
			if (Array.IndexOf(valueChoices, value) < 0)
				throw new ArgumentOutOfRangeException(Name, Name + " must be one of its listed choices.");
		}
	}

	public sealed class PropertyCollection : IEnumerable<Property>
	{
		private readonly List<Property> properties;

		public PropertyCollection(IEnumerable<Property> properties)
		{
			this.properties = new List<Property>(properties);
		}

		public Property this[object propertyName]
		{
			get
			{
				string name = propertyName.ToString();
				Property found = properties.Find(p => p.Name == name);
				if (found == null) throw new KeyNotFoundException("No property named " + name + ".");
				return found;
			}
		}

		public IEnumerator<Property> GetEnumerator()
		{
			return properties.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
