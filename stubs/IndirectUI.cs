// Stand-in for the Paint.NET host (not Paint.NET itself): the description of an effect's dialog.
// It draws nothing; it keeps what the effect sets, so that the start can print what the dialog
// would show.
using System.Collections.Generic;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.IndirectUI
{
	/// <summary>
	/// Fewer names than Paint.NET's ControlInfoPropertyNames, which also has others such as
	/// DecimalPlaces.
	/// </summary>
	public enum ControlInfoPropertyNames
	{
		DisplayName,
		Description,
		ShowResetButton,
		ShowHeaderLine,
		SliderSmallChange,
		SliderLargeChange,
		UpDownIncrement,
		SliderSmallChangeX,
		SliderLargeChangeX,
		UpDownIncrementX,
		SliderSmallChangeY,
		SliderLargeChangeY,
		UpDownIncrementY,
		StaticImageUnderlay,
		WindowTitle,
		WindowHelpContent
	}

	/// <summary>
	/// Fewer types than Paint.NET's PropertyControlType, which also has ColorWheel and RadioButton,
	/// among others.
	/// </summary>
	public enum PropertyControlType
	{
		TextBox,
		MultiLineText,
		Slider,
		CheckBox,
		DropDown,
		PanAndSlider,
		AngleChooser
	}

	public sealed class PropertyControlInfo
	{
		private readonly Dictionary<object, string> valueDisplayNames = new Dictionary<object, string>();

		public PropertyControlInfo(Property property)
		{
			Property = property;
			ControlProperties = new Dictionary<ControlInfoPropertyNames, object>();
			if (property is BooleanProperty) ControlType = PropertyControlType.CheckBox;
			else if (property is StringProperty) ControlType = PropertyControlType.TextBox;
			else if (property is StaticListChoiceProperty) ControlType = PropertyControlType.DropDown;
			else if (property is DoubleVectorProperty) ControlType = PropertyControlType.PanAndSlider;
			else ControlType = PropertyControlType.Slider;
		}

		public Property Property { get; private set; }
		public PropertyControlType ControlType { get; set; }
		public Dictionary<ControlInfoPropertyNames, object> ControlProperties { get; private set; }

		public void SetValueDisplayName(object value, string displayName)
		{
			valueDisplayNames[value] = displayName;
		}

		/// <summary>The name the dialog shows for a list value: the one set, else the value's own.</summary>
		public string GetValueDisplayName(object value)
		{
			string name;
			return valueDisplayNames.TryGetValue(value, out name) ? name : value.ToString();
		}
	}

	public sealed class ControlInfo
	{
		private readonly List<PropertyControlInfo> controls = new List<PropertyControlInfo>();

		public ControlInfo(PropertyCollection props)
		{
			foreach (Property p in props) controls.Add(new PropertyControlInfo(p));
		}

		public IEnumerable<PropertyControlInfo> Controls { get { return controls; } }

		public PropertyControlInfo FindControlForPropertyName(object propertyName)
		{
			string name = propertyName.ToString();
			PropertyControlInfo found = controls.Find(c => c.Property.Name == name);
			if (found == null) throw new KeyNotFoundException("No control for " + name + ".");
			return found;
		}

		public void SetPropertyControlValue(object propertyName, ControlInfoPropertyNames controlPropertyName, object value)
		{
			FindControlForPropertyName(propertyName).ControlProperties[controlPropertyName] = value;
		}

		public void SetPropertyControlType(object propertyName, PropertyControlType controlType)
		{
			FindControlForPropertyName(propertyName).ControlType = controlType;
		}
	}
}
