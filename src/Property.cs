using UnityEngine;

/// <summary>
/// Base for board content; type says what kind of property it is.
/// </summary>
public class Property : MonoBehaviour
{
	public PropertyType type;
}
