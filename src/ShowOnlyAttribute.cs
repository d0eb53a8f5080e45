using UnityEngine;

/// <summary>
/// Marks a field the inspector shows read-only; it holds nothing.
/// </summary>
public class ShowOnlyAttribute : PropertyAttribute {
}
