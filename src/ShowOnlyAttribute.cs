/*
 * Empty PropertyAttribute marker with no fields, applicable to serialized fields.
 */
using UnityEngine;

public class ShowOnlyAttribute : PropertyAttribute
{
}
