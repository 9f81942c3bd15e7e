/*
 * Inspector label attributes, one per field kind, each keeping the caption given to its
 * constructor and, for enums and object references, a System.Type as well. As PropertyAttribute
 * subclasses, the Unity editor can pair them with property drawers. Fields in PositionFit2D and
 * Toast apply them either by full name or without the Attribute suffix, which C# allows for
 * attributes.
 */
using UnityEngine;

public class BoolLabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	
	public BoolLabelAttribute(string label ) {
		Label = label;
	}
}

public class EnumLabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	/// <summary>
	/// Stored exactly as passed; nothing here checks that the type really is an enum.
	/// </summary>
	public System.Type EnumType { get; private set; }

	public EnumLabelAttribute(string label, System.Type enumType ) {
		Label = label;
		EnumType = enumType;
	}
}

public class FloatLabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	
	public FloatLabelAttribute(string label ) {
		Label = label;
	}
}

public class IntLabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	
	public IntLabelAttribute(string label ) {
		Label = label;
	}
}

public class ObjectLabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	public System.Type Type { get; private set; }
	
	public ObjectLabelAttribute(string label, System.Type type ) {
		Label = label;
		Type = type;
	}
}

public class StringLabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	
	public StringLabelAttribute(string label ) {
		Label = label;
	}
}

public class Vector2LabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	
	public Vector2LabelAttribute(string label ) {
		Label = label;
	}
}

public class Vector3LabelAttribute : PropertyAttribute
{
	public string Label { get; private set; }
	
	public Vector3LabelAttribute(string label ) {
		Label = label;
	}
}
